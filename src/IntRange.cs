/*
 * A serializable int min/max pair with the same helpers as FloatRange; the interpolation and
 * scaling methods return floats.
 */
using UnityEngine;

[System.Serializable]
public struct IntRange
{
    public int min, max;

    public IntRange(int newmin, int newmax)
    {
        min = newmin;
        max = newmax;
    }

    public int range { get { return max - min; } }

    /// <summary>
    /// Unity's int overload of Random.Range excludes max, so min 1 and max 4 yield 1, 2 or 3.
    /// </summary>
    public int random { get { return UnityEngine.Random.Range(min, max); } }

    public float Lerp(float value)
    {
        return Mathf.Lerp(min, max, value);
    }

    public float LerpUnclamped(float value)
    {
        return min + range * value;
    }

    public override string ToString()
    {
        return string.Format("{0} - {1}", min, max);
    }

    public float Scale(int value)
    {
        return Mathf.Clamp01((value - min) / (float)range);
    }
}
