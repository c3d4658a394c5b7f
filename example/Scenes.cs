/*
 * Registers the scene builders and the 2D layer rules, and holds the small factories both builders
 * use. Most helpers parent with worldPositionStays false and name the object after their first
 * argument, which is what Program's commands look up by name. Root and Screen return inactive
 * objects and Fx returns effects with inactive objects, so wiring happens before any Awake. Wire,
 * Find and PopupScreen together fill private popup fields and reach nested children. Managers,
 * MainCamera and Pool set up what both scenes share, and PoolPrefab decides from a name alone what
 * kind of pooled object to make.
 */
using System;
using System.Collections.Generic;
using PathologicalGames;
using ScreenMgr;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part of the scenes: builds "Menu" and "Game" in code, as Unity would load them from
/// their assets. Objects are built inactive, wired as the inspector would, then activated, so that
/// Awake sees a wired object. GameObjects carry the names of the script fields that hold them, or
/// of the method a scene-wired button calls.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Index i means VehicleType i for players, 10 + i for enemies and 30 + i for bosses. BuildMenu
    /// and BuildGame build exactly 5 player tanks, which matches this array's length.
    /// </summary>
    public static readonly Bullet.Type[] PlayerWeapons = { Bullet.Type.Cannon, Bullet.Type.Grenade, Bullet.Type.SmallBullet, Bullet.Type.Missile, Bullet.Type.Flame };
    public static readonly Bullet.Type[] EnemyWeapons = { Bullet.Type.Cannon, Bullet.Type.SmallBullet, Bullet.Type.Grenade, Bullet.Type.Missile, Bullet.Type.Cannon };
    public static readonly Bullet.Type[] BossWeapons = { Bullet.Type.Cannon, Bullet.Type.Missile };

    /// <summary>
    /// Register has to run before the first LoadScene. Program calls it first, and each builder
    /// runs when its scene name is loaded.
    /// </summary>
    public static void Register()
    {
        SceneManager.RegisterScene("Menu", BuildMenu);
        SceneManager.RegisterScene("Game", BuildGame);
        // Each side's bullets pass through that side's tanks, so shells leaving a cannon don't hit
        // their own tank.
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("PlayerBullet"), LayerMask.NameToLayer("PlayerTank"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("EnemyBullet"), LayerMask.NameToLayer("EnemyTank"));
        // Each bullet layer also ignores both bullet layers, its own included, plus Item and
        // Scrap. The pair PlayerBullet and EnemyBullet is set from both sides.
        foreach (var bullet in new[] { "PlayerBullet", "EnemyBullet" })
        {
            foreach (var other in new[] { "PlayerBullet", "EnemyBullet", "Item", "Scrap" })
                Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer(bullet), LayerMask.NameToLayer(other));
        }
    }

    #region helpers

    static GameObject Go(string name, Transform parent = null, string layer = null)
    {
        var go = new GameObject(name);
        // With no parent the object stays at the scene root. worldPositionStays false keeps its
        // local transform as created instead of adjusting it to the parent.
        if (parent != null)
            go.transform.SetParent(parent, false);
        if (layer != null)
            go.layer = LayerMask.NameToLayer(layer);
        return go;
    }

    static GameObject Root(string name)
    {
        var go = Go(name);
        // An inactive root holds back Awake on everything added beneath it until the builder calls
        // SetActive(true).
        go.SetActive(false);
        return go;
    }

    static Sprite Art(string name, float width = 1, float height = 1)
    {
        // The sprite has only a name and a size, which callers use for layout and for colliders,
        // as with the rock.
        return new Sprite { name = name, size = new Vector2(width, height) };
    }

    static SpriteRenderer SpriteGo(string name, Transform parent, Vector3 localPosition, float width = 1, float height = 1)
    {
        var go = Go(name, parent);
        go.transform.localPosition = localPosition;
        var sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = Art(name, width, height);
        return sr;
    }

    static ParticleSystem Fx(string name, Transform parent, Vector3 localPosition, float lifeTime = 0)
    {
        var go = Go(name, parent);
        go.transform.localPosition = localPosition;
        // With the default lifeTime of 0 no TimeToLive is added; the spark effects pass 0.3.
        if (lifeTime > 0)
            go.AddComponent<TimeToLive>().lifeTime = lifeTime;
        // The object is switched off before the ParticleSystem is added, so the effect stays
        // dormant until something enables it.
        go.SetActive(false);
        return go.AddComponent<ParticleSystem>();
    }

    static GameObject Ui(string name, Transform parent)
    {
        // The object is created with a RectTransform from the start. Unlike Go, parent is required
        // here, because SetParent is called with no null check.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    static Text Txt(string name, Transform parent, string text = "")
    {
        var t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Img(string name, Transform parent)
    {
        return Ui(name, parent).AddComponent<Image>();
    }

    static Button Btn(string name, Transform parent, params UnityAction[] onClick)
    {
        var b = Ui(name, parent).AddComponent<Button>();
        // Listeners are added in argument order and run in that order; with no arguments onClick
        // stays empty.
        foreach (var call in onClick)
            b.onClick.AddListener(call);
        return b;
    }

    static HoldButton Hold(string name, Transform parent)
    {
        return Ui(name, parent).AddComponent<HoldButton>();
    }

    /// <summary>A hidden screen with a CancelTrigger and its "Panel" as first child.</summary>
    static T Screen<T>(string name, Transform parent, out Transform panel) where T : BaseScreen
    {
        // The screen object is switched off before T and the CancelTrigger are added. Its Panel
        // child is created active, but is hidden through its parent.
        var go = Ui(name, parent);
        go.SetActive(false);
        var screen = go.AddComponent<T>();
        go.AddComponent<CancelTrigger>();
        panel = Ui("Panel", go.transform).transform;
        return screen;
    }

    static Popup PopupScreen(ScreenManager manager)
    {
        Transform panel;
        var popup = Screen<Popup>("Popup", manager.transform, out panel);
        // The popup's text fields are set by reflection under the field names, while the objects
        // are named txtTitle and so on.
        Wire(popup, "textTitle", Txt("txtTitle", panel));
        Wire(popup, "textMessage", Txt("txtMessage", panel));
        // btnPopup must exist before the next line, which looks it up among the panel's children
        // and puts txtButton inside it.
        Btn("btnPopup", panel, manager.BtnPopup);
        Wire(popup, "textButton", Txt("txtButton", panel.Find("btnPopup")));
        return popup;
    }

    /// <summary>Sets a private [SerializeField] field, as the inspector does.</summary>
    static void Wire(object target, string field, object value)
    {
        // GetField looks on the runtime type for instance fields, public or not. A field name that
        // doesn't match gives null, and SetValue then throws.
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
    }

    static Transform Find(this Transform t, string name)
    {
        // Only direct children are searched, and the first match wins; deeper descendants are not
        // found and the result is null.
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).name == name)
                return t.GetChild(i);
        return null;
    }

    static void Managers(Transform root)
    {
        var data = Go("DataManager", root).AddComponent<DataManager>();
        // There are 15 upgrade costs, rising from 100 to 2000, and 3 map prices, one per MapType,
        // the first free.
        data.upgradeCosts = new[] { 100, 150, 200, 250, 300, 400, 500, 600, 700, 800, 1000, 1200, 1400, 1700, 2000 };
        data.priceMaps = new[] { 0, 2000, 5000 };
        // The vehicle, enemy and boss tables are loaded now, while the Managers root is still off.
        data.LoadVehicles();
        data.LoadEnemies();
        data.LoadBossData();

        var sound = Go("SoundManager", root).AddComponent<SoundManager>();
        var sounds = new List<Sound>();
        foreach (SoundType type in Enum.GetValues(typeof(SoundType)))
            sounds.Add(new Sound { type = type, clip = AudioClip.Create(type.ToString(), 0.5f) });
        sound.sounds = sounds.ToArray();
        sound.musics = new[] { new Music { type = MusicType.Music, clip = AudioClip.Create("Music", 60) } };

        Go("FBAnalytics", root).AddComponent<FBAnalytics>();
        Go("UnityAdsManager", root).AddComponent<UnityAdsManager>();
        Go("GameStateManager", root).AddComponent<GameStateManager>();
    }

    static Camera MainCamera(Transform root)
    {
        var go = Go("Main Camera", root);
        // The MainCamera tag is what makes Camera.main find this camera, as Program.State expects;
        // z -10 puts it in front of sprites at z 0 and z 5.
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0, 0, -10);
        return go.AddComponent<Camera>();
    }

    static SpawnPool Pool(Transform root, params string[] names)
    {
        var pool = Go("Objects", root).AddComponent<SpawnPool>();
        // Both scenes give their pool the same name from Constant.POOL_OBJECTS.
        pool.poolName = Constant.POOL_OBJECTS;
        foreach (var name in names)
            pool.prefabs.Add(PoolPrefab(name));
        return pool;
    }

    /// <summary>The pooled objects: shells, pickups and short effects.</summary>
    static Transform PoolPrefab(string name)
    {
        var go = Go(name).AsPrefab();
        // Every pooled object has a 0.4 by 0.4 sprite named after it.
        go.AddComponent<SpriteRenderer>().sprite = Art(name, 0.4f, 0.4f);
        switch (name)
        {
            case "Bullet":
            case "Missile":
                // Bullets and missiles are always put on the PlayerBullet layer, whichever side
                // fires them.
                go.layer = LayerMask.NameToLayer("PlayerBullet");
                go.AddComponent<Rigidbody2D>();
                var shell = go.AddComponent<CircleCollider2D>();
                shell.isTrigger = true;
                shell.radius = 0.2f;
                // Each shell carries two extra sprites, named after it with "Small" and "Boss".
                go.AddComponent<Bullet>().spriteBullets = new[] { Art(name + "Small"), Art(name + "Boss") };
                go.AddComponent<DeactiveObject>();
                break;
            case "Coin":
            case "ItemHeal":
                // Coins and heal pickups get a trigger of radius 0.6, three times a shell's 0.2,
                // on the Item layer that bullets ignore.
                go.layer = LayerMask.NameToLayer("Item");
                var trigger = go.AddComponent<CircleCollider2D>();
                trigger.isTrigger = true;
                trigger.radius = 0.6f;
                if (name == "Coin")
                    go.AddComponent<Coin>();
                else
                    go.AddComponent<Item>();
                go.AddComponent<DeactiveObject>();
                break;
            // Any other name, such as Hit, Explosion or Flame, becomes a particle effect that is
            // played at build time and has a one-second TimeToLive.
            default:
                go.AddComponent<ParticleSystem>().Play();
                go.AddComponent<TimeToLive>().lifeTime = 1;
                break;
        }
        return go.transform;
    }

    #endregion
}
