/*
 * Tests of level progress kept in the local database: solving, unlocking the next level and stage,
 * continuing, replaying, restarts and time spent, and app_config values with defaults. Facts
 * complete levels with RestInBasket and read LevelStats through Stat or LocalDB queries.
 */
using System.IO;
using DigIt;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

public class LevelTests : Game
{
    public LevelTests()
    {
        Play();
    }

    [Fact]
    public void CompletedLevelIsSolvedOnce_UnlocksTheNext_AndContinueStartsIt()
    {
        // Solving level 1 gives score 1, marks it solved, unlocks level 2 and offers continue
        // without a rating request.
        RestInBasket();

        Assert.Equal(1, Manager.playerData.score);
        Assert.Equal(1, Stat("solved", 1));
        Assert.Equal(1, Stat("unlocked", 2));
        Assert.True(LevelCompleteView.instance.continueButton.gameObject.activeSelf);
        Assert.False(LevelCompleteView.instance.levelRatingRequest.gameObject.activeSelf);

        // LevelUp with "true" moves to level 2, closes the view and resets the ball.
        Scene.Tap("GameManager.LevelUp", "true");
        Assert.Equal(2, Manager.playerData.level_id);
        Assert.False(LevelCompleteView.instance.gameObject.activeSelf);
        Assert.False(Ball.inBasket);

        Scene.Tap("GameManager.RestartButtonTapped");
        ((LevelCellScript)Object.FindObjectOfType(typeof(LevelCellScript))).Setup(1, "1", true, true);
        // Replaying the solved level 1 keeps the score at 1 but counts solved_times to 2.
        Scene.Tap("LevelCellScript.LevelCellButtonTapped");
        Assert.Equal(1, Manager.playerData.level_id);
        RestInBasket();
        Assert.Equal(1, Manager.playerData.score);
        Assert.Equal(2, Stat("solved_times", 1));
    }

    [Fact]
    public void StageUnlocksWhenTheScoreReachesIt_AndContinueIsOfferedOnlyWhenALevelFollows()
    {
        RestInBasket();
        // After one solve, stage 2 is still locked and continue is offered.
        Assert.True(Manager.localDB.IsStageLocked(2));
        Assert.True(LevelCompleteView.instance.continueButton.gameObject.activeSelf);
        Scene.Tap("GameManager.LevelUp", "false");
        RestInBasket();

        // score 2 reaches stage 2: its first level is unlocked instead of offering continue
        Assert.False(Manager.localDB.IsStageLocked(2));
        Assert.Equal(1, Stat("unlocked", 3));
        Assert.False(LevelCompleteView.instance.continueButton.gameObject.activeSelf);
        // Once stage 2 is open, NextStageWillBeUnlocked reports 0.
        Assert.Equal(0, Manager.localDB.NextStageWillBeUnlocked());

        Manager.SwitchToLevel(3);
        RestInBasket();
        // Solving level 3 shows neither continue nor the stage object.
        Assert.False(LevelCompleteView.instance.continueButton.gameObject.activeSelf);
        Assert.False(LevelCompleteView.instance.stageObject.activeSelf);
        // No level follows 3 in stage 3; in stage 2 level 3 is found only with the flag true.
        Assert.Equal(0, Manager.localDB.FindNextLevelIDInStage(3, true));
        Assert.Equal(3, Manager.localDB.FindNextLevelIDInStage(2, true));
        Assert.Equal(0, Manager.localDB.FindNextLevelIDInStage(2, false));
    }

    [Fact]
    public void RestartsAndTimeSpentAreKept_AndASecondDatabaseSeesThem()
    {
        // Two seconds of play, a cut and two restarts give restarts 2 and a time_spent between 2
        // and 3 seconds.
        Host.Step(2f);
        Scene.Drag(20, 60, 20, 50);
        Scene.Tap("GameManager.RestartButtonTapped");
        Scene.Tap("GameManager.RestartButtonTapped");

        // A second LocalDB on the same database name sees the same progress.
        var second = new LocalDB(GameGlobals.local_db, "0", "");
        Assert.Equal(2, Stat("restarts", 1));
        Assert.InRange(Database.ExecuteScalar<float>("SELECT time_spent FROM LevelStats WHERE level_id = 1"), 2f, 3f);
        Assert.Equal(3, second.FindNextLevelIDInStage(2, true));
    }

    [Fact]
    public void AppConfigFallsBackToItsDefault_AndTheEasterEggRewardsIt()
    {
        // A missing key yields the given default for ints and an empty string for strings.
        Assert.Equal(3, Manager.localDB.GetAppConfigInt("easter_egg_reward", 3));
        Assert.Equal("", Manager.localDB.GetAppConfigString("easter_egg_reward"));
        Assert.Equal("2019-01-01 00:00:00", Manager.localDB.GetVersion("solutions"));
        // With no row, the easter egg adds the default 3 solutions.
        Manager.EasterEggReward();
        Assert.Equal(GameGlobals.solutionsFromStart + 3, Manager.playerData.solutions);

        Manager.localDB.ExecuteNonQuery("INSERT INTO app_config (prop, val) VALUES ('easter_egg_reward', '5'), ('broken', 'x')");
        Assert.Equal(5, Manager.localDB.GetAppConfigInt("easter_egg_reward", 3));
        // A value that is not a number falls back to the default, here 7.
        Assert.Equal(7, Manager.localDB.GetAppConfigInt("broken", 7));
        // The fact passes only if a failing statement does not throw.
        Manager.localDB.ExecuteNonQuery("NOT SQL");
    }
}
