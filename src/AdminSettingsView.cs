using UnityEngine;

/// <summary>
/// Admin switches for the UI, the ball's colour, the tutorial hand, gravel and free solutions.
/// </summary>
public class AdminSettingsView : ViewScript
{
    public enum Types
    {
        None,
        Hand,
    }

    public static AdminSettingsView instance;

    public bool UIOn = true;
    public bool ballOn;
    public int ballIndex;
    public Color ballColor = Color.white;
    public Types tutHand = Types.None;
    public bool gravelOn = true;
    public bool solutionsOn;

    public override void Awake()
    {
        instance = this;

        base.Awake();
    }
}
