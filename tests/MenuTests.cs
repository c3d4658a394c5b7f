/*
 * Drives the Menu scene's garage through named buttons and checks the on-screen texts and the
 * profile after each click. The constructor runs before every test, so each starts in the garage
 * with SceneTest's empty profile: no coins and only tank 0 unlocked. BtnCheatCoin adds 1000 coins,
 * the budget most buying tests spend.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The Menu scene's jobs: the garage, its shop and upgrades, and the way into a match.
/// </summary>
public class MenuTests : SceneTest
{
    public MenuTests()
    {
        Load("Menu");
        Click("btnGarage");
    }

    [Fact]
    public void BrowsingTanksUpdatesTheBoardAndTheCurrentVehicle()
    {
        // Tank 1 costs 500 and tank 2 1000; an unlocked tank becomes current, while a locked one
        // only shows its price and buy button, hiding Play and keeping tank 1 current.
        Profile.UnlockVehicle(1);
        Click("btnNextTank");
        Assert.Equal("500", TextOf("txtPriceCoin"));
        Assert.Equal(1, Profile.CurrentVehicle);
        Assert.False(IsActive("btnBuyByCoin"));

        Click("btnNextTank");
        Assert.Equal("1000", TextOf("txtPriceCoin"));
        Assert.True(IsActive("btnBuyByCoin"));
        Assert.False(IsActive("btnPlay"));
        Assert.Equal(1, Profile.CurrentVehicle);

        Click("btnPrevTank");
        Click("btnPrevTank");
        // Back at tank 0 the price reads 0 and there is no previous button.
        Assert.Equal("0", TextOf("txtPriceCoin"));
        Assert.False(IsActive("btnPrevTank"));
        Assert.Equal(0, Profile.CurrentVehicle);
    }

    [Fact]
    public void DraggingTheCarouselSelectsTheTankItStopsOn()
    {
        Wait(0.5f);
        // The -300 drag lands on tank 2, updating the price at once; the carousel then settles
        // near the middle within a second.
        Do("drag", "vehicleScrollRect", "-300");
        Assert.Equal("1000", TextOf("txtPriceCoin"));
        Wait(1);
        Assert.InRange(Get<CustomScrollRect>("vehicleScrollRect").horizontalNormalizedPosition, 0.45f, 0.55f);
    }

    [Fact]
    public void BuyingATankWithEnoughCoinsUnlocksItAndSpendsThem()
    {
        Click("BtnCheatCoin");
        Click("btnNextTank");
        Click("btnBuyByCoin");

        Assert.True(Profile.IsUnlockVehicle(1));
        // 1000 cheat coins less the 500 price.
        Assert.Equal(500, Profile.Coins);
        Assert.Equal(1, Profile.CurrentVehicle);
        Assert.True(IsActive("btnPlay"));
        Assert.True(IsActive("btnUpgradeGun"));
    }

    [Fact]
    public void SpendsInTheGarageAreKeptInTheMatch()
    {
        Click("BtnCheatCoin");
        Click("btnNextTank");
        Click("btnBuyByCoin");
        Click("btnPlay");
        Wait(0.1f);

        Assert.Equal("Game", SceneManager.ActiveSceneName);
        // The 500 left after buying is still there once the Game scene is active.
        Assert.Equal(500, Profile.Coins);
    }

    [Fact]
    public void BuyingWithoutEnoughCoinsShowsThePopupThatLeadsToTheShop()
    {
        Click("btnNextTank");
        Click("btnBuyByCoin");

        Assert.False(Profile.IsUnlockVehicle(1));
        Assert.Equal(0, Profile.Coins);
        Assert.Equal("Popup", CurrentScreen);
        Assert.Equal("Not enough coins!", TextOf("txtTitle"));
        Assert.Equal("More Coins", TextOf("txtButton"));

        Click("btnPopup");
        Assert.Equal("IAP", CurrentScreen);
    }

    [Theory]
    [InlineData("btnUpgradeGun", "txtLevelGun", "txtCostUpgradeGun")]
    [InlineData("btnUpgradeArmor", "txtLevelArmor", "txtCostUpgradeArmor")]
    [InlineData("btnUpgradeEngine", "txtLevelEngine", "txtCostUpgradeEngine")]
    public void EachUpgradeRaisesItsLevelAndCost(string button, string level, string cost)
    {
        Click("BtnCheatCoin");
        Click(button);

        var data = Profile.GetUpgradeData(0);
        // Exactly one level went from 0 to 1 for 100 coins; the board shows one above the stored
        // level, 2/15, and the next cost, 150.
        Assert.Equal(1, data.gunLevel + data.armorLevel + data.engineLevel);
        Assert.Equal(900, Profile.Coins);
        Assert.Equal("2/15", TextOf(level));
        Assert.Equal("150", TextOf(cost));
    }

    [Fact]
    public void MaxAllSetsEveryLevelTo15AndHidesTheButtons()
    {
        for (int i = 0; i < 7; i++)
            Click("BtnCheatCoin");
        // Seven cheats give 7000; maxing all three stats costs 6300, leaving 700, after which
        // costs read -1 and all four buttons hide.
        Assert.Equal("6300", TextOf("txtCostMaxAll"));

        Click("btnMaxAll");

        var data = Profile.GetUpgradeData(0);
        Assert.Equal(new[] { 15, 15, 15 }, new[] { data.gunLevel, data.armorLevel, data.engineLevel });
        Assert.Equal(700, Profile.Coins);
        Assert.Equal("15/15", TextOf("txtLevelEngine"));
        Assert.Equal("-1", TextOf("txtCostUpgradeGun"));
        Assert.False(IsActive("btnUpgradeGun") || IsActive("btnUpgradeArmor") || IsActive("btnUpgradeEngine") || IsActive("btnMaxAll"));
    }

    [Fact]
    public void CheatCoinsAddAThousandAndSaveThem()
    {
        Click("BtnCheatCoin");

        Assert.Equal("1000", TextOf("txtCoin"));
        // The cheat writes the coins to PlayerPrefs at once.
        Assert.Equal(1000, PlayerPrefsX.GetLong(Profile.KEY_COINS));
    }

    [Fact]
    public void PlayLoadsTheGameSceneWithTheChosenTank()
    {
        Profile.UnlockVehicle(1);
        Click("btnNextTank");
        Click("btnPlay");
        Wait(0.1f);

        Assert.Equal("Game", SceneManager.ActiveSceneName);
        // Tank index 1 plays as Tank2 and fires grenades.
        Assert.Equal(VehicleType.Tank2, Player.type);
        Assert.Equal(Bullet.Type.Grenade, Player.bulletType);
    }

    [Fact]
    public void CoinShopOpensAndTheBackKeysReturn()
    {
        Click("BtnIAP");
        Assert.Equal("IAP", CurrentScreen);

        // Cancel backs out of the shop to Upgrade; the back button then goes Home, and the Upgrade
        // object is gone within half a second.
        Do("cancel");
        Assert.Equal("Upgrade", CurrentScreen);

        Click("BtnBack");
        Assert.Equal("Home", CurrentScreen);
        Wait(0.5f);
        Assert.False(IsActive("Upgrade"));
    }

    [Fact]
    public void FeedbackOpensAnEmailToTheStudio()
    {
        Click("BtnBack");
        // The click's console output holds the OpenURL call with a URL-encoded mailto subject and
        // body.
        var log = Log(() => Click("SendEmail"));

        Assert.Contains("OpenURL: mailto:feedback@studio.example?subject=%5BFunnySoccer%5D%20Feedback&body=Request%20some%20features%3A%20%0A", log);
    }

    [Theory]
    [InlineData(0, "1/15", true)]
    [InlineData(14, "15/15", true)]
    [InlineData(15, "15/15", false)]
    public void UpgradeBoardShowsTheLevelAndHidesAMaxedButton(int gunLevel, string shown, bool buttonShown)
    {
        // Stored level 14 already reads 15/15 but keeps its button; only 15 hides it. Next then
        // previous makes the board reread the saved data.
        Profile.SaveUpgradeVehicle(0, new UpgradeData { gunLevel = gunLevel });
        Click("btnNextTank");
        Click("btnPrevTank");

        Assert.Equal(shown, TextOf("txtLevelGun"));
        Assert.Equal(buttonShown, IsActive("btnUpgradeGun"));
    }
}
