/*
 * Shared deterministic generator that applies the Park–Miller step (multiply by 16807, modulo
 * 2^31−1) to one static seed, so reseeding with the same value replays the same sequence. Every
 * public draw advances that seed and scales the resulting fraction.
 */
using System;
using UnityEngine;

public class RSRandom
{
    private static uint seed = 1;
    public static int Random(int n)
    {
        // Returns 0..n inclusive because the fraction is scaled by n+1 before flooring; for
        // example, n=5 gives 0 to 5.
        return Mathf.FloorToInt(NextDouble() * (n + 1));
    }

    public static float Value(float n = 1)
    {
        return NextDouble() * n;
    }

    public static int Range(int min, int max, bool include = false)
    {
        // The upper bound is exclusive unless include is set: Range(2,5) yields 2..4, and
        // Range(2,5,true) yields 2..5.
        return Mathf.FloorToInt (NextDouble () * (max - min + (include ? 1 : 0))) + min;
    }

    public static void SetSeed(int newSeed)
    {
        SetSeed((uint)newSeed);
    }

    public static void SetSeed(uint newSeed)
    {
        // Zero is a fixed point of the multiply-mod step, so it is replaced by 1 to keep the
        // sequence moving.
        if (newSeed == 0) newSeed = 1;
        seed = newSeed;
        Generate();
    }

    public static uint GetSeed()
    {
        return seed;
    }

    static uint NextInt()
    {
        return Generate();
    }

    static float NextDouble()
    {
        return (float)Generate() / Int32.MaxValue;
    }

    static uint Generate()
    {
        // Widening to ulong keeps seed*16807 from overflowing 32 bits before the modulo; from seed
        // 1 the first result is 16807.
        return seed = (uint)((ulong)seed * 16807 % 2147483647);
    }

    public static int WeightedRandom(int min, int max, float gamma)
    {
        int rangeLength = max - min + 1;
        // Raising the fraction to gamma skews it toward min when gamma is above 1; for example,
        // 0.5^2=0.25 over the range 0..9 gives floor(2.5)=2.
        return Mathf.FloorToInt(min + (Mathf.Pow(Value(), gamma) * rangeLength));
    }

}
