using System;
using System.IO;
using System.Linq;
using ScreenMgr;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from empty PlayerPrefs in a file of its own and drives the example's scenes
/// with the stand-in's frames, as the host does.
/// </summary>
public abstract class SceneTest : IDisposable
{
    readonly string m_Prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");

    protected SceneTest()
    {
        Environment.SetEnvironmentVariable(PlayerPrefs.PATH_VARIABLE, m_Prefs);
        // The profile is kept across scene loads: read it again from this test's empty file.
        Profile.Load();
        Scenes.Register();
        Input.ReleaseAll();
        Time.timeScale = 1;
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        Input.ReleaseAll();
        File.Delete(m_Prefs);
    }

    protected static Profile Profile { get { return Singleton<Profile>.Instance; } }
    protected static GameManager Game { get { return Singleton<GameManager>.Instance; } }
    protected static UIManager UI { get { return Singleton<UIManager>.Instance; } }
    protected static Vehicle Player { get { return Singleton<GameManager>.Instance.player; } }

    /// <summary>Loads the scene and runs the frame it starts in.</summary>
    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Step(Program.FRAME);
        Engine.Step(Program.FRAME);
    }

    /// <summary>Starts a match with this tank, unlocked, on this map.</summary>
    protected static void StartMatch(int tank = 0, int map = 0)
    {
        Load("Menu");
        Profile.UnlockVehicle(tank);
        Profile.CurrentVehicle = tank;
        Profile.CurrentMap = map;
        Load("Game");
    }

    protected static void Wait(float seconds)
    {
        Engine.Run(seconds);
    }

    protected static void Do(params string[] command)
    {
        Assert.Equal("ok", Program.Run(command));
    }

    protected static void Click(string name)
    {
        Do("click", name);
    }

    protected static T Get<T>(string name)
    {
        var go = GameObject.Find(name);
        Assert.True(go != null, "no active " + name);
        return go.GetComponent<T>();
    }

    protected static string TextOf(string name)
    {
        return Get<Text>(name).text;
    }

    protected static bool IsActive(string name)
    {
        return GameObject.Find(name) != null;
    }

    protected static string CurrentScreen
    {
        get
        {
            var screen = UnityEngine.Object.FindObjectOfType<ScreenManager>().CurrentScreen;
            return screen != null ? screen.name : null;
        }
    }

    /// <summary>What the game writes to the log while the action runs.</summary>
    protected static string Log(Action action)
    {
        var old = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return writer.ToString();
    }

    /// <summary>An enemy of that prefab dx ahead of the player on the ground, set up as a wave's.</summary>
    protected static Enemy SpawnEnemy(GameObject prefab, float dx, int level = 0)
    {
        float x = Player.transform.position.x + dx;
        var enemy = ((GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(x, TerrainManager.GetTerrainHeight(x) + 1, 0), Quaternion.identity)).GetComponent<Enemy>();
        enemy.InitData(level);
        return enemy;
    }

    protected static Transform[] Spawned(string prefabName)
    {
        return GameObject.Find("Objects").GetComponentsInChildren<Transform>().Where(t => t.name == prefabName).ToArray();
    }

    protected static Enemy[] AliveEnemies()
    {
        return UnityEngine.Object.FindObjectsOfType<Enemy>().Where(e => e.IsAlive()).ToArray();
    }
}
