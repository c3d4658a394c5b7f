/*
 * Drives the Game scene through its shared SceneTest helpers. Most tests start a match, feed in
 * button presses, clicks, key commands or direct field changes, and let simulated time pass with
 * Wait before checking the player, the enemies, the profile, the active screen or the captured
 * log. StartMatch takes a tank index and a map index. Player and Game reach the live player and
 * game manager. Profile holds the saved coins, upgrades and settings that the tests set or read
 * back. Most assertions follow a fixed Wait that gives physics, spawns, countdowns or fades time
 * to finish, so shortening a wait can run a check before its effect lands.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The Game scene's jobs: the match, the weapons, the waves, the boss, the pickups and the screens.
/// </summary>
public class GameTests : SceneTest
{
    [Fact]
    public void AMatchStartsWithTheChosenTanksUpgradedStatsOnTheChosenMap()
    {
        Load("Menu");
        // The upgrade is saved in the Menu scene before the match starts, so the match has to pick
        // it up from the profile. With gun and armor at level 15, the tank's health and cooldown
        // are expected at the info.max values. Speed is not upgraded here, so it stays at
        // info.min.
        Profile.SaveUpgradeVehicle(2, new UpgradeData { gunLevel = 15, armorLevel = 15 });
        StartMatch(2, 2);

        var info = Singleton<DataManager>.Instance.GetTankInfo(2);
        Assert.Equal(VehicleType.Tank3, Player.type);
        Assert.Equal(info.max.health, Player.hpMax);
        Assert.Equal(info.max.cooldown, Player.shootCooldown);
        Assert.Equal(info.min.maxSpeed, Player.MaxSpeed);
        // Map index 2 in StartMatch(2, 2) is expected to select Snow, turn on only that map's
        // background and give the Terrain1 renderer that map's material instance.
        Assert.Equal(MapType.Snow, Game.currentMap);
        Assert.True(Game.maps[2].background.activeSelf);
        Assert.False(Game.maps[0].background.activeSelf);
        Assert.Same(Game.maps[2].matTerrain, Get<MeshRenderer>("Terrain1").material);
    }

    [Fact]
    public void TerrainIsDrawnAheadAsTheCameraMoves()
    {
        StartMatch();
        var terrain = Singleton<TerrainManager>.Instance;
        // lastGenerateVertex.x marks how far the terrain has been built. The match has to start
        // with more than 100 units ready.
        float drawnTo = terrain.lastGenerateVertex.x;
        Assert.True(drawnTo > 100);

        // Putting the player 10 units short of the built edge must extend the terrain more than
        // 100 units past the old edge within a second.
        Player.transform.position = new Vector3(drawnTo - 10, 5, 0);
        Wait(1);

        Assert.True(terrain.lastGenerateVertex.x > drawnTo + 100);
        // The ray is cast down from height 50 onto the Terrain layer only, 50 units past the old
        // edge, so it lands on newly built ground.
        var below = Physics2D.Raycast(new Vector2(drawnTo + 50, 50), Vector2.down, 100, 1 << LayerMask.NameToLayer("Terrain"));
        Assert.True(below);
        // The collider surface sits colliderOffset below the height function, and the check allows
        // one decimal place.
        Assert.Equal(TerrainManager.GetTerrainHeight(drawnTo + 50) - terrain.colliderOffset, below.point.y, 1);
        // This is the height change across one unit centred on the hit point. For a surface y =
        // f(x), the normal points along (-f', 1), so with a slope of 0.2 the expected normal is
        // (-0.2, 1) normalized.
        float slope = TerrainManager.GetTerrainHeight(drawnTo + 50.5f) - TerrainManager.GetTerrainHeight(drawnTo + 49.5f);
        Assert.Equal(0, (below.normal - new Vector2(-slope, 1).normalized).magnitude, 1);
    }

    [Fact]
    public void HoldingRightDrivesTheWheelsAndTheTankAndLettingGoBrakes()
    {
        StartMatch();
        float x = Player.transform.position.x;

        Do("press", "btnRight");
        Wait(0.5f);
        // After half a second the motor speed should be about half of Acceleration, which means it
        // ramps by roughly Acceleration per second. The value is negative while driving right.
        Assert.InRange(Player.wheelJoints[0].motor.motorSpeed, -Player.Acceleration * 0.55f, -Player.Acceleration * 0.45f);
        Wait(1.5f);
        Assert.True(Player.wheelJoints[0].motor.motorSpeed < -300);
        Assert.True(Player.transform.position.x > x + 3);

        Do("release", "btnRight");
        Wait(1);
        // One second after the button is released, the motor has braked to between -15 and 0.
        Assert.InRange(Player.wheelJoints[0].motor.motorSpeed, -15, 0);

        x = Player.transform.position.x;
        // This drives left through the keyboard path instead of the on-screen button.
        Program.Run(new[] { "key", "LeftArrow" });
        Wait(1.5f);
        Assert.True(Player.transform.position.x < x - 1.5f);
    }

    [Fact]
    public void TheRockBehindStopsATankDrivingLeft()
    {
        StartMatch();
        Program.Run(new[] { "key", "LeftArrow" });
        Wait(15);

        float x = Player.transform.position.x;
        // After 15 seconds of driving left, the tank rests 1.9 to 2.5 units right of the rock and
        // still sits on the terrain height.
        Assert.InRange(x - Game.rock.position.x, 1.9f, 2.5f);
        Assert.InRange(Player.transform.position.y - TerrainManager.GetTerrainHeight(x), -1, 1.5f);
    }

    [Fact]
    public void AParkedTankHitByAShellStaysWhereItIs()
    {
        StartMatch();
        Wait(1);
        SpawnEnemy(Game.prefabEnemys[0], 14);
        // This polls for up to 100 × 0.1 = 10 seconds, until the first hit lowers hp. The position
        // is then recorded after that hit.
        for (int i = 0; i < 100 && Player.hp == Player.hpMax; i++)
            Wait(0.1f);
        float x = Player.transform.position.x;
        Wait(5);

        Assert.True(Player.hp < Player.hpMax);
        Assert.InRange(Player.transform.position.x, x - 0.1f, x + 0.1f);
    }

    /// <summary>
    /// Each case pairs a tank index with the distance ahead at which the target enemy spawns.
    /// </summary>
    [Theory]
    [InlineData(0, 26)]
    [InlineData(1, 26)]
    [InlineData(2, 10)]
    [InlineData(3, 29.5f)]
    [InlineData(4, 5)]
    public void EachWeaponHurtsAnEnemyInItsPath(int tank, float distance)
    {
        StartMatch(tank);
        Wait(3);
        var enemy = SpawnEnemy(Game.prefabEnemys[4], distance);
        // eyeRange is set to zero before the shot is fired.
        enemy.eyeRange = 0;
        Wait(0.5f);
        float hp = enemy.hp;

        // The shoot button is pressed for only a tenth of a second. The enemy then has three
        // seconds to show lost hp.
        Do("press", "btnShoot");
        Wait(0.1f);
        Do("release", "btnShoot");
        Wait(3);

        Assert.True(enemy.hp < hp, "hp " + enemy.hp);
    }

    [Fact]
    public void AWaveSpawnsOnTheGroundAheadAndItsTanksWakeAndAttack()
    {
        StartMatch();
        Wait(0.5f);
        var enemies = AliveEnemies();
        // The first wave has 10 enemies, all alive, and 8 active coins.
        Assert.Equal(10, Game.NumEnemyAtLevel);
        Assert.Equal(10, enemies.Length);
        Assert.Equal(8, Spawned("Coin").Count(c => c.gameObject.activeSelf));
        foreach (var e in enemies)
        {
            // Every enemy spawns more than 30 units ahead of the player and 0 to 1.5 units above
            // the ground beneath it.
            Assert.True(e.transform.position.x > Player.transform.position.x + 30);
            Assert.InRange(e.transform.position.y - TerrainManager.GetTerrainHeight(e.transform.position.x), 0, 1.5f);
        }

        var first = enemies.OrderBy(e => e.transform.position.x).First();
        float x = first.transform.position.x;
        // The player is moved to 14 units left of the nearest enemy. Within 10 seconds that enemy
        // must move more than 0.5 units toward the player and land a hit.
        Player.transform.position = new Vector3(x - 14, 3, 0);
        Wait(10);
        Assert.True(first.transform.position.x < x - 0.5f);
        Assert.True(Player.hp < Player.hpMax);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void EnemiesFireEachWeaponKindAtThePlayer(int enemyIndex)
    {
        StartMatch();
        Wait(1);
        // Indices 0 to 3 select the four enemy prefabs. Each spawns 14 units ahead, and its
        // bulletType names the failing kind in the message.
        var enemy = SpawnEnemy(Game.prefabEnemys[enemyIndex], 14);
        Wait(10);

        Assert.True(Player.hp < Player.hpMax, enemy.bulletType + " did not hurt");
    }

    [Fact]
    public void TheBossFiresAtAParkedPlayerFromItsRange()
    {
        StartMatch();
        Wait(1);
        // The boss spawns 20 units ahead and gets 10 seconds to hurt a player who does not move.
        SpawnEnemy(Game.prefabBoss[0], 20);
        Wait(10);

        Assert.True(Player.hp < Player.hpMax);
    }

    [Fact]
    public void AKillRaisesScoreAndProgressAndDropsACoin()
    {
        StartMatch();
        Wait(0.5f);
        var enemy = AliveEnemies()[0];
        enemy.chain = null;
        // The 1000 damage is meant to kill the enemy outright.
        enemy.ReceiveDamage(1000);
        Wait(0.1f);

        Assert.Equal(1, Game.TotalEnemyKilled);
        Assert.Equal("1", TextOf("txtScore"));
        // One kill out of the level's 10 enemies fills the stage bar to 1 / 10 = 0.1, checked to
        // three decimal places.
        Assert.Equal(0.1f, Get<Image>("imgStageProgress").fillAmount, 3);
        // The dropped coin has to be active and within half a unit of the dead enemy's x.
        Assert.Contains(Spawned("Coin"), c => c.gameObject.activeSelf && Mathf.Abs(c.position.x - enemy.transform.position.x) < 0.5f);
    }

    [Fact]
    public void ACoinPickupAddsTheMapsMultiplierAndIsSaved()
    {
        StartMatch(0, 2);
        Wait(1);
        // The coin spawns on the player, so it is picked up at once. On map 2 one coin counts as
        // 3, and the total is written to the saved coin key.
        PathologicalGames.PoolManager.Pools["Objects"].Spawn("Coin", Player.transform.position, Quaternion.identity);
        Wait(0.1f);

        Assert.Equal(3, Game.CoinsCollected);
        Assert.Equal("3", TextOf("txtCoin"));
        Assert.Equal(3, PlayerPrefsX.GetLong(Profile.KEY_COINS));
    }

    [Fact]
    public void KeyBBringsTheBossWhoseKillDropsHealClearsTheStageAndRaisesTheLevel()
    {
        StartMatch();
        Wait(1);
        var firstWave = AliveEnemies();
        Program.Run(new[] { "key", "B" });
        Wait(0.1f);
        Program.Run(new[] { "key" });
        Wait(2.5f);

        // Exactly one alive enemy is the boss.
        var boss = AliveEnemies().Single(e => e.IsBoss());
        // Time stays frozen for the boss intro. The checks 1.5 and then 3.5 seconds later find the
        // intro text shown and then time running again.
        Assert.Equal(0, Time.timeScale);
        Wait(1.5f);
        Assert.True(IsActive("txtBossIntro"));
        Wait(2);
        Assert.Equal(1, Time.timeScale);

        // Killing the boss drops a heal, raises currentLevel to 1 and, after the stage-clear text,
        // brings a wave of 12.
        boss.ReceiveDamage(10000);
        Wait(0.1f);
        Assert.Contains(Spawned("ItemHeal"), i => i.gameObject.activeSelf);
        Assert.Equal(1, Game.currentLevel);
        Wait(1.5f);
        Assert.True(IsActive("txtStageClear"));
        Wait(3);
        Assert.Equal(12, Game.NumEnemyAtLevel);
        var data = Singleton<DataManager>.Instance;
        // Only enemies that were not in the first wave are checked. Their hpMax must match the
        // level-1 data and be above the level-0 data.
        Assert.All(AliveEnemies().Except(firstWave), e => Assert.True(e.hpMax == data.GetEnemyTankData(e.type, 1).health && e.hpMax > data.GetEnemyTankData(e.type, 0).health));
    }

    [Fact]
    public void ClearingTheWaveBringsTheBoss()
    {
        StartMatch();
        Wait(0.5f);
        // Every enemy of the first wave is killed directly. Within three seconds exactly one boss
        // must be alive.
        foreach (var e in AliveEnemies())
            e.ReceiveDamage(1000);
        Wait(3);

        Assert.Single(AliveEnemies(), e => e.IsBoss());
    }

    [Fact]
    public void AHealPickupHealsFiftyUpToFull()
    {
        StartMatch();
        Wait(1);
        Player.hp = 20;
        PathologicalGames.PoolManager.Pools["Objects"].Spawn("ItemHeal", Player.transform.position, Quaternion.identity);
        Wait(0.1f);
        // 20 + 50 = 70.
        Assert.Equal(70, Player.hp);

        // The second heal spawns 3 units up, and the player is moved onto it. 70 + 50 = 120 is
        // capped at 100.
        PathologicalGames.PoolManager.Pools["Objects"].Spawn("ItemHeal", Player.transform.position + Vector3.up * 3, Quaternion.identity);
        Player.transform.position += Vector3.up * 3;
        Wait(0.1f);
        Assert.Equal(100, Player.hp);
    }

    /// <summary>The death slows time for two seconds, so the three second delay takes longer.</summary>
    static void Die()
    {
        Player.hp = 0;
        // Five seconds is enough for the revive screen to open after the slowed-down death.
        Wait(5);
    }

    [Theory]
    [InlineData("ReviveByCoin")]
    [InlineData("ReviveByAds")]
    [InlineData("BtnCloseRevive")]
    public void DeathOpensTheReviveScreen(string button)
    {
        StartMatch();
        Profile.AddCoins(150);
        Wait(1);
        var dead = Player;
        Die();
        Assert.Equal("Revive", CurrentScreen);
        Assert.Equal(0, Time.timeScale);
        // Nine more seconds run the revive countdown down to "0". The buttons still respond after
        // that.
        Wait(9);
        Assert.Equal("0", TextOf("txtDigit"));

        Click(button);
        Wait(1.5f);
        if (button == "BtnCloseRevive")
        {
            Assert.Equal("GameOver", CurrentScreen);
            return;
        }
        Assert.NotSame(dead, Player);
        Assert.True(Player.IsAlive());
        Assert.Equal(1, Time.timeScale);
        // With 150 coins, a coin revive costs 100 and leaves 50. A video revive leaves the 150
        // untouched.
        Assert.Equal(button == "ReviveByCoin" ? 50 : 150, Profile.Coins);
    }

    [Fact]
    public void AFailedReviveVideoClosesTheScreenAndEndsTheGameOnce()
    {
        StartMatch();
        Wait(1);
        Die();
        var log = Log(() =>
        {
            // This simulates the ad reporting an unfinished video. The log must then show exactly
            // one GameOver event line, not one from closing the screen and another from ending the
            // game.
            UnityAdsManager.onWatchVideoCompleted(false);
            Wait(2);
            Assert.False(IsActive("Revive"));
            Wait(10);
        });

        Assert.Equal("GameOver", CurrentScreen);
        Assert.Single(log.Split('\n'), line => line.Contains("event GameOver"));
    }

    [Fact]
    public void ReviveWithoutEnoughCoinsShowsAPopup()
    {
        StartMatch();
        Wait(1);
        Die();
        // No coins were added, so a coin revive opens the popup, and the player stays dead.
        Click("ReviveByCoin");

        Assert.Equal("Popup", CurrentScreen);
        Assert.False(Player.IsAlive());
    }

    [Fact]
    public void ASecondDeathGoesStraightToGameOver()
    {
        StartMatch();
        // 100 coins pay for exactly one revive. The second death skips the revive screen.
        Profile.AddCoins(100);
        Wait(1);
        Die();
        Click("ReviveByCoin");
        Wait(1);
        Die();

        Assert.Equal("GameOver", CurrentScreen);
        Assert.Equal(GameManager.GameState.GameOver, Game.gamestate);
    }

    [Theory]
    [InlineData("BtnReplay", "Game")]
    [InlineData("BtnHome", "Menu")]
    public void GameOverButtonsLoadTheirScene(string button, string scene)
    {
        StartMatch();
        Game.ChangeGameState(GameManager.GameState.GameOver);
        Wait(0.5f);
        var oldPlayer = Player;
        Click(button);
        Wait(3);

        Assert.Equal(scene, SceneManager.ActiveSceneName);
        // Unity's Object converts to false once it is destroyed, so this checks that the old
        // player went with the old scene.
        Assert.False(oldPlayer);
    }

    [Fact]
    public void TheLoadingScreenFillsItsBarWhileTheSceneLoadsAndFades()
    {
        StartMatch();
        Game.ChangeGameState(GameManager.GameState.GameOver);
        Click("BtnReplay");
        var bar = Get<Image>("fillBar");
        // After 2.05 seconds the Game scene is loaded again and the bar is between 0.3 and full.
        // One second later the bar object has been destroyed.
        Wait(2.05f);
        Assert.Equal("Game", SceneManager.ActiveSceneName);
        Assert.InRange(bar.fillAmount, 0.3f, 1);
        Wait(1);
        Assert.False(bar);

        Game.ChangeGameState(GameManager.GameState.GameOver);
        Click("BtnHome");
        var loader = Get<SceneLoader>("SceneLoader");
        bool faded = false;
        // The fade reaches full alpha by 0.3 seconds, checked to two decimal places. By 0.7
        // seconds it has run the callback and deactivated the loader.
        loader.PopupFade(() => faded = true);
        Wait(0.3f);
        Assert.Equal(1, Get<RawImage>("fadeImage").color.a, 2);
        Wait(0.4f);
        Assert.True(faded);
        Assert.False(IsActive("SceneLoader"));
    }

    [Fact]
    public void TheRewardVideoGivesAHundredCoins()
    {
        StartMatch();
        Game.ChangeGameState(GameManager.GameState.GameOver);
        Click("BtnFreeCoins");
        Wait(1);
        Assert.Equal("100", TextOf("txtCoinReward"));

        Click("BtnYesReward");
        // The 100 coins are granted in the same click, with no wait, along with the message.
        Assert.Equal(100, Profile.Coins);
        Assert.Equal("You got 100 coins!", TextOf("txtMessage"));
    }

    [Fact]
    public void RateUsOpensTheStoreOrCloses()
    {
        StartMatch();
        Game.ChangeGameState(GameManager.GameState.GameOver);
        Click("BtnRateUs");
        Wait(1);

        // Only the log is captured, so opening the store is checked through its OpenURL line with
        // the configured market URL.
        var log = Log(() => Click("BtnYesRateUs"));
        Assert.Contains("OpenURL: " + AppConfigs.GetMarketUrl(), log);
        Assert.True(Profile.RateUs);

        Click("BtnNoRateUs");
        Assert.Equal("GameOver", CurrentScreen);
    }

    [Fact]
    public void PauseFreezesTheGameTheBackKeyKeepsItAndResumeGoesOn()
    {
        StartMatch();
        Click("BtnPause");
        Wait(0.5f);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Pause", CurrentScreen);
        Assert.False(IsActive("gamehud"));

        // The cancel action, which the test name calls the back key, leaves the pause screen open.
        // Only BtnResume restores time and the HUD.
        Do("cancel");
        Wait(0.5f);
        Assert.Equal("Pause", CurrentScreen);
        Click("BtnResume");
        Wait(0.5f);
        Assert.Equal(1, Time.timeScale);
        Assert.True(IsActive("gamehud"));
        Assert.False(IsActive("Pause"));
    }

    [Fact]
    public void TutorialHintsHideAsEachButtonIsHeldThenStayFinished()
    {
        StartMatch();
        Assert.True(IsActive("btnMoveRight") && IsActive("btnMoveLeft") && IsActive("hintShoot"));

        Do("press", "btnRight");
        Wait(0.1f);
        Assert.False(IsActive("btnMoveRight"));
        Assert.True(IsActive("btnMoveLeft"));
        // Holding left and shoot together finishes the tutorial. The reloaded scene then reads
        // TutorialFinish and shows no hints.
        foreach (var button in new[] { "btnLeft", "btnShoot" })
            Do("press", button);
        Wait(0.1f);
        Assert.True(Profile.TutorialFinish);

        Load("Game");
        Assert.False(IsActive("btnMoveRight") || IsActive("btnMoveLeft") || IsActive("hintShoot"));
    }

    [Fact]
    public void TheHealthBarFollowsHp()
    {
        StartMatch();
        Wait(1);
        Player.ReceiveDamage(50);
        Wait(1);

        // 50 damage leaves half of full health, so the fill sprite's x scale is about 0.5.
        Assert.Equal(0.5f, Player.healthBar.spriteFill.transform.localScale.x, 2);
    }

    [Fact]
    public void SoundOffPlaysNothing()
    {
        StartMatch(2);
        Do("press", "btnShoot");
        Wait(3);
        var sources = Singleton<SoundManager>.Instance.GetComponentsInChildren<AudioSource>();
        // Shooting with sound on has at least two sources playing.
        Assert.True(sources.Count(s => s.isPlaying) >= 2);

        // The settings are saved before the scene reloads, so the new scene starts silent. The log
        // also has to stay free of exceptions.
        Profile.SoundOn = false;
        Profile.MusicOn = false;
        Profile.Save();
        Load("Game");
        var log = Log(() =>
        {
            Do("press", "btnShoot");
            Wait(4);
        });
        sources = Singleton<SoundManager>.Instance.GetComponentsInChildren<AudioSource>();
        Assert.DoesNotContain(sources, s => s.isPlaying);
        Assert.DoesNotContain("Exception", log);
    }

    [Fact]
    public void TheCameraFollowsThePlayerAndShakes()
    {
        StartMatch();
        Wait(1);
        var camera = Camera.main.transform;
        var cameraManager = Singleton<CameraManager>.Instance;
        // The camera's x follows the player's x plus offsetX, both at rest and after a 10 unit
        // jump.
        Assert.Equal(Player.transform.position.x + cameraManager.offsetX, camera.position.x, 1);

        Player.transform.position += Vector3.right * 10;
        Wait(0.2f);
        Assert.Equal(Player.transform.position.x + cameraManager.offsetX, camera.position.x, 1);

        // After one frame of a rightward shake, the camera sits more than 0.05 units past its
        // follow point.
        cameraManager.Shake(Vector2.right, 20, 0);
        Engine.Step(Program.FRAME);
        Assert.True(camera.position.x > Player.transform.position.x + cameraManager.offsetX + 0.05f);
    }

    [Fact]
    public void BackgroundsScrollAgainstTheCameraAndWrap()
    {
        StartMatch();
        Wait(0.5f);
        var mountain = Get<Transform>("mountain0");
        var cloud = Get<Transform>("cloud0");
        float mountainX = mountain.position.x, cloudX = cloud.position.x;

        Player.transform.position += Vector3.right * 30;
        Wait(0.5f);

        // The mountain is expected 15 units back for a 30 unit move, modulo its 60 unit wrap. The
        // +1 and -1 keep values just below a multiple of 60 near zero: a difference of -0.2 gives
        // Repeat(0.8, 60) - 1 = -0.2, and 59.8 gives Repeat(60.8, 60) - 1 = -0.2.
        Assert.Equal(0, Mathf.Repeat(mountain.position.x - (mountainX - 15) + 1, 60) - 1, 0);
        Assert.True(cloud.position.x != cloudX);

        // With the leftmost cloud right of the camera, the rightmost, out of view, wraps to the left.
        var clouds = new[] { "cloud0", "cloud1", "cloud2" }.Select(Get<Transform>).ToArray();
        float cameraX = Get<Transform>("Background Camera").position.x;
        // The whole Clouds parent moves so that its leftmost cloud lands 3 units right of the
        // background camera.
        Get<Transform>("Clouds").position += Vector3.right * (cameraX + 3 - clouds.Min(c => c.position.x));
        Wait(0.1f);
        Assert.True(clouds.Min(c => c.position.x) < cameraX - 10);
    }

    [Fact]
    public void AnalyticsLogsTheMatchEvents()
    {
        Load("Menu");
        Wait(0.1f);
        var log = Log(() =>
        {
            Click("btnGarage");
            Click("btnPlay");
            Wait(0.2f);
            Game.ChangeGameState(GameManager.GameState.GameOver);
        });

        // Going from the menu to one match and then game over logs the device user id, the 1P
        // mode, tank 0, a play count of 1 and a final score of 0.
        Assert.Contains("Analytics: user id " + SystemInfo.deviceUniqueIdentifier, log);
        Assert.Contains("Analytics: event Play mode=1P", log);
        Assert.Contains("Analytics: event OnPlayGame tank=0", log);
        Assert.Contains("Analytics: event GamePlayCount count=1", log);
        Assert.Contains("Analytics: event GameOver score=0", log);
    }
}
