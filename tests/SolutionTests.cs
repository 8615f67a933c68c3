/*
 * Records one solution by dragging a path and letting the ball come to rest in the basket, then
 * reads the stored result back and checks it. The hint plays that stored solution back on a fresh
 * load. The tests also check what a hint costs and how playback controls the ball. Record() must
 * run first in each test, because both the hint and the playback need a stored solution.
 */
using System.Linq;
using DigIt;
using UnityEngine;
using Xunit;

public class SolutionTests : Game
{
    /// <summary>
    /// Recording has to begin before the drag, so that the drag from (20,60) to (20,40) and the
    /// ball entering the basket are both captured.
    /// </summary>
    void Record()
    {
        Play();
        Scene.Tap("GameManager.BeginRecordSolution");
        Scene.Drag(20, 60, 20, 40);
        Host.Step(0.5f);
        RestInBasket();
    }

    [Fact]
    public void RecordingStoresTheDragsAndTheBasketEntry()
    {
        Record();

        Assert.False(Manager.isRecordingSolution);
        // The solution is stored as JSON under the level id and is parsed back here with
        // JsonUtility.
        Solution stored = JsonUtility.FromJson<Solution>(Manager.localDB.GetSolution(Manager.levelData.level_id));
        // The first section holds the drag points and the second holds the playback frames; the
        // last frame has one entry, the ball entering the basket at (20, 10.67).
        Assert.Equal(2, stored.sectionList.Count);
        Assert.Equal(new Vector2(20, 60), stored.sectionList[0].dragList[0].ToVector2());
        Assert.Equal(new Vector2(20, 40), stored.sectionList[0].dragList.Last().ToVector2());
        SolutionPlayback entry = stored.sectionList[1].playbackFrames.Last().pList.Single();
        Assert.Equal(PlaybackAction.EnterBasket, entry.action);
        Assert.Equal(new Vector2(20, 10.67f), entry.ToVector2());
        // the recording restarts the level, and a recorded level is not scored
        Assert.Equal(new Vector3(20, 70, 0), Scene.ball.transform.position);
        Assert.Equal(0, Manager.playerData.score);
    }

    [Fact]
    public void HintPlaysTheStoredSolutionBack()
    {
        Record();
        // Load then Play starts a new run on the same storage, so the hint has to find the
        // solution saved by Record.
        Load();
        Play();
        float before = SoilArea;

        Scene.Tap("GameManager.HintButtonTapped");
        Host.Step(0.1f);

        // During playback the physics is paused and the ball is kinematic, so only the playback
        // moves it.
        Assert.True(Manager.isPlayingSolution && Manager.physicsPaused);
        Assert.True(Scene.ball.GetComponent<Rigidbody2D>().isKinematic);
        // A hint costs one solution, and the label shows the remaining count, which is 2.
        Assert.Equal(GameGlobals.solutionsFromStart - 1, Manager.playerData.solutions);
        Assert.Equal("2", UIManager.instance.solutionsLabel.text);
        Assert.True(Manager.solutionArrow.line.gameObject.activeSelf);
        // The arrow starts at the recorded drag start, drawn at z = -0.7.
        Assert.Equal(new Vector3(20, 60, -0.7f), Manager.solutionArrow.startTRN.position);
        Assert.NotEmpty(Manager.solutionArrow.objects);

        Scene.Drag(20, 60, 20, 40);
        // Repeating the recorded drag is expected to remove between 100 and 200 units of soil.
        Assert.InRange(before - SoilArea, 100f, 200f);
        Host.Step(0.5f);

        // Half a second later the ball sits at the recorded basket position, playback has ended
        // and the level-complete view is showing.
        Assert.Equal(new Vector3(20, 10.67f, 0), Scene.ball.transform.position);
        Assert.False(Manager.isPlayingSolution || Manager.physicsPaused);
        Assert.True(LevelCompleteView.instance.gameObject.activeSelf);
    }

    [Fact]
    public void AdminHintIsFree_AndAPausedBallOnlyMovesByItsOwnPlayback()
    {
        Record();
        // With the admin solutionsOn switch set, the hint leaves the solution count unchanged.
        AdminSettingsView.instance.solutionsOn = true;

        Scene.Tap("GameManager.HintButtonTapped");
        Assert.Equal(GameGlobals.solutionsFromStart, Manager.playerData.solutions);

        // Neither of these playback entries moves the ball, which stays at its start (20,70).
        Ball.Playback(new SolutionPlayback(PlaybackItem.obstacle, 0, new Vector2(1, 1), 0));
        Ball.Playback(new SolutionPlayback(PlaybackItem.ball, 1, new Vector2(1, 1), 0));
        Assert.Equal(new Vector3(20, 70, 0), Scene.ball.transform.position);

        // A restart ends playback and unpauses physics.
        Scene.Tap("GameManager.RestartButtonTapped");
        Assert.False(Manager.isPlayingSolution || Manager.physicsPaused);
    }
}
