/*
 * Drives a level through simulated time to check when the skip button appears, how it animates and
 * moves, and what completing or failing the rewarded video does to the level. Each test starts a
 * level with Play() and then advances time with Host.Step, so every assertion depends on how much
 * time has passed since that start.
 */
using UnityEngine;
using Xunit;

public class SkipTests : Game
{
    /// <summary>
    /// Reads the button from the GameView singleton on every access, so each test sees the instance
    /// created for its own run.
    /// </summary>
    static SkipButton Skip => GameView.instance.skipButton;

    [Fact]
    public void SkipButtonComesAfterADelay_BouncesAndSkipsToTheNextLevel()
    {
        Play();

        // On a plain start the button must still be hidden one second before showSkip2, and
        // visible one second after it.
        Host.Step(GameGlobals.showSkip2 - 1f);
        Assert.False(Skip.isShowing);
        Host.Step(2f);
        Assert.True(Skip.isShowing);
        // Once visible, the button rests at y = -35.
        Assert.Equal(-35f, Skip.trn.anchoredPosition.y);
        Host.Step(GameGlobals.popSkip);
        Assert.True(Skip.anim.GetCurrentAnimatorStateInfo(0).IsName("Bounce"));

        // After the tap, 1.1 s is enough for the button to reach y = 70.
        Scene.Tap("GameView.SkipButtonTapped");
        Host.Step(1.1f);
        Assert.Equal(70f, Skip.trn.anchoredPosition.y);
        // A successful video advances from level 1 to 2, counts one unlock for level 2 and stays
        // in the game view.
        Scene.Tap("GameView.RewardedVideoToSkipCompleted", "true");

        Assert.Equal(2, Manager.playerData.level_id);
        Assert.Equal(1, Stat("unlocked", 2));
        Assert.Equal(GameState.gameView, UIManager.state);
    }

    [Fact]
    public void RestartBringsTheButtonSooner_AndATouchShrinksIt()
    {
        Play();
        Scene.Tap("GameManager.RestartButtonTapped");

        // After a restart the button uses the shorter showSkip1 delay.
        Host.Step(GameGlobals.showSkip1 + 0.1f);
        Assert.True(Skip.isShowing);
        Host.Step(1f);

        // A drag inside the soil narrows the button so that anchorMin.x lands between 0.7 and 0.9
        // and fades its label to zero alpha, compared to three decimals.
        Scene.Drag(20, 60, 20, 55);
        Host.Step(1f);
        Assert.InRange(Skip.buttonTRN.anchorMin.x, 0.7f, 0.9f);
        Assert.Equal(0f, Skip.label.color.a, 3);

        // A video reported as not completed leaves the player on level 1.
        Scene.Tap("GameView.RewardedVideoToSkipCompleted", "false");
        Assert.Equal(1, Manager.playerData.level_id);
    }

    [Fact]
    public void NoSkipButtonWithoutANextLevel()
    {
        Play();
        // Level 3 is expected to have no next level, so the button stays hidden even past
        // showSkip2.
        Manager.SwitchToLevel(3);
        Host.Step(GameGlobals.showSkip2 + 1f);
        Assert.False(Skip.isShowing);
    }
}
