/// <summary>
/// Indexes BallScript.materials; the first three colours shine.
/// </summary>
public enum BallColor
{
    red,
    green,
    blue,
    yellow,
    purple,
}
