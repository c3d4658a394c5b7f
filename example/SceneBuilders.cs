/*
 * Fills in the two scenes that Register hands to the scene manager. BuildMenu lays out the garage
 * and coin shop. BuildGame lays out the terrain, backgrounds, HUD, touch controls, end-of-match
 * screens and a GameManager holding the tank prefabs, and Sequences supplies the terrain patterns.
 * Each builder makes its top-level roots through Root, which leaves them off, fills in every
 * component while they are off, and switches the roots on only in its last lines, so the order of
 * those SetActive calls is the order in which the roots wake. Both builders share Managers,
 * MainCamera and Pool from the helper part of this class.
 */
using System.Collections.Generic;
using ScreenMgr;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The Menu scene: the managers, the home screen, the garage "Upgrade" with its display tanks,
    /// the coin shop "IAP", the popup, and a pool so the display tanks can fire.
    /// </summary>
    static void BuildMenu()
    {
        // Managers loads the DataManager tables straight away, during the build, even though its
        // root stays off until the end.
        var managers = Root("Managers");
        Managers(managers.transform);
        var world = Root("World");
        MainCamera(world.transform);
        // The menu pool holds only shells and impact effects, which is all the display tanks need
        // when they fire; coins and pickups exist only in the game's pool.
        Pool(world.transform, "Bullet", "Missile", "Hit", "Explosion");

        var canvas = Root("MainMenu");
        var menu = canvas.AddComponent<MainMenu>();
        Transform panel;
        // panel is reused: each Screen call points it at the newest screen's Panel, so every Btn,
        // Txt and Img below lands in the screen created just before it.
        menu.defaultScreen = Screen<BaseScreen>("Home", canvas.transform, out panel);
        // The garage button opens the screen by the name it is given a few lines down, so renaming
        // "Upgrade" there breaks this button.
        Btn("btnGarage", panel, () => menu.ShowScreen("Upgrade"));
        // The Email component sits on the Home panel itself, and its SendEmail method is the click
        // handler.
        Btn("SendEmail", panel, panel.gameObject.AddComponent<Email>().SendEmail);

        // The Upgrade script goes on the screen object, beside MovementScreen and the
        // CancelTrigger that Screen adds, not on its Panel.
        var upgrade = Screen<MovementScreen>("Upgrade", canvas.transform, out panel).gameObject.AddComponent<Upgrade>();
        upgrade.vehicleScrollRect = Ui("vehicleScrollRect", panel).AddComponent<CustomScrollRect>();
        upgrade.vehicles = new Vehicle[5];
        for (int i = 0; i < 5; i++)
        {
            // isUI true and a parent make each one a scene object rather than a prefab, with its
            // body not simulated. Index i is both the VehicleType and the PlayerWeapons slot, so
            // Tank2 is type 2 with SmallBullet.
            var tank = Tank("Tank" + i, PlayerWeapons[i], (VehicleType)i, false, true, upgrade.vehicleScrollRect.transform);
            // The display tanks sit 10 units apart along the scroll content: Tank0 at x 0, Tank4
            // at x 40.
            tank.transform.localPosition = new Vector3(10 * i, 0, 0);
            upgrade.vehicles[i] = tank.GetComponent<Vehicle>();
        }
        // This button and the buttons below get no listener here, because Btn with no actions
        // leaves onClick empty; BtnIAP, BtnBack and BtnCheatCoin further down are the ones wired
        // to Upgrade methods.
        upgrade.btnNextTank = Btn("btnNextTank", panel);
        upgrade.btnPrevTank = Btn("btnPrevTank", panel);
        upgrade.txtCoin = Txt("txtCoin", panel);
        upgrade.btnPlay = Btn("btnPlay", panel, upgrade.BtnPlay);
        upgrade.txtPriceCoin = Txt("txtPriceCoin", panel);
        upgrade.txtPriceMoney = Txt("txtPriceMoney", panel);
        upgrade.imgTankName = Img("imgTankName", panel);
        upgrade.btnBuyByCoin = Btn("btnBuyByCoin", panel);
        upgrade.btnBuyByMoney = Btn("btnBuyByMoney", panel);
        upgrade.imgGunRatio = Img("imgGunRatio", panel);
        upgrade.imgArmorRatio = Img("imgArmorRatio", panel);
        upgrade.imgEngineRatio = Img("imgEngineRatio", panel);
        upgrade.btnUpgradeGun = Btn("btnUpgradeGun", panel);
        upgrade.btnUpgradeArmor = Btn("btnUpgradeArmor", panel);
        upgrade.btnUpgradeEngine = Btn("btnUpgradeEngine", panel);
        upgrade.btnMaxAll = Btn("btnMaxAll", panel);
        upgrade.txtLevelGun = Txt("txtLevelGun", panel);
        upgrade.txtLevelArmor = Txt("txtLevelArmor", panel);
        upgrade.txtLevelEngine = Txt("txtLevelEngine", panel);
        upgrade.txtCostUpgradeGun = Txt("txtCostUpgradeGun", panel);
        upgrade.txtCostUpgradeArmor = Txt("txtCostUpgradeArmor", panel);
        upgrade.txtCostUpgradeEngine = Txt("txtCostUpgradeEngine", panel);
        upgrade.txtCostMaxAll = Txt("txtCostMaxAll", panel);
        // Fx returns particle systems whose objects start inactive.
        upgrade.fxUpgrade = Fx("fxUpgrade", panel, Vector3.zero);
        upgrade.fxUnlockTank = Fx("fxUnlockTank", panel, Vector3.zero);
        upgrade.tankNames = new Sprite[5];
        // Each tank-name sprite is 3 by 0.6; slot i goes with display tank i.
        for (int i = 0; i < 5; i++)
            upgrade.tankNames[i] = Art("TankName" + i, 3, 0.6f);
        // These buttons carry the names of the Upgrade methods they call, which is also the name
        // the command loop looks up with GameObject.Find.
        Btn("BtnIAP", panel, upgrade.BtnIAP);
        Btn("BtnBack", panel, upgrade.BtnBack);
        Btn("BtnCheatCoin", panel, upgrade.BtnCheatCoin);

        // The coin shop holds only a close button, wired to the menu's HideCurrent.
        Screen<ScaleScreen>("IAP", canvas.transform, out panel);
        Btn("BtnCloseIAP", panel, menu.HideCurrent);
        // PopupScreen parents the popup under the manager's own transform, here the MainMenu
        // canvas.
        PopupScreen(menu);

        // The roots wake in this order: managers, then world, then canvas. The screens, effects
        // and other objects that were made inactive stay off, because activating a parent does not
        // turn its children on.
        managers.SetActive(true);
        world.SetActive(true);
        canvas.SetActive(true);
    }

    /// <summary>
    /// Builds three named terrain patterns. The local helper sets vertexSegment to 1 on every
    /// keypoint it is given, changing those objects in place, before copying them into the
    /// sequence's list.
    /// </summary>
    static List<CustomSequence> Sequences()
    {
        CustomSequence Sequence(string name, params Keypoint[] keys)
        {
            foreach (var key in keys)
                key.vertexSegment = 1;
            return new CustomSequence { name = name, keypoints = new List<Keypoint>(keys) };
        }
        return new List<CustomSequence>
        {
            Sequence("Hills", new Keypoint(30, 2, Shape.EaseInOut), new Keypoint(30, -2, Shape.EaseInOut), new Keypoint(35, 3, Shape.EaseInOut), new Keypoint(35, -3, Shape.EaseInOut), new Keypoint(30, 0, Shape.Linear)),
            Sequence("Plain", new Keypoint(40, 0, Shape.Linear), new Keypoint(30, 1, Shape.EaseOut), new Keypoint(30, -1, Shape.EaseIn), new Keypoint(40, 0, Shape.Linear)),
            Sequence("Bumps", new Keypoint(25, 1.5f, Shape.EaseInOut), new Keypoint(25, -1.5f, Shape.EaseInOut), new Keypoint(25, 2, Shape.EaseInOut), new Keypoint(25, -2, Shape.EaseInOut), new Keypoint(30, 0, Shape.Linear))
        };
    }

    /// <summary>
    /// The Game scene: the managers, the camera, the terrain, the backgrounds, the pool, the UI with
    /// its HUD, controls and screens, the loading screen, and GameManager with its prefabs, which
    /// starts the match when it awakes.
    /// </summary>
    static void BuildGame()
    {
        // The game scene gets the same shared managers as the menu, plus a TutorialManager under
        // the same root.
        var managers = Root("Managers");
        Managers(managers.transform);
        var tutorial = Go("TutorialManager", managers.transform).AddComponent<TutorialManager>();

        var world = Root("World");
        var cam = MainCamera(world.transform);
        var cameraManager = cam.gameObject.AddComponent<CameraManager>();
        cameraManager.cameraShootShake = 0.2f;
        cameraManager.cameraShakeFrequency = 10;
        cameraManager.cameraShakeDampening = 0.1f;
        cameraManager.cameraShakeExplosion = 0.5f;
        cameraManager.cameraRecoil = 0.1f;
        // A second camera drives the background, separate from the main one: the parallax layer
        // and the clouds both follow it.
        var backgroundCamera = Go("Background Camera", world.transform).AddComponent<Camera>();

        var terrain = Go("TerrainManager", world.transform).AddComponent<TerrainManager>();
        // Both mesh generators go on the Terrain layer.
        terrain.meshGenerator1 = Go("Terrain1", terrain.transform, "Terrain").AddComponent<MeshGenerator>();
        terrain.meshGenerator2 = Go("Terrain2", terrain.transform, "Terrain").AddComponent<MeshGenerator>();
        terrain.spawnCustomSequenceAheadOffset = 200;
        terrain.customSequences = Sequences();

        // One Map per MapType value 0 to 2. Each has a 20 by 12 background sprite and a terrain
        // material named after the enum member, such as "Terrain" followed by the name of MapType
        // 0.
        var maps = new Map[3];
        for (int i = 0; i < 3; i++)
            maps[i] = new Map { background = SpriteGo("Background" + (MapType)i, world.transform, Vector3.zero, 20, 12).gameObject, matTerrain = new Material { name = "Terrain" + (MapType)i } };
        var rockSprite = SpriteGo("rock", world.transform, Vector3.zero, 2, 2);
        // The box collider takes the sprite's size, so rock and collider are both 2 by 2. Only the
        // rock's Transform is kept, for GameManager.rock.
        rockSprite.gameObject.AddComponent<BoxCollider2D>().size = rockSprite.sprite.size;
        var rock = rockSprite.transform;
        var fxRevive = Fx("fxRevive", world.transform, Vector3.zero);

        var parallax = Go("Parallax", world.transform).AddComponent<ParallaxManager>();
        parallax.gameCamera = cam;
        parallax.backgroundCamera = backgroundCamera;
        var mountains = new SpriteRenderer[3];
        // Three 20-wide mountains at x -20, 0 and 20 tile edge to edge behind z 5. The layer's
        // bounds below match one tile, 20 by 6.
        for (int i = 0; i < 3; i++)
            mountains[i] = SpriteGo("mountain" + i, parallax.transform, new Vector3(20 * (i - 1), 2, 5), 20, 6);
        parallax.layers = new[] { new ParallaxLayer { backgrounds = mountains, moveSpeedRelativeToCamera = new Vector3(0.5f, 0, 0), bounds = new Bounds(Vector3.zero, new Vector3(20, 6, 0)) } };

        var clouds = Go("Clouds", world.transform).AddComponent<ScrollingScript>();
        clouds.isLooping = true;
        clouds.followCam = backgroundCamera;
        // The clouds use the same three-tile layout as the mountains, higher at y 4 and 3 units
        // tall.
        for (int i = 0; i < 3; i++)
            SpriteGo("cloud" + i, clouds.transform, new Vector3(20 * (i - 1), 4, 5), 20, 3);

        // The game pool adds coins, heal pickups and extra flame and explosion effects to the
        // menu's set. PoolPrefab turns each name into a shell, a pickup or a one-second effect.
        Pool(world.transform, "Bullet", "Missile", "Coin", "GetCoin", "Hit", "Explosion", "Explosion2", "Flame", "Flame2", "ItemHeal");

        var ui = Root("UI");
        var uiManager = ui.AddComponent<UIManager>();
        // The HUD is stored both as hud and as uiManager.gamehud.
        var hud = uiManager.gamehud = Ui("gamehud", ui.transform).AddComponent<GameHud>();
        hud.txtScore = Txt("txtScore", hud.transform);
        hud.txtCoin = Txt("txtCoin", hud.transform);
        hud.imgStageProgress = Img("imgStageProgress", hud.transform);
        hud.txtBossIntro = Txt("txtBossIntro", hud.transform, "BOSS IS COMING!");
        hud.txtStageClear = Txt("txtStageClear", hud.transform, "STAGE CLEAR!");
        // The listeners run in the order given: pause, hide the HUD, open Pause. The GameManager
        // singleton is looked up at click time, which matters because GameManager is only created
        // at the end of this method.
        Btn("BtnPause", hud.transform, () => Singleton<GameManager>.Instance.Pause(), () => uiManager.SetGameHud(false), () => uiManager.ShowScreen("Pause"));
        // The three hold buttons and the power bar hang straight off the UI root, not the HUD, so
        // hiding the HUD leaves them in place.
        uiManager.btnShoot = Hold("btnShoot", ui.transform);
        uiManager.btnLeft = Hold("btnLeft", ui.transform);
        uiManager.btnRight = Hold("btnRight", ui.transform);
        uiManager.imgPowerBar = Img("imgPowerBar", ui.transform);
        // The tutorial gets bare RectTransform objects with no button component.
        tutorial.btnMoveLeft = Ui("btnMoveLeft", ui.transform);
        tutorial.btnMoveRight = Ui("btnMoveRight", ui.transform);
        tutorial.btnShoot = Ui("hintShoot", ui.transform);

        var loader = Root("SceneLoader").AddComponent<SceneLoader>();
        loader.fillBar = Img("fillBar", loader.transform);
        loader.fadeImage = Ui("fadeImage", loader.transform).AddComponent<RawImage>();

        // Revive, GameOver and Pause end only through their own buttons: the back key is off.
        Transform panel;
        // GetComponent<CancelTrigger> can't come back empty here, because Screen always adds one.
        var revive = Screen<ScaleScreen>("Revive", ui.transform, out panel).gameObject.AddComponent<UIRevive>();
        revive.GetComponent<CancelTrigger>().disableCancelHandler = true;
        revive.txtDigit = Txt("txtDigit", panel);
        Btn("ReviveByCoin", panel, revive.ReviveByCoin);
        Btn("ReviveByAds", panel, revive.ReviveByAds);
        Btn("BtnCloseRevive", panel, revive.BtnClose);

        Screen<ScaleScreen>("GameOver", ui.transform, out panel).GetComponent<CancelTrigger>().disableCancelHandler = true;
        // Replay and Home both go through the SceneLoader built above rather than loading the
        // scene directly.
        Btn("BtnReplay", panel, () => loader.LoadScene("Game"));
        Btn("BtnHome", panel, () => loader.LoadScene("Menu"));
        Btn("BtnFreeCoins", panel, () => uiManager.ShowScreen("Reward"));
        Btn("BtnRateUs", panel, () => uiManager.ShowScreen("RateUs"));

        // Reward and RateUs keep their CancelTrigger handler on, unlike Revive, GameOver and
        // Pause.
        var reward = Screen<SimpleTweenScreen>("Reward", ui.transform, out panel).gameObject.AddComponent<UIReward>();
        reward.txtCoinReward = Txt("txtCoinReward", panel);
        Btn("BtnYesReward", panel, reward.BtnYes);
        Btn("BtnCloseReward", panel, reward.BtnClose);

        var rateUs = Screen<TweenedScreen>("RateUs", ui.transform, out panel).gameObject.AddComponent<UIRateUs>();
        Btn("BtnYesRateUs", panel, rateUs.BtnYes);
        Btn("BtnNoRateUs", panel, rateUs.BtnNo);

        Screen<MovementScreen>("Pause", ui.transform, out panel).GetComponent<CancelTrigger>().disableCancelHandler = true;
        // Resume first hides the Pause screen, then resumes the game.
        Btn("BtnResume", panel, uiManager.HideCurrent, () => Singleton<GameManager>.Instance.Resume());
        // This popup is parented under the UI root, through uiManager's transform.
        PopupScreen(uiManager);

        // GameManager gets its own root, built last so it can hold the prefabs, and activated
        // last, after the managers, world and UI have woken.
        var game = Root("GameManager").AddComponent<GameManager>();
        game.prefabVehicles = new GameObject[5];
        // These tanks have no parent, so Tank makes each a prefab, named "Player" plus the enum
        // member name.
        for (int i = 0; i < 5; i++)
            game.prefabVehicles[i] = Tank("Player" + (VehicleType)i, PlayerWeapons[i], (VehicleType)i, false);
        game.prefabEnemys = new GameObject[EnemyWeapons.Length];
        for (int i = 0; i < EnemyWeapons.Length; i++)
            game.prefabEnemys[i] = Tank("" + (VehicleType)(10 + i), EnemyWeapons[i], (VehicleType)(10 + i), true);
        game.prefabBoss = new GameObject[BossWeapons.Length];
        for (int i = 0; i < BossWeapons.Length; i++)
            game.prefabBoss[i] = Tank("" + (VehicleType)(30 + i), BossWeapons[i], (VehicleType)(30 + i), true);
        game.numCoins = 8;
        game.maps = maps;
        game.rock = rock;
        game.fxRevive = fxRevive;

        managers.SetActive(true);
        world.SetActive(true);
        ui.SetActive(true);
        game.gameObject.SetActive(true);
    }
}
