/*
 * A serializable float min/max pair with helpers to pick a random value, interpolate, and map a
 * value back into the range 0 to 1.
 */
using UnityEngine;

[System.Serializable]
public struct FloatRange
{
    public float min, max;

    public FloatRange(float newmin, float newmax)
    {
        min = newmin;
        max = newmax;
    }

    public float range { get { return max - min; } }

    public float random { get { return UnityEngine.Random.Range(min, max); } }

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

    public float Scale(float value)
    {
        // The clamped inverse of Lerp. With min 2 and max 6, a value of 3 gives 0.25.
        return Mathf.Clamp01((value - min) / range);
    }
}
