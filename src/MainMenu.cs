/// <summary>
/// The Menu scene's UI: the home screen, the garage "Upgrade", the coin shop "IAP" and the popup.
/// </summary>
public class MainMenu : ScreenMgr.ScreenManager
{
}
