using System;
using System.Globalization;
using System.Linq;
using System.Text;
using ScreenMgr;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the Unity player's part: loads the Menu scene and runs the frame loop at 60 frames a
/// second of game time, as fast as it can, taking one command a line from standard input.
/// </summary>
public static class Program
{
    public const float FRAME = 1f / 60f;

    const string HELP = "commands: click NAME | press NAME | release NAME | drag NAME DX | key [KEY...] | cancel | wait SECONDS | show | quit";

    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        // The scene loads at the end of the first frame and starts in the second.
        Engine.Step(FRAME);
        Engine.Step(FRAME);
        Console.WriteLine(HELP);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            if (words[0] == "quit")
                break;
            try
            {
                Console.WriteLine(Run(words));
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        // The player writes PlayerPrefs to disk when the application quits.
        PlayerPrefs.Save();
    }

    /// <summary>Carries out one command and returns what it has to say.</summary>
    public static string Run(string[] words)
    {
        switch (words[0])
        {
            case "click":
                return Deliver<IPointerClickHandler>(words[1], h => h.OnPointerClick(new PointerEventData()));
            case "press":
                return Deliver<IPointerDownHandler>(words[1], h => h.OnPointerDown(new PointerEventData()));
            case "release":
                return Deliver<IPointerUpHandler>(words[1], h => h.OnPointerUp(new PointerEventData()));
            case "drag":
                float dx = float.Parse(words[2], CultureInfo.InvariantCulture);
                var said = Deliver<IBeginDragHandler>(words[1], h => h.OnBeginDrag(new PointerEventData()));
                Engine.Step(FRAME);
                Deliver<IDragHandler>(words[1], h => h.OnDrag(new PointerEventData { delta = new Vector2(dx, 0) }));
                Engine.Step(FRAME);
                Deliver<IEndDragHandler>(words[1], h => h.OnEndDrag(new PointerEventData()));
                return said;
            case "key":
                Input.ReleaseAll();
                foreach (var key in words.Skip(1))
                    Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), key, true), true);
                return "keys: " + string.Join(" ", words.Skip(1));
            case "cancel":
                var manager = UnityEngine.Object.FindObjectOfType<ScreenManager>();
                if (manager == null || manager.CurrentScreen == null)
                    return "no screen to cancel";
                return Deliver<ICancelHandler>(manager.CurrentScreen.name, h => h.OnCancel(new BaseEventData()));
            case "wait":
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return State();
            case "show":
                return Show();
            default:
                return HELP;
        }
    }

    static string Deliver<T>(string name, Action<T> deliver)
    {
        var go = GameObject.Find(name);
        if (go == null)
            return "no active object named " + name;
        var handlers = go.GetComponents<T>();
        foreach (var handler in handlers)
            deliver(handler);
        return handlers.Length > 0 ? "ok" : name + " does not take that";
    }

    /// <summary>One line of state: in a match the player and the score, in the menu the profile.</summary>
    public static string State()
    {
        var game = UnityEngine.Object.FindObjectOfType<GameManager>();
        var profile = Singleton<Profile>.Instance;
        if (game == null)
            return string.Format(CultureInfo.InvariantCulture, "[{0}] t={1:F1} coins={2} tank={3}", SceneManager.ActiveSceneName, Time.time, profile.Coins, profile.CurrentVehicle);
        var player = game.player;
        var body = player != null ? player.GetComponent<Rigidbody2D>() : null;
        int enemies = UnityEngine.Object.FindObjectsOfType<Enemy>().Count(e => e.IsAlive());
        var camera = Camera.main.transform.position;
        return string.Format(CultureInfo.InvariantCulture,
            "[Game] t={0:F1} player=({1:F1}, {2:F1}) hp={3:F0}/{4:F0} speed={5:F1} score={6} coins={7} level={8} enemies={9} terrain to x={10:F0} timeScale={11} camera=({12:F1}, {13:F1})",
            Time.time, player != null ? player.transform.position.x : 0, player != null ? player.transform.position.y : 0,
            player != null ? player.hp : 0, player != null ? player.hpMax : 0, body != null ? body.velocity.x : 0,
            game.TotalEnemyKilled, game.CoinsCollected, game.currentLevel, enemies,
            Singleton<TerrainManager>.Instance.lastGenerateVertex.x, Time.timeScale, camera.x, camera.y);
    }

    /// <summary>The scene, the screens open, the text of every active Text and the fill of every active bar.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        sb.AppendLine("scene " + SceneManager.ActiveSceneName);
        var manager = UnityEngine.Object.FindObjectOfType<ScreenManager>();
        if (manager != null)
        {
            var open = manager.GetComponentsInChildren<BaseScreen>().Select(s => s.name);
            sb.AppendLine("screens open: " + string.Join(", ", open));
        }
        foreach (var root in new[] { "MainMenu", "UI", "SceneLoader" })
        {
            var go = GameObject.Find(root);
            if (go == null)
                continue;
            foreach (var text in go.GetComponentsInChildren<Text>())
                sb.AppendLine("  " + text.name + ": " + text.text.Replace("\n", " "));
            // The bars: images with no sprite of their own, drawn by their fill.
            foreach (var image in go.GetComponentsInChildren<Image>().Where(i => i.sprite == null))
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "  {0}: fill {1:F2}", image.name, image.fillAmount));
        }
        sb.Append(State());
        return sb.ToString();
    }
}
