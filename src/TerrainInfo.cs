using UnityEngine;

/// <summary>
/// What TerrainManager.GetTerrainBelow finds under a point: the ground there, its slope and how
/// far above it the point is.
/// </summary>
public class TerrainInfo
{
    public bool found;
    public Vector3 position;
    public Keypoint keypoint;
    public float height;
    public Vector3 direction;
    public Vector3 normal;
    public float angle;
}
