/*
 * Tests of the settings view and popups. Each toggle flips its flag, stores a pref, swaps its icon
 * and label, and for sound and music moves the audio mixer to one of four snapshots, which
 * AudioMixerSnapshot.current records. Show fills the user id and version labels and offers the
 * admin button only to analysts. The popup facts cover the one-button easter egg reward and a
 * two-button popup whose cancel runs the decline action.
 */
using DigIt;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class SettingsTests : Game
{
    static SettingsView Settings => SettingsView.instance;

    [Fact]
    public void TogglesSetFlagPrefIconLabelSnapshotAndMusic()
    {
        // Sound off with music still on selects the sound-off snapshot.
        Scene.Tap("SettingsView.SoundButtonTapped");
        Assert.False(Settings.soundOn);
        Assert.Equal(0, PlayerPrefs.GetInt("soundOn", 1));
        Assert.Same(Settings.soundOffSprite, Settings.soundIcon.sprite);
        Assert.Equal("SOUND OFF", Settings.soundLabel.text);
        Assert.Same(Settings.soundOffSnapshot, AudioMixerSnapshot.current);

        // With both off the all-off snapshot is chosen and the music stops.
        Scene.Tap("SettingsView.MusicButtonTapped");
        Assert.Same(Settings.allOffSnapshot, AudioMixerSnapshot.current);
        Assert.False(Settings.musicSource.isPlaying);
        Assert.Equal("MUSIC OFF", Settings.musicLabel.text);

        // Sound back on with music off selects the music-off snapshot; music on then gives all-on
        // and restarts the music.
        Scene.Tap("SettingsView.SoundButtonTapped");
        Assert.Same(Settings.musicOffSnapshot, AudioMixerSnapshot.current);
        Scene.Tap("SettingsView.MusicButtonTapped");
        Assert.Same(Settings.allOnSnapshot, AudioMixerSnapshot.current);
        Assert.True(Settings.musicSource.isPlaying);

        // Vibrate stores its pref and icon but leaves the snapshot alone.
        Scene.Tap("SettingsView.VibrateButtonTapped");
        Assert.Equal(0, PlayerPrefs.GetInt("vibrateOn", 1));
        Assert.Same(Settings.vibrateOffSprite, Settings.vibrateIcon.sprite);
        Assert.Same(Settings.allOnSnapshot, AudioMixerSnapshot.current);
    }

    [Fact]
    public void ShowOffersTheAdminButtonToAdminsOnly_WhichOpensTheAdminView()
    {
        Scene.Tap("SettingsView.Show");
        Assert.False(Settings.adminButton.activeSelf);
        // On a fresh database the user id reads 0.
        Assert.Equal("USER ID: 0", Settings.IDLabel.text);
        Assert.Equal("1.0", Settings.versionLabel.text);

        // Only after isAnalyst is set does Show reveal the admin button.
        Manager.localDB.isAnalyst = true;
        Scene.Tap("SettingsView.Show");
        Assert.True(Settings.adminButton.activeSelf);

        // The admin view is hidden first, so being active afterwards comes from the tap.
        AdminSettingsView.instance.Hide();
        Scene.Tap("SettingsView.AdminButtonTapped");
        Assert.True(AdminSettingsView.instance.gameObject.activeSelf);
    }
}

public class PopupTests : Game
{
    static PopupView Popup => PopupView.instance;

    [Fact]
    public void EasterEggPopupRewardsTheConfiguredSolutions()
    {
        // The coroutine is started by name, and the popup is already up when the call returns.
        Manager.StartCoroutine("ShowEasterEggReward");

        Assert.True(Popup.gameObject.activeSelf);
        Assert.Equal("Congratulations", Popup.title.text);
        // The body names 3 solutions, the default reward with no app_config row.
        Assert.Equal("You found our easter egg!\nYour reward is 3 new solutions!", Popup.body.text);
        Assert.True(Popup.okButton.gameObject.activeSelf);
        Assert.False(Popup.declineButton.gameObject.activeSelf);

        Scene.Tap("PopupView.OKButtonTapped");
        Assert.False(Popup.gameObject.activeSelf);
        Assert.Equal(GameGlobals.solutionsFromStart + 3, Manager.playerData.solutions);
        // OK grants the solutions and marks the egg as collected.
        Assert.Equal(1, PlayerPrefs.GetInt("easter_egg_collected"));
    }

    [Fact]
    public void TwoButtonPopupRunsTheDeclineOnCancel_AndHidesTheBanner()
    {
        int accepted = 0, declined = 0;
        Manager.bannerAdState = BannerAdState.showing;
        // Setting up a two-button popup hides a showing banner.
        Popup.Setup("Title", "Body", "Yes", "No", () => accepted++, () => declined++, "None");

        Assert.True(Popup.acceptButton.gameObject.activeSelf && Popup.declineButton.gameObject.activeSelf);
        Assert.False(Popup.okButton.gameObject.activeSelf);
        Assert.Equal("No", Popup.declineButtonLabel.text);
        Assert.Equal(BannerAdState.hidden, Manager.bannerAdState);

        Scene.Tap("PopupView.CancelButtonTapped");
        // Cancel runs only the decline action, once.
        Assert.Equal((0, 1), (accepted, declined));
        Assert.False(Popup.gameObject.activeSelf);

        // With no decline label or actions, OK still closes the popup.
        Popup.Setup("Title", "Body", "OK", null, null, null, "None");
        Scene.Tap("PopupView.OKButtonTapped");
        Assert.False(Popup.gameObject.activeSelf);
    }
}
