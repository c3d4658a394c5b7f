/*
 * Drives the vehicle selection and upgrade screen. A horizontal scroll view is kept snapped to the
 * selected tank, and selecting a tank refreshes the price, stat bars and upgrade board, makes the
 * tank the current vehicle if it is unlocked and fires a demo shot after one second. Buying and
 * upgrading spend profile coins, save through Profile and then redraw the boards. Listeners are
 * added in OnEnable and removed in OnDisable. Update either eases the view toward tankIndex or,
 * during a drag, picks the tank nearest the scroll position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.Collections;
using System.Collections.Generic;

public class Upgrade : MonoBehaviour {
	[Header("Components")]
	public CustomScrollRect vehicleScrollRect;

	public Button btnNextTank;	

	public Button btnPrevTank;

	public Text txtCoin;
	public Button btnPlay;

    [Header("Vehicles")]
    public Vehicle[] vehicles;

    [Header("Tank Details")]

	public Text txtPriceCoin;
    public Text txtPriceMoney;
	public Image imgTankName;
    public Button btnBuyByCoin;
    public Button btnBuyByMoney;
    public Image imgGunRatio;
	public Image imgArmorRatio;
	public Image imgEngineRatio;

	[Header("Upgrade Board")]
    public Button btnUpgradeGun;
    public Button btnUpgradeArmor;
    public Button btnUpgradeEngine;
    public Button btnMaxAll;
    public Text txtLevelGun;
	public Text txtLevelArmor;
	public Text txtLevelEngine;
	public Text txtCostUpgradeGun;
	public Text txtCostUpgradeArmor;
	public Text txtCostUpgradeEngine;
    public Text txtCostMaxAll;
    /// <summary>
    /// Update spaces tanks 1/(tankNum - 1) apart in normalized scroll position, for example 0,
    /// 0.25, 0.5, 0.75 and 1 for five tanks; vehicles and tankNames are indexed by every tank index
    /// below it.
    /// </summary>
    public int tankNum = GameSettings.NUM_VEHICLE;

    [Header("Effects")]
    public ParticleSystem fxUpgrade;
    public ParticleSystem fxUnlockTank;

    [Header("Tank names")]
    public Sprite[] tankNames;
    /// <summary>
    /// Reset to -1 in OnEnable so that SetTank treats the saved vehicle as a change.
    /// </summary>
    public int tankIndex;
    public Vector2 velocity;
    public float horizontal;
    /// <summary>
    /// SmoothDamp velocity state, one per eased value; each must persist between frames for the
    /// easing to continue.
    /// </summary>
    private float m_ScrollRectVelocity;
    private float m_GunRatioVelocity;
   	private float m_ArmorRatioVelocity;
	private float m_EngineRatioVelocity;
	/// <summary>
	/// Pending demo shot, kept so that a new selection can cancel the previous delayed shot.
	/// </summary>
	private Coroutine coroutineShoot;
	private void OnEnable() 
	{
		tankIndex = -1;
        // tankIndex is -1 here, so the change check passes for any saved index from 0 to tankNum -
        // 1.
        SetTank(Singleton<Profile>.Instance.CurrentVehicle, false);
		AddListeners();
	}

	private void OnDisable()
	{
		RemoveListeners();
	}

	private void AddListeners()
	{
		// Each listener has a matching RemoveListener in RemoveListeners; without that,
		// re-enabling would add a second handler and one click would run twice.
		btnNextTank.onClick.AddListener(NextTank);		
        btnPrevTank.onClick.AddListener(PreviousTank);
        btnBuyByCoin.onClick.AddListener(BuyTank);
        btnUpgradeGun.onClick.AddListener(UpgradeGun);
        btnUpgradeArmor.onClick.AddListener(UpgradeArmor);
        btnUpgradeEngine.onClick.AddListener(UpgradeEngine);
        btnMaxAll.onClick.AddListener(UpgradeAll);
	}
	private void RemoveListeners()
	{
		btnNextTank.onClick.RemoveListener(NextTank);		
        btnPrevTank.onClick.RemoveListener(PreviousTank);
        btnBuyByCoin.onClick.RemoveListener(BuyTank);
        btnUpgradeGun.onClick.RemoveListener(UpgradeGun);
        btnUpgradeArmor.onClick.RemoveListener(UpgradeArmor);
        btnUpgradeEngine.onClick.RemoveListener(UpgradeEngine);
        btnMaxAll.onClick.RemoveListener(UpgradeAll);
	}

	

	private void Update()
	{
		// With five tanks range is 0.25, and tank 2 targets scroll position 0.5.
		float range = 1f / (tankNum - 1);
		float scrollValue = range * tankIndex;

		velocity = vehicleScrollRect.velocity;
		horizontal = vehicleScrollRect.horizontalNormalizedPosition;
		horizontal = Mathf.Clamp01(horizontal);

		
		// When released, the bars and the view ease toward the selected tank over about 0.1 s;
		// during a drag, the selection follows the scroll position instead.
		if(!vehicleScrollRect.IsDragging)
		{		
			TankInfo tinfo = Singleton<DataManager>.Instance.GetTankInfo(tankIndex);

			imgGunRatio.fillAmount = Mathf.SmoothDamp(imgGunRatio.fillAmount, tinfo.gunRatio, ref m_GunRatioVelocity, 0.1f);
			imgArmorRatio.fillAmount = Mathf.SmoothDamp(imgArmorRatio.fillAmount, tinfo.armorRatio, ref m_ArmorRatioVelocity, 0.1f);
			imgEngineRatio.fillAmount = Mathf.SmoothDamp(imgEngineRatio.fillAmount, tinfo.engineRatio, ref m_EngineRatioVelocity, 0.1f);
			// Assigning this every frame is what snaps the view onto a tank after a drag ends.
			vehicleScrollRect.horizontalNormalizedPosition = Mathf.SmoothDamp(vehicleScrollRect.horizontalNormalizedPosition, scrollValue, ref m_ScrollRectVelocity, 0.1f);
		}
		else
		{
			// Offsets the position by 0.4 of a slot against the sign of velocity.x before
			// rounding, and Mathf.Sign treats zero as positive. With range 0.25 and position 0.28,
			// a negative velocity.x gives 0.38, or 1.52 slots, which rounds to 2; a positive one
			// gives 0.18, which rounds to 1.
			int selectedIndex = Mathf.RoundToInt((Mathf.Clamp01(vehicleScrollRect.horizontalNormalizedPosition  + Mathf.Sign(vehicleScrollRect.velocity.x) * -range * 0.4f) / range));
			// SetTank ignores an unchanged index, so this refreshes only when the rounded slot
			// changes.
			SetTank(selectedIndex);
		}
	}

    public void SetTextCoin()
    {
        txtCoin.text = Singleton<Profile>.Instance.Coins.ToString();
    }
	private void SetTank(int index, bool noCheck = false)
	{
		// Out-of-range indexes and the tank already shown are ignored, which stops Next and
		// Previous at the ends and keeps the drag path from refreshing every frame; noCheck forces
		// a redraw of the same tank after it is bought.
		if(noCheck || (index >= 0 && index < tankNum && index != tankIndex))
		{
			tankIndex = index;

			// Order matters: the details board shows all upgrade buttons for unlocked tanks, and
			// the upgrade board then hides the maxed ones, so reversing the two would show maxed
			// buttons.
			RefreshTankDetailsBoard();
            RefreshUpgradeBoard();

            bool isUnlocked = Singleton<Profile>.Instance.IsUnlockVehicle(tankIndex);

            // Browsing a locked tank leaves the profile's current vehicle unchanged.
            if(isUnlocked)
            {
                Singleton<Profile>.Instance.CurrentVehicle = tankIndex;
            }

            if(coroutineShoot != null)
            {
                StopCoroutine(coroutineShoot);
            }

            // Each selection restarts the one-second delay, so quick browsing fires only one shot,
            // and TankShoot reads tankIndex when the delay ends, not when it starts.
            coroutineShoot = StartCoroutine(TankShoot(1f));
		}

	}

    private IEnumerator TankShoot(float delay)
    {
        yield return new WaitForSeconds(delay);
        vehicles[tankIndex].Shoot(false);
    }	
	private void RefreshTankDetailsBoard()
	{
        TankInfo tinfo = Singleton<DataManager>.Instance.GetTankInfo(tankIndex);

        bool isUnlocked = Singleton<Profile>.Instance.IsUnlockVehicle(tankIndex);
        
		btnNextTank.gameObject.SetActive(tankIndex != tankNum - 1);
		btnPrevTank.gameObject.SetActive(tankIndex != 0);
		btnBuyByCoin.gameObject.SetActive(!isUnlocked);
		btnBuyByMoney.gameObject.SetActive(!isUnlocked);
        // This later call overrides the one above, so the money button ends hidden for every tank.
        btnBuyByMoney.gameObject.SetActive(false);
        btnPlay.gameObject.SetActive(isUnlocked);

        txtPriceCoin.text = tinfo.priceCoin.ToString();
        txtPriceMoney.text = tinfo.priceMoney + " $";
		// SetNativeSize resizes the image to the newly assigned sprite.
		imgTankName.sprite = tankNames[tankIndex];
		imgTankName.SetNativeSize();

		
		btnUpgradeGun.gameObject.SetActive(isUnlocked);
		btnUpgradeArmor.gameObject.SetActive(isUnlocked);
		btnUpgradeEngine.gameObject.SetActive(isUnlocked);
		btnMaxAll.gameObject.SetActive(isUnlocked);
    }

    private void RefreshUpgradeBoard()
    {
    	UpgradeData upgradeData = Singleton<Profile>.Instance.GetUpgradeData(tankIndex);
    	// Each cost comes from that stat's current level, which is what the matching upgrade
    	// handler charges before raising it.
    	int costUpGun = Singleton<DataManager>.Instance.GetUpgradeCost(upgradeData.gunLevel);
    	int costUpArmor = Singleton<DataManager>.Instance.GetUpgradeCost(upgradeData.armorLevel);
    	int costUpEngine = Singleton<DataManager>.Instance.GetUpgradeCost(upgradeData.engineLevel);

		
    	txtLevelGun.text = LevelDisplay(upgradeData.gunLevel) + "/" + GameSettings.MAX_PLAYER_LEVEL;
		txtLevelArmor.text = LevelDisplay(upgradeData.armorLevel) + "/" + GameSettings.MAX_PLAYER_LEVEL;
		txtLevelEngine.text = LevelDisplay(upgradeData.engineLevel) + "/" + GameSettings.MAX_PLAYER_LEVEL;

        txtCostUpgradeGun.text = costUpGun.ToString();
		txtCostUpgradeArmor.text = costUpArmor.ToString();
		txtCostUpgradeEngine.text = costUpEngine.ToString();
        // GetCostUpgradeAll takes no tank or level, and UpgradeAll charges the same figure.
        txtCostMaxAll.text = Singleton<DataManager>.Instance.GetCostUpgradeAll().ToString();
		// This section only hides buttons; showing them again relies on RefreshTankDetailsBoard,
		// which runs through SetTank.
		if(upgradeData.gunLevel >= GameSettings.MAX_PLAYER_LEVEL)
		{
			btnUpgradeGun.gameObject.SetActive(false);
		}

		if(upgradeData.armorLevel >= GameSettings.MAX_PLAYER_LEVEL)
		{
			btnUpgradeArmor.gameObject.SetActive(false);
		}

		if(upgradeData.engineLevel >= GameSettings.MAX_PLAYER_LEVEL)
		{
			btnUpgradeEngine.gameObject.SetActive(false);
		}

        if(upgradeData.gunLevel >= GameSettings.MAX_PLAYER_LEVEL && upgradeData.armorLevel >= GameSettings.MAX_PLAYER_LEVEL && upgradeData.engineLevel >= GameSettings.MAX_PLAYER_LEVEL)
        {
            btnMaxAll.gameObject.SetActive(false);
        }

        // Every purchase path redraws this board, so the new balance is shown after each one.
        SetTextCoin();

        		
    }

    private int LevelDisplay(int level)
    {
    	// Stored levels are zero-based and shown capped. With a max of 10, for example, 0 shows 1,
    	// 8 shows 9, and both 9 and 10 show 10.
    	return (level + 1) >= GameSettings.MAX_PLAYER_LEVEL ? GameSettings.MAX_PLAYER_LEVEL : (level + 1);
    }
	public void PreviousTank()
	{
		Singleton<SoundManager>.Instance.PlaySfx(SoundType.Click);

		// SetTank ignores -1 from the first tank, as it does tankNum from the last.
		SetTank(tankIndex - 1);
	}

	public void NextTank()
	{
		Singleton<SoundManager>.Instance.PlaySfx(SoundType.Click);
		
		SetTank(tankIndex + 1);
	}

    private void BuyTank()
    {
        // Buys whichever tank is on display; its button is shown only for locked tanks.
        TankInfo tinfo = Singleton<DataManager>.Instance.GetTankInfo(tankIndex);
        int cost = tinfo.priceCoin;

        if(Singleton<Profile>.Instance.Coins >= cost)
        {
            Singleton<Profile>.Instance.AddCoins(-cost);
            //==========Unlock Vehicle=============//
            Singleton<Profile>.Instance.UnlockVehicle(tankIndex);
            PlayFxUnlockTank();
            Singleton<SoundManager>.Instance.PlaySfx(SoundType.Unlock);
            // noCheck redraws the same index, so the buy buttons hide, the upgrade buttons appear
            // and the tank becomes the current vehicle.
            SetTank(tankIndex, true);

            Singleton<FBAnalytics>.Instance.OnUnlockTank(tankIndex);
        }
        else
        {
            Singleton<SoundManager>.Instance.PlaySfx(SoundType.UIWhoosh);

            Singleton<MainMenu>.Instance.ShowPopup("Not enough coins!",
                                "You don't have enough coins.\n" +
                                "Plz visit coins shop to get more.",
                                "More Coins", MainMenu.POPUP_MORE_COINS);
            

            Debug.Log("Out of money");
        }
   		
        
    }
    private void UpgradeGun()
    {
        //===============Upgrade gun==============//
        UpgradeData upgradeData = Singleton<Profile>.Instance.GetUpgradeData(tankIndex);
    	// Charges the price for the current gun level, raises it by one and saves the whole
    	// record. There is no max check here; the button is hidden once gunLevel reaches
    	// MAX_PLAYER_LEVEL.
    	int costUpGun = Singleton<DataManager>.Instance.GetUpgradeCost(upgradeData.gunLevel);

        if(Singleton<Profile>.Instance.Coins >= costUpGun)
        {
            Singleton<Profile>.Instance.AddCoins(-costUpGun);
            //==========Upgrade Vehicle=============//
	    	upgradeData.gunLevel++;            
	    	// The record is passed back explicitly, so Profile receives the new level whether or
	    	// not GetUpgradeData returned a copy.
	    	Singleton<Profile>.Instance.SaveUpgradeVehicle(tankIndex, upgradeData);
	    	
	    
	    	RefreshUpgradeBoard();
            Singleton<SoundManager>.Instance.PlaySfx(SoundType.UpgradeGun);
	    	PlayFxUpgrade();

            Singleton<FBAnalytics>.Instance.OnUpgrade("UpgradeGun", upgradeData.gunLevel);

            Debug.Log("Upgrade Gun success to level " + upgradeData.gunLevel);
        }
        else
        {
            Singleton<SoundManager>.Instance.PlaySfx(SoundType.UIWhoosh);

            Singleton<MainMenu>.Instance.ShowPopup("Not enough coins!",
                                "Oh no! You don't have enough coins.\n" +
                                "Plz visit coins shop to get more.",
                                "More Coins", MainMenu.POPUP_MORE_COINS);
            Debug.Log("Out of money");
        }
	
    }

	private void UpgradeArmor()
    {
        //===============Upgrade armor==============//
        UpgradeData upgradeData = Singleton<Profile>.Instance.GetUpgradeData(tankIndex);
    	int costUpArmor = Singleton<DataManager>.Instance.GetUpgradeCost(upgradeData.armorLevel);

        if(Singleton<Profile>.Instance.Coins >= costUpArmor)
        {
            Singleton<Profile>.Instance.AddCoins(-costUpArmor);
            //==========Upgrade Vehicle=============//

	    	upgradeData.armorLevel++;
	    	Singleton<Profile>.Instance.SaveUpgradeVehicle(tankIndex, upgradeData);
	    	
	    
	    	RefreshUpgradeBoard();
            Singleton<SoundManager>.Instance.PlaySfx(SoundType.UpgradeArmor);
	    	PlayFxUpgrade();
            Singleton<FBAnalytics>.Instance.OnUpgrade("UpgradeArmor", upgradeData.armorLevel);
            Debug.Log("Upgrade Armor success to level " + upgradeData.armorLevel);
        }
        else
        {
            Singleton<SoundManager>.Instance.PlaySfx(SoundType.UIWhoosh);

            Singleton<MainMenu>.Instance.ShowPopup("Not enough coins!",
                                "Oh no! You don't have enough coins.\n" +
                                "Plz visit coins shop to get more.",
                                "More Coins", MainMenu.POPUP_MORE_COINS);
            Debug.Log("Out of money");
        }
	
    }

    private void UpgradeEngine()
    {
        //===============Upgrade engine==============//
        UpgradeData upgradeData = Singleton<Profile>.Instance.GetUpgradeData(tankIndex);
    	int costUpEngine = Singleton<DataManager>.Instance.GetUpgradeCost(upgradeData.engineLevel);

        if(Singleton<Profile>.Instance.Coins >= costUpEngine)
        {
            Singleton<Profile>.Instance.AddCoins(-costUpEngine);
            //==========Upgrade Vehicle=============//
	    	upgradeData.engineLevel++;
	    	
	    	Singleton<Profile>.Instance.SaveUpgradeVehicle(tankIndex, upgradeData);
	    	
	    	
	    	RefreshUpgradeBoard();
            Singleton<SoundManager>.Instance.PlaySfx(SoundType.UpgradeEngine);
	    	PlayFxUpgrade();

            Singleton<FBAnalytics>.Instance.OnUpgrade("UpgradeEngine", upgradeData.engineLevel);

            Debug.Log("Upgrade Engine success to level " + upgradeData.engineLevel);
        }
        else
        {
            Singleton<SoundManager>.Instance.PlaySfx(SoundType.UIWhoosh);
            

            Singleton<MainMenu>.Instance.ShowPopup("Not enough coins!",
                                "Oh no! You don't have enough coins.\n" +
                                "Plz visit coins shop to get more.",
                                "More Coins", MainMenu.POPUP_MORE_COINS);
            
            Debug.Log("Out of money");
        }
	
    }

    private void UpgradeAll()
    {
      
        // One figure is charged whatever the current levels, and then all three stats are set
        // straight to MAX_PLAYER_LEVEL.
        int cost = Singleton<DataManager>.Instance.GetCostUpgradeAll();

        if(Singleton<Profile>.Instance.Coins >= cost)
        {
            Singleton<Profile>.Instance.AddCoins(-cost);
            //==========Upgrade Vehicle=============//
	    	UpgradeData upgradeData = Singleton<Profile>.Instance.GetUpgradeData(tankIndex);
            
            upgradeData.gunLevel = GameSettings.MAX_PLAYER_LEVEL;
            upgradeData.armorLevel = GameSettings.MAX_PLAYER_LEVEL;
            upgradeData.engineLevel = GameSettings.MAX_PLAYER_LEVEL;

	    	Singleton<Profile>.Instance.SaveUpgradeVehicle(tankIndex, upgradeData);
	    	
	    	
	    	RefreshUpgradeBoard();

            Singleton<FBAnalytics>.Instance.OnUpgrade("UpgradeAll", GameSettings.MAX_PLAYER_LEVEL);

            Singleton<SoundManager>.Instance.PlaySfx(SoundType.UpgradeAll);
	    	PlayFxUpgrade();
            Debug.Log("Upgrade Vehicle to Max ");
        }
        else
        {
            Singleton<SoundManager>.Instance.PlaySfx(SoundType.UIWhoosh);

            Singleton<MainMenu>.Instance.ShowPopup("Not enough coins!",
                                "Oh no! You don't have enough coins.\n" +
                                "Plz visit coins shop to get more.",
                                "More Coins", MainMenu.POPUP_MORE_COINS);
            Debug.Log("Out of money");
        }
       
    }

    private void PlayFxUpgrade()
    {
        // The null check lets the effect stay unassigned, and Stop followed by Play restarts it
        // when it is triggered again while still running.
        if(fxUpgrade != null)
        {
            fxUpgrade.gameObject.SetActive(true);
            fxUpgrade.Stop();
            fxUpgrade.Play();
        }
    }

    private void PlayFxUnlockTank()
    {
        if(fxUnlockTank != null)
        {
            fxUnlockTank.gameObject.SetActive(true);
            fxUnlockTank.Stop();
            fxUnlockTank.Play();
        }
    }


	public void BtnPlay()
	{
        Singleton<FBAnalytics>.Instance.OnPlay("1P");
        Singleton<SoundManager>.Instance.StopAllSounds();
		Singleton<SoundManager>.Instance.PlaySfx(SoundType.Click);

		// The play button is shown only for unlocked tanks, which SetTank has already made the
		// profile's current vehicle.
		SceneManager.LoadScene("Game");		
	}
	public void BtnIAP()
	{
        Singleton<FBAnalytics>.Instance.OnClickButton("BtnIAP");
		Singleton<SoundManager>.Instance.PlaySfx(SoundType.Click);
		Singleton<MainMenu>.Instance.ShowScreen("IAP");					
	}

	public void BtnBack()
	{        		
        Singleton<SoundManager>.Instance.PlaySfx(SoundType.UIWhoosh);

		
		Singleton<MainMenu>.Instance.HideCurrent();
	}

    public void BtnCheatCoin()
    {
        Singleton<SoundManager>.Instance.PlaySfx(SoundType.Click);
        Singleton<Profile>.Instance.AddCoins(1000, false);
        Singleton<Profile>.Instance.SaveCoins();
        SetTextCoin();
    }

}
