/// <summary>
/// Store settings of the game.
/// </summary>
public static class AppConfigs
{
    public const string BUNDLE_ID = "com.example.tankhills";

    /// <summary>
    /// The game's page in the store app.
    /// </summary>
    public static string GetMarketUrl()
    {
        return "market://details?id=" + BUNDLE_ID;
    }
}
