using DigIt;
using UnityEngine;

/// <summary>
/// Scrolling list of a stage's level cells.
/// </summary>
public class StageView : ViewScript
{
    public static StageView instance;

    public RectTransform content;

    public override void Awake()
    {
        instance = this;

        base.Awake();
    }

    /// <summary>
    /// The stage's first level is unlocked together with every other stage the score reaches.
    /// </summary>
    public void Unlock(int stage_id)
    {
        GameManager.instance.localDB.CheckUnlockStages(GameManager.instance.playerData.score);
    }

    public void ScrollToCell(LevelCellButtonScript cell)
    {
        RectTransform cellTransform = cell.transform as RectTransform;
        content.anchoredPosition = new Vector2(content.anchoredPosition.x, -cellTransform.anchoredPosition.y);
    }
}
