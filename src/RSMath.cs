using UnityEngine;

/// <summary>
/// Angles in degrees.
/// </summary>
public static class RSMath
{
    /// <summary>
    /// Angle of the vector (x, y); positive gives 0..360, otherwise -180..180.
    /// </summary>
    public static float GetAngle(float x, float y, bool positive = true)
    {
        float angle = Mathf.Atan2(y, x) / Mathf.Deg2Rad;
        if (positive && angle < 0)
        {
            angle += 360f;
        }
        return angle;
    }

    public static float Cos(float degrees)
    {
        return Mathf.Cos(degrees * Mathf.Deg2Rad);
    }

    public static float Sin(float degrees)
    {
        return Mathf.Sin(degrees * Mathf.Deg2Rad);
    }

    public static float ProgressInIntervall(float value, float min, float max)
    {
        return Mathf.Clamp01((value - min) / (max - min));
    }
}
