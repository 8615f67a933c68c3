/*
 * Stores a position as integers in hundredths, truncated toward zero: (1.237, -0.504) becomes
 * (123, -50) and reads back as (1.23, -0.5).
 */
using UnityEngine;

[System.Serializable]
public class DragPos
{
    public int x;
    public int y;

    public DragPos(Vector2 pos)
    {
        x = (int)(pos.x*100);
        y = (int)(pos.y*100);
    }

    public Vector2 ToVector2()
    {
        return new Vector2(.01f*x, .01f*y);
    }
}
