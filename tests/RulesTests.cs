/*
 * Checks the numeric rules under the menu and match: stat interpolation, price tables, profile
 * defaults and saving, enemy counts and choice, reward pacing, terrain, weapon cooldown and range
 * helpers. Two tests run the example program as separate processes sharing this test's prefs file,
 * so only what reached disk carries between runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: stats, prices, the profile, the match's caps, the terrain and the
/// weapon cooldown.
/// </summary>
public class RulesTests : SceneTest
{
    [Fact]
    public void GetStepScalesEachStatByItsOwnLevel()
    {
        var info = new TankInfo
        {
            min = new TankInfo.TankData { damage = 10, cooldown = 4, health = 100, acceleration = 1, maxSpeed = 100, brake = 10 },
            max = new TankInfo.TankData { damage = 30, cooldown = 2, health = 200, acceleration = 3, maxSpeed = 300, brake = 30 }
        };

        // With top level 4, the first level, 2, puts damage and cooldown halfway, 20 and 3; the
        // second, 4, gives full health; the third, 0, keeps the movement stats at minimum. All
        // zeros divide 0 by 0, giving NaN.
        var step = info.GetStep(2, 4, 0, 4);

        Assert.Equal(20, step.damage);
        Assert.Equal(3, step.cooldown);
        Assert.Equal(200, step.health);
        Assert.Equal(new[] { 1f, 100, 10 }, new[] { step.acceleration, step.maxSpeed, step.brake });
        Assert.True(float.IsNaN(info.GetStep(0, 0, 0, 0).damage));
    }

    [Fact]
    public void PricesOutsideTheirTablesAreMinusOne()
    {
        Load("Menu");
        var data = Singleton<DataManager>.Instance;

        // Upgrade costs cover levels 0 to 14 and map prices stop before index 3; outside either
        // table the price is -1.
        Assert.Equal(new[] { -1, 100, 2000, -1 }, new[] { data.GetUpgradeCost(-1), data.GetUpgradeCost(0), data.GetUpgradeCost(14), data.GetUpgradeCost(15) });
        Assert.Equal(new[] { -1, 2000, -1 }, new[] { data.GetPriceMap(-1), data.GetPriceMap(1), data.GetPriceMap(3) });
        Assert.Equal(6300, data.GetCostUpgradeAll());
        Assert.Equal(data.listEnemiesInfo[2].max.health, data.GetEnemyTankData(VehicleType.Enemy3, 5).health);
        Assert.Equal(data.listBossInfo[1].min.health, data.GetBossData(VehicleType.MineEnemy2, 0).health);
    }

    [Fact]
    public void TheFirstLoadUnlocksTankAndMapZeroAndTurnsSoundOn()
    {
        Load("Menu");

        Assert.True(Profile.IsUnlockVehicle(0) && Profile.IsUnlockMap(0));
        Assert.False(Profile.IsUnlockVehicle(1) || Profile.IsUnlockMap(1));
        Assert.True(Profile.SoundOn && Profile.MusicOn);
        Assert.False(Profile.DoubleCoinUnlock);
        Assert.Equal(0, Profile.Coins);
    }

    [Fact]
    public void SaveWritesWhatTheSettersKeepInMemory()
    {
        Load("Menu");
        Profile.Coins = 77;
        Profile.SoundOn = false;
        // Setters change memory only; Save writes, and Load reads back 77, the best score and
        // sound off, with music untouched.
        Assert.Equal(0, PlayerPrefsX.GetLong(Profile.KEY_COINS));
        Profile.SaveBestScore(12);

        Profile.Save();
        Profile.Load();

        Assert.Equal(77, Profile.Coins);
        Assert.Equal(12, Profile.GetBestScore());
        Assert.False(Profile.SoundOn);
        Assert.True(Profile.MusicOn);
    }

    /// <summary>Runs the example program on these commands, with this test's profile file.</summary>
    static string RunExample(string commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.Environment[PlayerPrefs.PATH_VARIABLE] = Environment.GetEnvironmentVariable(PlayerPrefs.PATH_VARIABLE);
        using (var process = Process.Start(start))
        {
            process.StandardInput.Write(commands);
            // Closing stdin ends the commands; the output is read to the end before WaitForExit so
            // the child cannot block on a full pipe.
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }

    [Fact]
    public void TheProfileSurvivesANewRun()
    {
        RunExample("click btnGarage\nclick BtnCheatCoin\nclick btnNextTank\nclick btnBuyByCoin\n");
        var second = RunExample("click btnGarage\nshow\n");

        // The second run only reads: it sees tank 1 bought and paid for, with its gun at 1/15.
        Assert.Contains("tank=1", second);
        Assert.DoesNotContain("coins=0 ", second);
        Assert.Contains("txtLevelGun: 1/15", second);
    }

    [Fact]
    public void UpgradesNotYetSavedReachDiskAtQuit()
    {
        RunExample("click btnGarage\nclick BtnCheatCoin\nclick btnUpgradeGun\nclick btnUpgradeGun\nquit\n");

        // Two upgrades take the gun from 1/15 to 3/15, and the next run still sees them after
        // quit.
        Assert.Contains("txtLevelGun: 3/15", RunExample("click btnGarage\nshow\n"));
    }

    [Fact]
    public void EnemyCountAndStatLevelAreCappedAndTheChoiceGrowsWithTheLevel()
    {
        StartMatch();
        var counts = new[] { 0, 1, 5, 9 }.Select(level => { Game.currentLevel = level; return Game.CalculateNumEnemyLevel(); });
        // Counts go 10, 12, then 20 from level 5 on; the stat level stops at 5.
        Assert.Equal(new[] { 10, 12, 20, 20 }, counts.ToArray());
        Game.currentLevel = 9;
        Assert.Equal(5, Game.CalculateEnemyLevel());

        Game.currentLevel = 0;
        // With Random seeded to 7 in the SceneTest constructor, 200 draws meet every allowed
        // prefab: the first three at level 0, the first five at level 1.
        var early = Enumerable.Range(0, 200).Select(i => Array.IndexOf(Game.prefabEnemys, Game.RandomEnemy())).Distinct().ToArray();
        Game.currentLevel = 1;
        var later = Enumerable.Range(0, 200).Select(i => Array.IndexOf(Game.prefabEnemys, Game.RandomEnemy())).Distinct().ToArray();
        Assert.Equal(new[] { 0, 1, 2 }, early.OrderBy(i => i));
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, later.OrderBy(i => i));
    }

    [Fact]
    public void TheRewardComesAfterFourToSixGamesAndTheStateChangesOnce()
    {
        StartMatch();
        int calls = 1;
        while (!Game.CheckToShowReward())
            calls++;
        // calls includes the check that returns true, so the reward comes on the fifth to seventh
        // check, and gameplayCount then restarts at 0.
        Assert.InRange(calls, 5, 7);
        Assert.Equal(0, Game.gameplayCount);

        Game.ChangeGameState(GameManager.GameState.Pause);
        Assert.Equal(0, Time.timeScale);
        Time.timeScale = 1;
        // Asking for the state already current does nothing, so the reset time scale stays 1.
        Game.ChangeGameState(GameManager.GameState.Pause);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void KeypointsChainEndToEndAndResetToIndexShiftsThemDown()
    {
        StartMatch();
        var keys = new KeypointGenerator(Vector2.zero);
        var sequence = new System.Collections.Generic.List<Keypoint> { new Keypoint(10, 2, Shape.Linear), new Keypoint(5, -1, Shape.EaseIn) };
        keys.Add(ref sequence);
        keys.Add(ref sequence);

        // Offsets chain from (0,0): (10,2), (15,1), then (25,3), (30,2); EndIndex is the last
        // index, and each startPoint is the previous position.
        Assert.Equal(3, keys.EndIndex);
        Assert.Equal(new Vector2(10, 2), keys[0].position);
        Assert.Equal(new Vector2(15, 1), keys[1].position);
        Assert.Equal(new Vector2(15, 1), keys[2].startPoint);
        Assert.Equal(new Vector2(30, 2), keys.LastUsedPosition);

        keys.ResetToIndex(2);
        Assert.Equal(1, keys.EndIndex);
        // Dropping the first two keys renumbers (25,3) to index 0, while LastUsedPosition still
        // marks where the next Add starts.
        Assert.Equal(new Vector2(25, 3), keys[0].position);
        Assert.Equal(0, keys[0].index);
        Assert.Equal(new Vector2(30, 2), keys.LastUsedPosition);
    }

    [Fact]
    public void TheTerrainBelowAPointGivesHeightAndSlopeAndNothingOffTheGround()
    {
        StartMatch();
        var keys = Singleton<TerrainManager>.Instance.keypoints;
        var key = keys.list.First(k => k.height != 0);
        float x = key.center;
        // The probe starts 10 above the centre of a keypoint with nonzero height; height is the
        // drop from there to the ground.
        var below = TerrainManager.GetTerrainBelow(new Vector3(x, 10, 0));

        Assert.True(below.found);
        Assert.Equal(TerrainManager.GetTerrainHeight(x), below.position.y, 4);
        Assert.Equal(10 - below.position.y, below.height, 4);
        // The expected slope spans 0.15 behind to 0.05 ahead of x, 0.2 in all, turned into degrees
        // and compared to whole degrees.
        float slope = (TerrainManager.GetTerrainHeight(x + 0.05f) - TerrainManager.GetTerrainHeight(x - 0.15f)) / 0.2f;
        Assert.Equal(Mathf.Atan2(slope, 1) * Mathf.Rad2Deg, below.angle, 0);
        Assert.Equal(1, below.normal.magnitude, 3);
        Assert.True(below.normal.y > 0);

        Assert.False(TerrainManager.GetTerrainBelow(1e6f).found);
        Assert.Equal(0, TerrainManager.GetTerrainHeight(1e6f));
    }

    [Fact]
    public void TheWeaponIsReadyAfterItsCooldownAndAgainAfterFiring()
    {
        StartMatch();
        Wait(1);
        // One second in, the cooldown is 60 to 70 per cent through and the power bar shows the
        // same fraction; by 1.6 s it is ready.
        Assert.False(Player.ReadyAttack());
        Assert.InRange(Player.PercentCooldown(), 0.6f, 0.7f);
        Assert.Equal(Player.PercentCooldown(), Get<UnityEngine.UI.Image>("imgPowerBar").fillAmount, 1);
        Wait(0.6f);
        Assert.True(Player.ReadyAttack());

        Player.ActiveShoot();
        // Firing restarts it: at 1.4 s neither ready nor shooting, ready by 1.6 s.
        Assert.False(Player.ReadyAttack());
        Wait(1.4f);
        Assert.False(Player.ReadyAttack() || Player.InShooting());
        Wait(0.2f);
        Assert.True(Player.ReadyAttack());

        var instantShot = new Skill();
        instantShot.Initialize(Player, 0.1f);
        instantShot.OnUpdate(0.2f);
        instantShot.Active();
        instantShot.OnUpdate(0.2f);
        instantShot.OnUpdate(0.2f);
        // With a 0.1 s cooldown the skill is ready two 0.2 s updates after Active.
        Assert.True(instantShot.Ready);
    }

    [Fact]
    public void IAPPacksGiveTheirCoinsAndAnUnknownPackTheFirst()
    {
        Assert.Equal(20000, GameSettings.GetIAPCoinReceive("PACK03"));
        Assert.Equal(5000, GameSettings.GetIAPCoinReceive("PACK99"));
    }

    [Fact]
    public void RangesScaleLerpAndDrawWithinTheirBounds()
    {
        var ints = new IntRange(0, 4);
        Assert.Equal(0.25f, ints.Scale(1));
        Assert.Equal(1, ints.Scale(9));
        Assert.Equal(8, ints.LerpUnclamped(2));
        // IntRange(0,4): 1 scales to 0.25, 9 clamps to 1, 2 lerps unclamped to 8, and random stays
        // in 0..3, never 4.
        Assert.All(Enumerable.Range(0, 100).Select(i => ints.random), v => Assert.InRange(v, 0, 3));

        var floats = new FloatRange(10, 20);
        Assert.Equal(0.5f, floats.Scale(15));
        Assert.Equal(30, floats.LerpUnclamped(2));
        Assert.Equal(15, floats.Lerp(0.5f));
        Assert.Equal("10 - 20", floats.ToString());
    }
}
