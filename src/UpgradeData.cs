/// <summary>
/// Upgrade levels of one tank, 0 to 15 each.
/// </summary>
[System.Serializable]
public struct UpgradeData
{
    public int gunLevel;
    public int armorLevel;
    public int engineLevel;
}
