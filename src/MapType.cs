/// <summary>
/// Indexes GameManager.maps directly, so the maps must be ordered the same way.
/// </summary>
public enum MapType
{
    Grassland = 0,
    Desert = 1,
    Snow = 2
}
