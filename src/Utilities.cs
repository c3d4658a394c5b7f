using UnityEngine;

/// <summary>
/// The curve a keypoint's ground follows.
/// </summary>
public enum Shape
{
    Linear,
    EaseIn,
    EaseOut,
    EaseInOut
}

public static class Utilities
{
    /// <summary>
    /// Height at step t of total: startY at t = 0 and startY + height at t = total, eased by the
    /// shape. The mesh, its collider and TerrainManager's height queries all use it, so they agree.
    /// </summary>
    public static float EaseCurve(Shape shape, float startY, float height, float t, float total)
    {
        float k = total > 0 ? Mathf.Clamp01(t / total) : 1;
        switch (shape)
        {
            case Shape.EaseIn:
                k = 1 - Mathf.Cos(k * Mathf.PI * 0.5f);
                break;
            case Shape.EaseOut:
                k = Mathf.Sin(k * Mathf.PI * 0.5f);
                break;
            case Shape.EaseInOut:
                k = 0.5f - 0.5f * Mathf.Cos(k * Mathf.PI);
                break;
        }
        return startY + height * k;
    }

    /// <summary>
    /// Angle of the direction from the x axis, in degrees: (0, 1) gives 90.
    /// </summary>
    public static float GetAngleFromVector(Vector2 direction)
    {
        return Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
    }
}
