/*
 * Tests of the level cells in the stage list. Setup takes a level id, a label and two flags and
 * picks the status sprite, button colour and label visibility. Tapping starts an unlocked level, a
 * plain cell scrolls the list to the current level, Alt with a tap unlocks one, and Hide and Show
 * animate the scale.
 */
using UnityEngine;
using Xunit;

public class CellTests : Game
{
    /// <summary>
    /// Returns the first object of exactly the requested type.
    /// </summary>
    static T Cell<T>() where T : LevelCellButtonScript => (T)Object.FindObjectOfType(typeof(T));

    public CellTests()
    {
        Play();
    }

    [Fact]
    public void UnlockedCellStartsItsLevel_ALockedOneIsRefused()
    {
        LevelCellScript cell = Cell<LevelCellScript>();
        // With both flags false the cell is locked, and tapping it leaves level 1 in play.
        cell.Setup(3, "3", false, false);
        Assert.Same(cell.lockSprite, cell.statusImage.sprite);
        Assert.Equal(cell.lockedColor, cell.buttonImage.color);
        Assert.False(cell.levelLabel.gameObject.activeSelf);
        Scene.Tap("LevelCellScript.LevelCellButtonTapped");
        Assert.Equal(1, Manager.playerData.level_id);

        // Unlocked but unsolved shows the play sprite in the skipped colour, and tapping starts
        // level 2.
        cell.Setup(2, "2", true, false);
        Assert.Same(cell.playSprite, cell.statusImage.sprite);
        Assert.Equal(cell.skippedColor, cell.buttonImage.color);
        Scene.Tap("LevelCellScript.LevelCellButtonTapped");
        Assert.Equal(2, Manager.playerData.level_id);

        // UpdateCell(true, false) gives the current colour and marker; (true, true) gives the
        // check sprite and solved colour.
        cell.UpdateCell(true, false);
        Assert.Equal(cell.currentColor, cell.buttonImage.color);
        Assert.True(cell.currentImage.gameObject.activeSelf);
        cell.UpdateCell(true, true);
        Assert.Same(cell.checkSprite, cell.statusImage.sprite);
        Assert.Equal(cell.solvedColor, cell.buttonImage.color);
    }

    [Fact]
    public void PlainCellScrollsToTheCurrentLevel_AndAltUnlocksItsLevel()
    {
        LevelCellButtonScript cell = GameObject.Find("LevelButton").GetComponent<LevelCellButtonScript>();
        ((RectTransform)cell.transform).anchoredPosition = new Vector2(0, -300);
        // With the cell at y -300, Setup for the current level scrolls the content to y 300.
        cell.Setup(1, "1", true, true);
        Assert.Same(cell.checkSprite, cell.statusImage.sprite);
        Assert.True(cell.currentImage.gameObject.activeSelf);
        Assert.Equal(300f, StageView.instance.content.anchoredPosition.y);

        cell.Setup(2, "2", false, false);
        // Alt is held only around the tap, which unlocks level 2 in LevelStats instead of starting
        // it.
        Host.HoldKey(KeyCode.LeftAlt, true);
        cell.LevelCellButtonTapped();
        Host.HoldKey(KeyCode.LeftAlt, false);
        Assert.Equal(1, Stat("unlocked", 2));
        Assert.Same(cell.playSprite, cell.statusImage.sprite);
    }

    [Fact]
    public void CellsShrinkAwayAndGrowBackInAStaggeredWave()
    {
        LevelCellScript cell = Cell<LevelCellScript>();
        cell.Setup(1, "1", true, false);
        // Hide(10) leaves the scale at 1 after 0.15 s, then shrinks it to 0.0001 by 0.45 s and
        // hides the current marker.
        cell.Hide(10);
        Host.Step(0.15f);
        Assert.Equal(1f, cell.transform.localScale.x);
        Host.Step(0.3f);
        Assert.Equal(0.0001f, cell.transform.localScale.x);
        Assert.False(cell.currentImage.gameObject.activeSelf);

        // Show(0) is mid-grow at 0.25 s and back at full scale with its marker by 0.55 s.
        cell.Show(0);
        Host.Step(0.25f);
        Assert.InRange(cell.transform.localScale.x, 0.1f, 0.9f);
        Host.Step(0.3f);
        Assert.Equal(1f, cell.transform.localScale.x);
        Assert.True(cell.currentImage.gameObject.activeSelf);
    }
}
