/*
 * Shared names for tags, layers, sorting layers, the object pool and the bullet prefab. The other
 * files reach pooled objects through POOL_OBJECTS.
 */
using UnityEngine;

public class Constant  {

    public const string TAG_PLAYER = "Player";
    public const string LAYER_GAME = "Game";

    //--Sorting Layer
    public const string SORTING_LAYER_BACKGROUND = "Background";
    public const string SORTING_LAYER_GAME = "Game";
    public const string SORTING_LAYER_FOREGROUND = "Foreground";

    //--Pools
    public const string POOL_OBJECTS = "Objects";

    //--Prefabs
    public const string PREFAB_BULLET = "Bullet";
}
