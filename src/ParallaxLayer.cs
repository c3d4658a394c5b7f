using UnityEngine;

/// <summary>
/// One parallax layer: its sprites, ordered left to right, each as wide as bounds, and how it moves
/// against the camera.
/// </summary>
[System.Serializable]
public class ParallaxLayer
{
    public SpriteRenderer[] backgrounds;
    public Vector3 moveSpeedRelativeToCamera;
    public Vector3 movePerFrame;
    public Bounds bounds;
}
