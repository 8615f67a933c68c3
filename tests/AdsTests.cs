/*
 * Tests of banner and interstitial ads and of settings that follow the device. AdsTests start play
 * in their constructor, so every fact runs on a level in progress. DeviceTests stay on the freshly
 * loaded scene and reload it with another system language or feed runs of frames. The banner facts
 * follow Manager.bannerAdState from loading to showing to hidden, driven by manager calls and
 * simulated time.
 */
using DigIt;
using UnityEngine;
using Xunit;

public class AdsTests : Game
{
    public AdsTests()
    {
        // Play runs after the base constructor has loaded the scene, so a level is already under
        // way when each fact starts.
        Play();
    }

    [Fact]
    public void BannerLoadsShowsAndIsHiddenAgainOnALevelWithoutBanners()
    {
        Manager.ShowBannerAd();
        Assert.Equal(BannerAdState.loading, Manager.bannerAdState);
        // A second request while the banner is loading leaves the state at loading.
        Manager.ShowBannerAd();
        Assert.Equal(BannerAdState.loading, Manager.bannerAdState);

        Manager.BannerWillShow(50f);
        Assert.Equal(BannerAdState.showing, Manager.bannerAdState);
        // On a level whose data lacks the banner flag, these two steps place the hide between 1.9
        // and 2.1 seconds after BannerWillShow.
        Host.Step(1.9f);
        Assert.Equal(BannerAdState.showing, Manager.bannerAdState);
        Host.Step(0.2f);
        Assert.Equal(BannerAdState.hidden, Manager.bannerAdState);

        Manager.levelData.bannerAd = true;
        Manager.ShowBannerAd();
        Manager.BannerWillShow(50f);
        Host.Step(2.5f);
        Assert.Equal(BannerAdState.showing, Manager.bannerAdState);
        // Buying no-ads hides a showing banner at once and stores the purchase as the no_ads pref.
        Manager.playerData.DidPurchaseNoAds(true);
        Assert.Equal(BannerAdState.hidden, Manager.bannerAdState);
        Assert.Equal(1, PlayerPrefs.GetInt("no_ads"));
    }

    [Fact]
    public void DisabledBannersNeverLoad_AndALoadingBannerCannotBeHidden()
    {
        Manager.ShowBannerAd();
        Manager.HideBannerAd();
        Assert.Equal(BannerAdState.loading, Manager.bannerAdState);

        // The state is set by hand because HideBannerAd left it at loading.
        Manager.bannerAdState = BannerAdState.hidden;
        // With this app_config row, ShowBannerAd leaves the state at hidden.
        Manager.localDB.ExecuteNonQuery("INSERT INTO app_config (prop, val) VALUES ('disable_banners', '1')");
        Manager.ShowBannerAd();
        Assert.Equal(BannerAdState.hidden, Manager.bannerAdState);
    }

    [Fact]
    public void InterstitialClosedRestartsUnlessItClosedWithinTwoSeconds()
    {
        // Restarting first means the cut below is the only change from the full soil area.
        Scene.Tap("GameManager.RestartButtonTapped");
        float full = SoilArea;
        Scene.Drag(20, 60, 20, 40);
        // Closing the interstitial right after the restart keeps the cut; after two more seconds,
        // closing it restores the full area to one decimal place.
        Scene.Tap("GameManager.InterstitialClosed");
        Assert.True(SoilArea < full - 100);

        Host.Step(2f);
        Scene.Tap("GameManager.InterstitialClosed");
        Assert.Equal(full, SoilArea, 1);
    }
}

public class DeviceTests : Game
{
    [Fact]
    public void LanguageFollowsTheSystemLanguage_AndLocalizedValuesFallBack()
    {
        Assert.Equal("en", LocalizationManager.instance.language);
        Scene.Load(storage, RuntimePlatform.LinuxPlayer, SystemLanguage.German);
        Host.Frame();
        Assert.Equal("de", LocalizationManager.instance.language);
        // A missing key returns the given fallback, or the key wrapped in exclamation marks when
        // there is none.
        Assert.Equal("Skip?", LocalizationManager.GetLocalizedValue("Skip.button", "Skip?"));
        Assert.Equal("!Skip.button!", LocalizationManager.GetLocalizedValue("Skip.button"));
        Assert.Equal("", LocalizationManager.GetLocalizedValue(""));

        LocalizationManager.instance.RestartAppWithLanguage("fr");
        Assert.Equal("fr", PlayerPrefs.GetString("language_test"));
        // Reading with a default of 1 shows that the restart wrote GDPR as 0.
        Assert.Equal(0, PlayerPrefs.GetInt("GDPR", 1));

        // An unknown system language falls back to en.
        Scene.Load(storage, RuntimePlatform.LinuxPlayer, SystemLanguage.Unknown);
        Host.Frame();
        Assert.Equal("en", LocalizationManager.instance.language);
    }

    [Fact]
    public void SlowFramesLowerTheQuality_FastOnesRaiseItOnlyOnce()
    {
        // One second of 1/20 s frames keeps isHighEnd, a second one clears it and drops quality to
        // level 1.
        Host.Step(1f, 1f / 20f);
        Assert.True(OptimizeFPS.instance.isHighEnd);
        Host.Step(1f, 1f / 20f);
        Assert.False(OptimizeFPS.instance.isHighEnd);
        Assert.Equal(1, QualitySettings.GetQualityLevel());

        // Fast frames need two seconds to raise isHighEnd and return quality to level 0.
        Host.Step(1f, 1f / 60f);
        Assert.False(OptimizeFPS.instance.isHighEnd);
        Host.Step(1f, 1f / 60f);
        Assert.True(OptimizeFPS.instance.isHighEnd);
        Assert.Equal(0, QualitySettings.GetQualityLevel());

        // After one raise, further slow frames lower it again and five fast seconds do not restore
        // it.
        Host.Step(2f, 1f / 20f);
        Host.Step(5f, 1f / 60f);
        Assert.False(OptimizeFPS.instance.isHighEnd);
    }
}
