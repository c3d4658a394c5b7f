/*
 * Serializable pairing of a background object and a terrain material.
 */
using UnityEngine;

[System.Serializable]
public class Map
{
    public GameObject background;
    public Material matTerrain;
}
