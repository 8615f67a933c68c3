/*
 * Serializable record of one item's pose in a playback step. It holds an item index, an action,
 * and a position and angle stored as integers in hundredths, with helpers that convert them back
 * to Unity vectors.
 */
using System;
using DigIt;
using UnityEngine;

[Serializable]
public class SolutionPlayback
{
    public PlaybackItem item;
    public int i;
    public int x;
    public int y;
    public int angle;
    public PlaybackAction action;

    public SolutionPlayback(PlaybackItem item, int itemIndex, Vector2 pos, float angle, PlaybackAction action = PlaybackAction.Default)
    {
        this.item = item;
        this.i = itemIndex;
        // Multiplying by 100 and casting truncates toward zero: x 1.237 stores 123 and reads back
        // as 1.23, and −1.237 stores −123.
        this.x = (int)(pos.x * 100.0);
        this.y = (int)(pos.y * 100.0);
        this.angle = (int)(angle*100.0);
        this.action = action;
    }

    public Vector2 ToVector2()
    {
        return new Vector2(0.01f*x, 0.01f*y);
    }

    public Vector3 ToVector3(float z)
    {
        return new Vector3(0.01f * x, 0.01f * y, z);
    }

    public Vector3 ToEulerAngle()
    {
        return new Vector3(0f, 0f, 0.01f * angle);
    }

}
