using UnityEngine;

/// <summary>
/// Texture and colours of a level's soil, background, frame and light.
/// </summary>
[System.Serializable]
public class Theme
{
    public Texture2D texture;
    public Color sandColor;
    public Color backgroundColor1;
    public Color backgroundColor2;
    public Color frameColor;
    public Color lightColor;
}
