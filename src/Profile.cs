/*
 * Singleton that keeps player progress in memory and persists it through PlayerPrefs and
 * PlayerPrefsX. Awake calls Load, which reads the scalar values and then fills the vehicle,
 * upgrade and map arrays; on first launch it also turns sound and music on and saves. Some setters
 * write storage immediately. Others change only memory until Save or SaveCoins runs. The Is-unlock
 * checks read storage directly rather than the arrays.
 */
using UnityEngine;

public class Profile : Singleton<Profile>
{
    #region Constant
    /// <summary>
    /// These strings are the storage keys. Changing a value makes data already saved under the old
    /// key unreachable.
    /// </summary>
    public const string KEY_LAUNCHED_GAME = "LaunchedGame";
    public const string KEY_COINS = "Gem";
    public const string KEY_REMOVED_ADS = "RemovedAds";

    public const string KEY_SOUND_ON = "SoundOn";
    public const string KEY_MUSIC_ON = "MusicOn";

    public const string KEY_BEST_SCORE = "BestScore";
    public const string KEY_BEST_DISTANCE = "BestDistance";

    public const string KEY_DOUBLE_COIN_LEVEL = "DoubleCoin";

    public const string KEY_CURRENT_TANK = "CurrentTank";				// Số xe tăng mà Player đang có
    /// <summary>
    /// Prefixes are joined with an index, for example KEY_PREFIX_TANK + 2 gives "Tank_2". Because a
    /// digit follows "Tank_", these keys never collide with "Tank_Gun_" keys.
    /// </summary>
    public const string KEY_PREFIX_TANK = "Tank_";						// chuỗi + giá trị hiện tại của xe tăng 
    public const string KEY_CURRENT_MAP = "CurrentMap";					// Số map mà Player đã mở
    public const string KEY_PREFIX_MAP = "Map_";						// chuỗi để hiển thị Map + vị trí hiện tại Map

    public const string KEY_PREFIX_TANK_GUN = "Tank_Gun_";				// chuỗi + bộ phận súng
    public const string KEY_PREFIX_TANK_ARMOR = "Tank_Armor_";			// chuỗi + bộ phận khiêng
    public const string KEY_PREFIX_TANK_ENGINE = "Tank_Engine_";		// chuỗi + bộ phận động cơ

    public const string KEY_NUM_PLAYGAME = "NumPlayGame";
    public const string KEY_RATE_US = "RateUs";
    public const string KEY_TUTORIAL = "Tutorial";

    #endregion

    #region Data
    private int m_NumPlayGame;
    private bool m_IsRateUs;
    private long m_Coins;
    private bool m_IsRemovedAds;
    private int m_BestScore;
    private int m_BestDistance;
    private bool m_IsSoundOn;
    private bool m_IsMusicOn;
    private int m_CurrentVehicle;

    private int m_CurrentMap;					// Vị trí Map đã mở được
    private int m_DoubleCoinLevel;

    /// <summary>
    /// One entry per vehicle index, where 1 means unlocked and 0 means locked.
    /// </summary>
    private int[] m_VehiclesData;				// mảng để check Data xe tăng
    private int[] m_MapsData;					// mảng để check Data map đã mở

    /// <summary>
    /// One entry per vehicle index, holding its gun, armor and engine levels.
    /// </summary>
    private UpgradeData[] m_ListUpgradeData;	// mảng để check Data datatank

    public int NumPlayGame
    {
        get
        {
            return m_NumPlayGame;
        }
        set
        {
            m_NumPlayGame = value;
            // Written and flushed on every assignment.
            PlayerPrefs.SetInt(KEY_NUM_PLAYGAME, m_NumPlayGame);
            PlayerPrefs.Save();
        }
    }

    public bool RateUs
    {
        get
        {
            return m_IsRateUs;
        }
        set
        {
            m_IsRateUs = value;
            PlayerPrefsX.SetBool(KEY_RATE_US, m_IsRateUs);
            PlayerPrefs.Save();
        }
    }

    public long Coins
    {
        get
        {
            return m_Coins;
        }
        set
        {
            // Memory only. It persists through Save, SaveCoins, or AddCoins called with save set
            // to true.
            m_Coins = value;
        }
    }

    public bool SoundOn
    {
        get
        {
            return m_IsSoundOn;
        }

        set
        {
            // Memory only until Save runs. The same holds for MusicOn, RemoveAds, BestScore and
            // BestDistance.
            m_IsSoundOn = value;
        }
    }

    public bool MusicOn
    {
        get
        {
            return m_IsMusicOn;
        }
        set
        {
            m_IsMusicOn = value;
        }
    }

    public bool RemoveAds
    {
        get
        {
            return m_IsRemovedAds;
        }
        set
        {
            m_IsRemovedAds = value;
        }
    }

    public int CurrentVehicle
    {
        get
        {
            return m_CurrentVehicle;
        }
        set
        {
            m_CurrentVehicle = value;
            // Persisted immediately through Save(string, int).
            Save(KEY_CURRENT_TANK, m_CurrentVehicle);
        }
    }

    public int CurrentMap
    {
        get
        {
            return m_CurrentMap;
        }
        set
        {
            m_CurrentMap = value;
            Save(KEY_CURRENT_MAP, m_CurrentMap);
        }
    }

    public int BestScore
    {
        get
        {
            return m_BestScore;
        }
        set
        {
            m_BestScore = value;
        }
    }

    public int BestDistance
    {
        get
        {
            return m_BestDistance;
        }
        set
        {
            m_BestDistance = value;
        }
    }

    public int DoubleCoinLevel
    {
        get
        {
            return m_DoubleCoinLevel;
        }
        set
        {
            m_DoubleCoinLevel = value;
            Save(KEY_DOUBLE_COIN_LEVEL, m_DoubleCoinLevel);
        }
    }

    public bool DoubleCoinUnlock
    {
        get
        {
            // Load defaults the level to -1 when no key exists, so -1 means locked and 0 or higher
            // means unlocked.
            return m_DoubleCoinLevel >= 0;
        }
    }

    public bool TutorialFinish
    {
        get
        {
            // Reads storage on each access. An unset key reads as 0, so this stays false until
            // FinishTutorial runs.
            return PlayerPrefs.GetInt(KEY_TUTORIAL) == 1;
        }
    }

    #endregion

    private void Awake()
    {
        Load();
    }

    #region system function
    public void Load()
    {
        Debug.Log("Profile Load");

        // Read before any write, so it reflects whether a previous run completed the first-launch
        // branch below.
        bool isLaunchedGame = PlayerPrefsX.GetBool(KEY_LAUNCHED_GAME);
        m_Coins = PlayerPrefsX.GetLong(KEY_COINS);

        m_IsRemovedAds = PlayerPrefsX.GetBool(KEY_REMOVED_ADS);

        m_IsSoundOn = PlayerPrefsX.GetBool(KEY_SOUND_ON);
        m_IsMusicOn = PlayerPrefsX.GetBool(KEY_MUSIC_ON);

        m_BestScore = PlayerPrefs.GetInt(KEY_BEST_SCORE);
        m_BestDistance = PlayerPrefs.GetInt(KEY_BEST_DISTANCE);
        m_CurrentVehicle = PlayerPrefs.GetInt(KEY_CURRENT_TANK);
        m_CurrentMap = PlayerPrefs.GetInt(KEY_CURRENT_MAP);
        // The default of -1 keeps DoubleCoinUnlock false for a player who never set a level.
        m_DoubleCoinLevel = PlayerPrefs.GetInt(KEY_DOUBLE_COIN_LEVEL, -1);
        m_NumPlayGame = PlayerPrefs.GetInt(KEY_NUM_PLAYGAME);

        m_IsRateUs = PlayerPrefsX.GetBool(KEY_RATE_US);

        // The vehicle and map loads also write the index-0 unlock back to storage.
        LoadVehicleData();

        LoadUpgradeData();

        LoadMapData();

        // On first launch sound and music are forced on. The launched flag and the full Save then
        // stop this branch from running on later loads.
        if (!isLaunchedGame)
        {
            m_IsSoundOn = true;
            m_IsMusicOn = true;

            PlayerPrefsX.SetBool(KEY_LAUNCHED_GAME, true);
            Save();
        }
    }

    public void Save()
    {
        Debug.Log("Profile Save");

        // CurrentMap, NumPlayGame and RateUs are not written here. Their setters persist them.
        PlayerPrefsX.SetBool(KEY_MUSIC_ON, m_IsMusicOn);
        PlayerPrefsX.SetBool(KEY_SOUND_ON, m_IsSoundOn);

        PlayerPrefsX.SetLong(KEY_COINS, m_Coins);
        PlayerPrefsX.SetBool(KEY_REMOVED_ADS, m_IsRemovedAds);
        PlayerPrefs.SetInt(KEY_BEST_SCORE, m_BestScore);
        PlayerPrefs.SetInt(KEY_BEST_DISTANCE, m_BestDistance);

        PlayerPrefs.SetInt(KEY_DOUBLE_COIN_LEVEL, m_DoubleCoinLevel);
        PlayerPrefs.SetInt(KEY_CURRENT_TANK, m_CurrentVehicle);

        PlayerPrefs.Save();
    }

    public void Save(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    public void Save(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Writes only the coin total.
    /// </summary>
    public void SaveCoins()
    {
        PlayerPrefsX.SetLong(KEY_COINS, m_Coins);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Writes storage and the in-memory field, so a later Save keeps it; GetBestScore reads the
    /// stored value while the BestScore property returns the in-memory field.
    /// </summary>
    public void SaveBestScore(int score)
    {
        m_BestScore = score;
        PlayerPrefs.SetInt(KEY_BEST_SCORE, score);
        PlayerPrefs.Save();
    }

    public int GetBestScore()
    {
        return PlayerPrefs.GetInt(KEY_BEST_SCORE);
    }

    #region my function
    public void AddCoins(int value, bool save = false)
    {
        // The int is added to the long total. Without save the change stays in memory until Save
        // or SaveCoins.
        m_Coins += value;

        if (save)
        {
            SaveCoins();
        }
    }
    #endregion

    #endregion

    #region Map
    private void LoadMapData()
    {
        // Keys that were never stored read as 0, meaning locked.
        m_MapsData = new int[GameSettings.NUM_MAP];
        for (int i = 0; i < GameSettings.NUM_MAP; i++)
        {
            m_MapsData[i] = PlayerPrefs.GetInt(KEY_PREFIX_MAP + i);
        }

        // Map 0 is set unlocked in memory and in storage on every load.
        m_MapsData[0] = 1;
        UnlockMap(0);
    }

    public void UnlockMap(int id)
    {
        // id must lie in 0 to NUM_MAP - 1, the array's range.
        m_MapsData[id] = 1;
        PlayerPrefs.SetInt(KEY_PREFIX_MAP + id, 1);
        PlayerPrefs.Save();
    }

    public bool IsUnlockMap(int id)
    {
        // Agrees with m_MapsData because UnlockMap writes both.
        return PlayerPrefs.GetInt(KEY_PREFIX_MAP + id) == 1;
    }
    #endregion

    #region Vehicle
    private void LoadVehicleData()
    {
        m_VehiclesData = new int[GameSettings.NUM_VEHICLE];
        for (int i = 0; i < GameSettings.NUM_VEHICLE; i++)
        {
            // Keys that were never stored read as 0, meaning locked.
            m_VehiclesData[i] = PlayerPrefs.GetInt(KEY_PREFIX_TANK + i);
        }

        // Vehicle 0 is set unlocked in memory and in storage on every load.
        m_VehiclesData[0] = 1;
        UnlockVehicle(0);
    }

    public void UnlockVehicle(int id)
    {
        m_VehiclesData[id] = 1;
        PlayerPrefs.SetInt(KEY_PREFIX_TANK + id, 1);
        PlayerPrefs.Save();
    }

    public bool IsUnlockVehicle(int id)
    {
        return PlayerPrefs.GetInt(KEY_PREFIX_TANK + id) == 1;
    }
    #endregion

    public void LoadUpgradeData()
    {
        // The array is created only once. Later calls reload the stored levels into it, replacing
        // any in-memory changes that were not saved.
        if (m_ListUpgradeData == null)
        {
            m_ListUpgradeData = new UpgradeData[GameSettings.NUM_VEHICLE];
        }

        for (int i = 0; i < GameSettings.NUM_VEHICLE; i++)
        {
            // Levels that were never stored read as 0.
            m_ListUpgradeData[i].gunLevel = PlayerPrefs.GetInt(KEY_PREFIX_TANK_GUN + i);
            m_ListUpgradeData[i].armorLevel = PlayerPrefs.GetInt(KEY_PREFIX_TANK_ARMOR + i);
            m_ListUpgradeData[i].engineLevel = PlayerPrefs.GetInt(KEY_PREFIX_TANK_ENGINE + i);
        }
    }

    public void SaveUpgradeVehicle(int index, UpgradeData data)
    {
        // The values are set without PlayerPrefs.Save, so they reach disk at the next flush, such
        // as another Save call or application quit.
        m_ListUpgradeData[index] = data;
        PlayerPrefs.SetInt(KEY_PREFIX_TANK_GUN + index, data.gunLevel);
        PlayerPrefs.SetInt(KEY_PREFIX_TANK_ARMOR + index, data.armorLevel);
        PlayerPrefs.SetInt(KEY_PREFIX_TANK_ENGINE + index, data.engineLevel);

    }

    public UpgradeData GetUpgradeData(int index)
    {
        return m_ListUpgradeData[index];
    }

    public void FinishTutorial()
    {
        PlayerPrefs.SetInt(KEY_TUTORIAL, 1);
        PlayerPrefs.Save();
    }
}
