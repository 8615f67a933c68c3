/*
 * Easing helpers that map elapsed time over a duration to a value from start to end. Progress
 * turns time into a 0..1 fraction, and each curve shapes that fraction before scaling it by end
 * minus start. With start above end the curves run backwards the same way.
 */
using UnityEngine;

/// <summary>
/// Easing from start to end; time is clamped to 0..duration.
/// </summary>
public static class RSLerp
{
    static float Progress(float time, float duration)
    {
        // A zero or negative duration counts as finished, so every curve returns end at once
        // instead of dividing by zero.
        return duration <= 0 ? 1f : Mathf.Clamp01(time / duration);
    }

    public static float EaseOutCubic(float start, float end, float time, float duration)
    {
        // Shifting to -1..0 makes the curve fast at first: halfway, t = -0.5 gives 1 - 0.125 =
        // 0.875 of the way.
        float t = Progress(time, duration) - 1f;
        return start + (end - start) * (t * t * t + 1f);
    }

    public static float EaseInCubic(float start, float end, float time, float duration)
    {
        float t = Progress(time, duration);
        return start + (end - start) * t * t * t;
    }

    public static float EaseInOutCubic(float start, float end, float time, float duration)
    {
        // Progress is doubled so each half runs its own cubic. At 0.75, t = 1.5 becomes -0.5 and
        // yields 0.5 * 1.875 = 0.9375.
        float t = Progress(time, duration) * 2f;
        if (t < 1f)
        {
            return start + (end - start) * 0.5f * t * t * t;
        }
        t -= 2f;
        return start + (end - start) * 0.5f * (t * t * t + 2f);
    }

    public static float EaseOutBounce(float start, float end, float time, float duration)
    {
        float t = Progress(time, duration);
        float c = end - start;
        if (t < 1f / 2.75f)
        {
            return start + c * 7.5625f * t * t;
        }
        if (t < 2f / 2.75f)
        {
            t -= 1.5f / 2.75f;
            return start + c * (7.5625f * t * t + 0.75f);
        }
        if (t < 2.5f / 2.75f)
        {
            t -= 2.25f / 2.75f;
            return start + c * (7.5625f * t * t + 0.9375f);
        }
        // The last arc ends exactly at 1: t = 1 leaves 0.125 / 2.75, and 7.5625 times its square
        // is 0.015625.
        t -= 2.625f / 2.75f;
        return start + c * (7.5625f * t * t + 0.984375f);
    }

    public static Color LinearTween(Color start, Color end, float time, float duration)
    {
        return start + (end - start) * Progress(time, duration);
    }
}
