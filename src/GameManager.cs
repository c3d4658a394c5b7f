/*
 * Runs one play session. Awake starts the music and calls Initialize, which picks the map from the
 * Profile, spawns the player's tank with stats from DataManager and resets the session counters.
 * Each frame, Update starts enemy placement when requested, moves the tank from buttons or keys,
 * fires, and starts the boss once every placed enemy is killed. StartCoroutine steps the nested
 * IEnumerator classes one frame at a time: one places enemies and coins, and two play timed
 * cinematics by changing Time.timeScale and the camera target. CheckRevive allows one revive
 * before the game over screen.
 */
using System;
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// Starts as GamePlay, the enum's first member, and changes only through ChangeGameState.
    /// </summary>
    public GameState gamestate;
    /// <summary>
    /// Drives the enemy count, the enemy level and how many enemy prefabs can be picked; this class
    /// only reads it.
    /// </summary>
    public int currentLevel;
    public MapType currentMap;
	
    //Game State
    public enum GameState
    {
        GamePlay,
        Pause,
        GameOver
    }
    [Header("Player settings")]
    public Vector2 startPos = new Vector2(15, 3.0f);

    /// <summary>
    /// SpawnEnemyRoutine reads these through .random. easyEnemySpacing separates waves while the
    /// Profile's play count is under 3, and waveSpacing separates them afterwards. enemyWaveSpacing
    /// separates tanks inside a wave, and enemyInWave sets how many tanks a wave tries to place.
    /// </summary>
    public FloatRange easyEnemySpacing = new FloatRange(10.0f, 20.0f);
    public FloatRange waveSpacing = new FloatRange(10.0f, 30.0f);
    public FloatRange enemyWaveSpacing = new FloatRange(3.0f, 6.0f);
    public IntRange enemyInWave = new IntRange(1, 4);
    
    public float enemySequenceWidth = 40.0f;
    /// <summary>
    /// CalculateNumEnemyLevel starts at minEnemyQuantity and adds enemyAddedPerLevel for each
    /// level, up to 20.
    /// </summary>
    public int enemyAddedPerLevel = 2;
    public int minEnemyQuantity = 10;

    [Header("Spawn coins settings")] 
    public int numCoins = 5;
    public float coinSpacing = 2.0f;
	
    [Header("Components")]
    public Vehicle player;
    [HideInInspector]
    public Vector3 lastPlayerPos;

    [Header("Reward settings")] 
    public IntRange numGameToReceiveReward = new IntRange(3, 6);
    [Header("Spawn Enemies")] 
    public bool needSpawnEnemy = false;
    /// <summary>
    /// When set, Update starts SpawnBoss whatever the kill count; SpawnBoss clears it.
    /// </summary>
    public  bool needSpawnBoss = false;

    [Header("Vehicles Prefab")]
    public GameObject[] prefabVehicles;
    /// <summary>
    /// RandomEnemy draws from a leading slice of this array that widens with currentLevel. Entries
    /// at the front can appear from level 0, while later ones appear only at higher levels.
    /// </summary>
    public GameObject[] prefabEnemys;
   
    public GameObject[] prefabBoss;

    [Header("Effects")]
    public ParticleSystem fxRevive;

    [Header("Maps")] 
    public Map[] maps;
    /// <summary>
    /// ResetRock moves this each time enemies are spawned.
    /// </summary>
    public Transform rock;
    
    [HideInInspector]
    public int gameplayCount = 0;

    /// <summary>
    /// Signed speed built up in UpdateMovement and passed to the player. The left button pushes it
    /// positive and the right button pushes it negative.
    /// </summary>
    private float m_Speed = 0;
    private int m_TotalEnemyKilled;
    private int m_NumEnemyKilledAtLevel;
    private int m_NumEnemyAtLevel;
    /// <summary>
    /// Stops Update from starting SpawnBoss again while a boss is out. SpawnBoss sets it, and
    /// SpawnEnemyRoutine clears it when it finishes placing a level.
    /// </summary>
    private bool m_IsBossVisible;
    private int m_CoinsCollected = 0;
    
    [Header("Test tank speed")]
    public bool	testSpeed;
    public float testMaxSpeed;
    public float testAcceleration;
    public float testBrake;
    /// <summary>
    /// Allows one revive per session; Initialize clears it.
    /// </summary>
    private bool m_IsRevived = false;

    public int CoinsCollected
    {
        get { return m_CoinsCollected; }
        set { m_CoinsCollected = value; }
    }

    public int TotalEnemyKilled
    {
        get { return m_TotalEnemyKilled; }
        set { m_TotalEnemyKilled = value; }
    }

    public int NumEnemyKilledAtLevel
    {
        get { return m_NumEnemyKilledAtLevel; }
        set { m_NumEnemyKilledAtLevel = value; }
    }

    public int NumEnemyAtLevel
    {
        get { return m_NumEnemyAtLevel; }
        set { m_NumEnemyAtLevel = value; }
    }

    public int CoinMultiplier
    {
        // Coins credited per pickup: map 0 gives 1 and map 2 gives 3.
        get { return (int)currentMap + 1; }
    }
    

    #region Game logic

    /// <summary>
    /// Runs once per instance. Initialize is public and can also be called again to restart a
    /// session.
    /// </summary>
    void Awake()
    {
        Debug.Log("Awake "+gameObject.name);
        Singleton<SoundManager>.Instance.PlayMusic(MusicType.Music,true);
        Initialize();
    }
    public void Initialize()
    {
        Singleton<SoundManager>.Instance.StopAllSounds();
        Singleton<GameStateManager>.Instance.ChangeState(GameStateManager.State.GamePlay);
        // Restores normal time first, since the revive and boss paths can leave timeScale at 0.
        Time.timeScale = 1;
      
    
        // The Profile stores the map as an int, and ActiveMat uses that value to index maps.
        currentMap = (MapType) Singleton<Profile>.Instance.CurrentMap;
        ActiveMat(currentMap);
        
        // SpawnPlayer reads DataManager's vehicle list, so vehicle data must already be loaded at
        // this point.
        SpawnPlayer(startPos);
        m_Speed = 0;
        m_TotalEnemyKilled = 0;
        // The level's kill counter is reset by the SpawnEnemyRoutine that the next Update starts,
        // not here.
        needSpawnEnemy = true;
        m_IsBossVisible = false;
        CoinsCollected = 0;
        
        m_IsRevived = false;
       
        Singleton<UIManager>.Instance.gamehud.Initialize();
        Singleton<TutorialManager>.Instance.CheckTutorial();

        // Incremented before the first Update, so the spacing check in SpawnEnemyRoutine already
        // counts this session.
        Singleton<Profile>.Instance.NumPlayGame++;
        //Firebase
        Singleton<FBAnalytics>.Instance.OnPlayGame(Singleton<Profile>.Instance.CurrentVehicle);
        Singleton<FBAnalytics>.Instance.GamePlayCount(Singleton<Profile>.Instance.NumPlayGame);
    }

    /// <summary>
    /// Shows only the chosen map's background, hides every other one and gives the terrain that
    /// map's material. A type outside maps throws before any background changes.
    /// </summary>
    public void ActiveMat(MapType type)
    {
        var mapId = (int)type;
        var map = maps[mapId];
       
        for (int i = 0; i < maps.Length; i++)
        {
            if (i == mapId)
            {
                maps[i].background.SetActive(true);
            }
            else
            {
                maps[i].background.SetActive(false);
            }
        }
       Singleton<TerrainManager>.Instance.ChangeMaterial(map.matTerrain);
    }

    #endregion

    void Update()
    {
        // This check comes before the alive test, so a pending enemy spawn still starts while the
        // player's tank is dead.
        if (needSpawnEnemy)
        {
            SpawnEnemy();
        }
        // While the tank is dead, the rest of the frame is skipped: no movement, shooting, boss
        // check or cheat key.
        if (player == null || !player.IsAlive())
            return;

        UpdateMovement(Time.deltaTime);

        // The on-screen button fires on every frame it is held, while Space fires only on the
        // frame it goes down; ReadyAttack gates both.
        if (Singleton<UIManager>.Instance.btnShoot.IsDown() || Input.GetKeyDown(KeyCode.Space))
        {
            if (player.ReadyAttack())
            {
                player.ActiveShoot();
            }
        }
        if (player != null ) 
        {
          Singleton<UIManager>.Instance.SetPowerBar(player.PercentCooldown());
        }

        // A level of 12 placed tanks starts the boss when the twelfth is killed. The kills > 0
        // test keeps the check false while both counters are zero at the start of a level, and
        // m_IsBossVisible blocks a second boss. needSpawnBoss forces the spawn on its own.
        if ((!m_IsBossVisible && NumEnemyKilledAtLevel > 0 && NumEnemyAtLevel == NumEnemyKilledAtLevel) || needSpawnBoss)
        {
            StartCoroutine(SpawnBoss());
        }
        UpdateCheat();
    }

    /// <summary>
    /// Debug shortcut: releasing B requests a boss.
    /// </summary>
    void UpdateCheat()
    {
        if (Input.GetKeyUp(KeyCode.B))
        {
            needSpawnBoss = true;
        }
    }

    /// <summary>
    /// Input sets the sign: the left button gives +1, the right button -1, and otherwise the
    /// inverted Horizontal axis. With input, speed changes by acceleration per second and is
    /// clamped to ±maxSpeed, so pressing against the motion slows the tank by acceleration, not
    /// brake; acceleration 5 at 0.02 s a frame adds 0.1 per frame. With no input, brake pulls speed
    /// toward zero without crossing it: 0.5 with brake 10 over 0.1 s would give -0.5 but is held at
    /// 0.
    /// </summary>
    void UpdateMovement(float dt)
    {
        Singleton<TutorialManager>.Instance.Tick(dt);
        float maxSpeed = testSpeed ? testMaxSpeed : player.MaxSpeed;
        float acceleration = testSpeed ? testAcceleration : player.Acceleration;
        float brake = testSpeed ? testBrake : player.Brake;
		
        float prevSign = Mathf.Sign(m_Speed);
        float inputSign = 0.0f;
        if(Singleton<UIManager>.Instance.btnRight.IsDown())
        {
            inputSign = -1;
        }
        else if(Singleton<UIManager>.Instance.btnLeft.IsDown())
        {
            inputSign = 1;
        }
        else
        {
            inputSign = -Input.GetAxisRaw("Horizontal");
        }
		
        if (!Mathf.Approximately(inputSign, 0.0f))
        {
            m_Speed = Mathf.Clamp(m_Speed + inputSign * acceleration * Time.deltaTime, -maxSpeed, maxSpeed);
        }
        else if (!Mathf.Approximately(m_Speed, 0))
        {
            // break
            if (m_Speed > 0)
            {
                m_Speed = Mathf.Max(m_Speed - brake * Time.deltaTime, 0);
            }
            else if (m_Speed < 0)
            {
                m_Speed = Mathf.Min(m_Speed + brake * Time.deltaTime, 0);
            }

            // Dung du m_Speed qua 0
            if (!Mathf.Approximately(prevSign, Mathf.Sign(m_Speed)))
            {
                m_Speed = 0;
            }
        }
       
        // Once speed reaches zero, SetSpeed is not called, so that frame passes nothing to the
        // vehicle.
        if (!Mathf.Approximately(m_Speed, 0))
        {
            player.SetSpeed(m_Speed);
        }
    }
   
    //EventENemy
    public void OnEnemyKilled()
    {
       
        // Raises both the session total, shown as the score, and the level count that Update
        // compares with NumEnemyAtLevel to start the boss.
        TotalEnemyKilled++;
        NumEnemyKilledAtLevel++;
        Singleton<UIManager>.Instance.gamehud.SetScore(TotalEnemyKilled);

        
        // Fraction of the level cleared: 5 kills of 10 gives 0.5.
        float progress = NumEnemyKilledAtLevel/(float)NumEnemyAtLevel;
        Singleton<UIManager>.Instance.gamehud.SetStageProgress(progress);

    }
	
    //Collect coins
    public void OnCollectedCoin(){
        // Each pickup adds CoinMultiplier to both the session count and the Profile balance, and
        // saves the Profile right away.
        CoinsCollected += CoinMultiplier;

        Singleton<Profile>.Instance.Coins+=CoinMultiplier;
        Singleton<Profile>.Instance.SaveCoins();
        Singleton<UIManager>.Instance.gamehud.SetCoin(m_CoinsCollected);
    }

    //Enemy 
    public GameObject RandomEnemy()
    {
        // The int Random.Range excludes its max, so level 0 picks indices 0 to 2 and level 2 picks
        // 0 to 6, capped at the array length.
        int count = 2 * (currentLevel + 1) + 1;    // 3 5 7 9 ..
 
        if(count > prefabEnemys.Length)
        {
            count = prefabEnemys.Length;
        }
        int rnd = UnityEngine.Random.Range(0,count);
        return prefabEnemys[rnd];
    }

    public int CalculateNumEnemyLevel()
    {
        // With a base of 10 and 2 added per level, level 3 gives 16 and level 6 gives 22, which is
        // clamped to 20.
        int res = minEnemyQuantity + currentLevel * enemyAddedPerLevel;
        res = Mathf.Clamp(res, minEnemyQuantity, 20);
        return res;
    }

    public int CalculateEnemyLevel()
    {
        // Enemies and bosses take the stage number as their level, capped at the enemy level
        // limit.
        return Mathf.Clamp(currentLevel, 0, GameSettings.MAX_ENEMY_LEVEL);
    }

    public void SpawnPlayer(Vector2 pos)
    {
        int tankIndex = Singleton<Profile>.Instance.CurrentVehicle;
        // Instantiates the selected vehicle's prefab, fills its stats from DataManager's
        // current-vehicle data and points the camera at it. Revive reuses this method to place a
        // new tank.
        var playerGO = Instantiate(prefabVehicles[tankIndex], pos, Quaternion.identity);

        player = playerGO.GetComponent<Vehicle>();
        
        player.RefreshData(Singleton<DataManager>.Instance.GetCurrentTankData());
        Singleton<CameraManager>.Instance.cameraFollowTransform = player.transform;
    }

    IEnumerator SpawnBoss()
    {
        // StartCoroutine runs the body up to the first yield at once, so these flags are set in
        // the same frame. That stops the next Update from starting another boss during the wait.
        needSpawnBoss = false;
        m_IsBossVisible = true;
        yield return new WaitForSeconds(2);

        // Mask example: if Terrain were layer 8, the mask would be 1 << 8 = 256. The ray starts at
        // height 50, 30 units ahead of the player, and looks 100 units down for ground.
        int layerMask = 1 << LayerMask.NameToLayer("Terrain");
        RaycastHit2D[] hits = new RaycastHit2D[1];
        float spawnX = player.transform.position.x + 30;
        int count = Physics2D.RaycastNonAlloc(new Vector2(spawnX, 50), Vector2.down, hits, 100, layerMask);
        if (count > 0)
        {
            Vector2 spawnPoint = hits[0].point;
            Vector2 normal = hits[0].normal;
            Quaternion rot = Quaternion.FromToRotation(Vector3.up, normal);
          
            int bossIndex = UnityEngine.Random.Range(0, prefabBoss.Length);
          
            // Places the boss 0.3 units off the ground along the surface normal, tilted to the
            // slope. The camera then follows the boss until BossIntro hands it back to the player.
            var boss = Instantiate(prefabBoss[bossIndex], spawnPoint + 0.3f*normal, rot);
            boss.GetComponent<Enemy>().InitData(CalculateEnemyLevel());
            
            Singleton<CameraManager>.Instance.cameraFollowTransform = boss.GetComponent<Enemy>().followTransform;
            
         
        }

        // Runs whether or not a boss was placed.
        StartCoroutine(new BossIntro(this, 1.0f, 1.5f, 0.5f));
    }

    public void ShowStageClear()
    {
        // A 1 s slowed lead-in, 1.5 s of text, then 0.5 s out, all timed in unscaled time.
        StageClearCinematic cinematic = new StageClearCinematic(this, 1.0f, 1.5f, 0.5f);

        StartCoroutine(cinematic);
    }
    public void SpawnEnemy()
    {
        //Load enemy
        needSpawnEnemy = false;
        // The flag was cleared first, so Update cannot start a second routine. Tanks are placed
        // starting 30 units ahead of the player.
        float spawnX = player.transform.position.x + 30;
        StartCoroutine(new SpawnEnemyRoutine(this, spawnX));
        ResetRock();
    }

    private void ResetRock()
    {
           int layerMask = 1 << LayerMask.NameToLayer("Terrain");
            RaycastHit2D[] hits = new RaycastHit2D[1];
          
            // The ray drops from height 20, 15 units behind the player. On a hit the rock moves to
            // the ground there; otherwise it stays where it was.
            int count = Physics2D.RaycastNonAlloc(new Vector3(player.transform.position.x - 15, 20, 0), Vector2.down, hits, 100, layerMask);
            if (count > 0)
            {
                rock.position = hits[0].point;
            }
        
    }
    #region Manage state

    public bool InGamePlay()
    {
        return gamestate == GameState.GamePlay;
    }

    public void ChangeGameState(GameState newState)
    {
        // Asking for the current state does nothing, so GameOver's screen and analytics run only
        // once. Side effects run before gamestate is updated. GamePlay has no case, so Resume
        // restores time and HUD itself before calling this.
        if (gamestate == newState)
            return;

        switch (newState)
        {
            case GameState.Pause:
                Pause();
                break;
            case GameState.GameOver:
                GameOver();
                break;
        }
        gamestate = newState;
    }
    #endregion

    #region Manager state

    public void CheckRevive()
    {
        // The first death opens the revive screen after a delay, and any later death goes to game
        // over.
        if (!m_IsRevived)
            {
                m_IsRevived = true;
                CallDelayRevive();
            }
            else
            {
                CallDelayGameOver();
            }
    }
    public bool CheckToShowReward()
    {
        // A new threshold is drawn on each call, so the gap between rewards varies. With
        // gameplayCount 5 and a draw of 4, the call returns true and resets the count; otherwise
        // the count rises by one.
        if (gameplayCount > numGameToReceiveReward.random)
        {
            gameplayCount = 0;
            return true;
        }
        else
        {
            gameplayCount++;
            return false;
        }
            
    }
    public void CallDelayRevive(float delayTime = 3.0f)
    {
        StartCoroutine(DelayRevive(delayTime));
    }

    private IEnumerator DelayRevive(float delayTime)
    {
        // WaitForSeconds counts scaled time. Afterwards, timeScale 0 freezes play behind the
        // revive screen until Revive restores it.
        yield return new WaitForSeconds(delayTime);
        Time.timeScale = 0;
        Singleton<UIManager>.Instance.SetGameHud(false);
        //Active Revive
        Singleton<UIManager>.Instance.ShowScreen("Revive");
    }

    public void CallDelayGameOver(float delayTime = 3.0f)
    {
        //Delay Show gameover
        StartCoroutine(DelayGameOver(delayTime));
    }

    private IEnumerator DelayGameOver(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        // Goes through ChangeGameState, so the same-state guard applies.
        ChangeGameState(GameState.GameOver);
    }
   

    public void Revive()
    {
        Singleton<SoundManager>.Instance.PlaySfx(SoundType.Revive);
        
        //need sapwn a few meter on other place
        SpawnPlayer(lastPlayerPos + Vector3.up *1.0f);
        m_Speed = 0;
        Singleton<UIManager>.Instance.SetGameHud(true);
        PlayFxHeal(lastPlayerPos);
        Time.timeScale = 1.0f;
    }

    public void PlayFxHeal(Vector3 pos)
    {
        //Play Effects here
        fxRevive.transform.position = pos;
        fxRevive.gameObject.SetActive(true);
        // Calling Stop before Play restarts the effect from its beginning, even if it is still
        // playing.
        fxRevive.Stop();
        fxRevive.Play();
    }

    void GameOver()
    {
        // Time runs normally under the game over screen, unlike the frozen revive screen.
        Time.timeScale = 1.0f;
        Singleton<UIManager>.Instance.SetGameHud(false);
        Singleton<UIManager>.Instance.ShowScreen("GameOver");

       

        Singleton<FBAnalytics>.Instance.OnGameOver(TotalEnemyKilled);

    }
	
    public void Pause()
    {
        // Only stops time; the HUD and the state field are left to the caller and ChangeGameState.
        Time.timeScale = 0;
    }
	
    public void Resume()
    {
        Time.timeScale = 1;
        Singleton<UIManager>.Instance.SetGameHud(true);
        ChangeGameState(GameState.GamePlay);
    }

    #endregion

    #region Coroutines

    /// <summary>
    /// Hand-written coroutine: StartCoroutine calls MoveNext once per frame while it returns true,
    /// and since Current stays null each step resumes on the next frame. Each call places at most
    /// one wave. Once the level's quantity is reached, the final call records the count, lays the
    /// coins and ends.
    /// </summary>
    public class SpawnEnemyRoutine : IEnumerator
    {
        private GameManager m_Game;
        private float m_StartX;
        private float m_CurrentX;
        private int m_Num;
        private int m_QuantityEnemy;
        private RaycastHit2D[] m_RaycastHit;

        public SpawnEnemyRoutine(GameManager gameManager, float startX)
        {
            m_Game = gameManager;
            m_StartX = startX;
            m_CurrentX = m_StartX;
            m_Num = 0;
            // Fixes the level's enemy quantity at creation and zeroes the kills, so the boss check
            // starts from zero for this level.
            m_QuantityEnemy = m_Game.CalculateNumEnemyLevel();
            m_Game.NumEnemyKilledAtLevel = 0;
            m_RaycastHit = new RaycastHit2D[1];
        }

        object m_Current;

        public object Current
        {
            get { return m_Current; }
        }

        public bool MoveNext()
        {
            //Spawn 1 Level
            while (m_Num < m_QuantityEnemy)
            {
                //Space between wave
                if (Singleton<Profile>.Instance.NumPlayGame < 3)
                {
                    // m_CurrentX keeps the placement position between frames and only moves
                    // forward.
                    m_CurrentX += m_Game.easyEnemySpacing.random;
                }
                else
                {
                    m_CurrentX += m_Game.waveSpacing.random;                   
                }

                int waveCount = m_Game.enemyInWave.random;
                var layerMask = 1 << LayerMask.NameToLayer("Terrain");
                // A ray that misses terrain places nothing and isn't counted, so a wave can end
                // short and the rest move to later waves. A quantity of 12 with waves of 1 to 4
                // takes at least three frames.
                for (int i = 0; i < waveCount && m_Num < m_QuantityEnemy; i++)
                {
                    int count = Physics2D.RaycastNonAlloc(new Vector2(m_CurrentX, 50), Vector2.down, m_RaycastHit, 100, layerMask);
                    
                    if (count > 0)
                    {
                        m_Num++;

                        Vector2 spawnPoint = m_RaycastHit[0].point;
                        Vector2 normal = m_RaycastHit[0].normal;
                        Quaternion rot = Quaternion.FromToRotation(Vector3.up, normal);
                      
                        // The tank sits 1 unit above the ground along the surface normal, tilted
                        // to the slope.
                        var enemy = Instantiate(m_Game.RandomEnemy(), spawnPoint + 1.0f * normal, rot);
                        enemy.GetComponent<Enemy>().InitData(m_Game.CalculateEnemyLevel());

                        m_CurrentX += m_Game.enemyWaveSpacing.random;
                    }


                }
                // After any wave this returns true, so the while acts as an if.
                return true;
            }
           
            // Only from here does the boss check see this level's real total. The nested class
            // clears the enclosing GameManager's private boss flag directly.
            m_Game.NumEnemyAtLevel = m_Num;
            
            m_Game.m_IsBossVisible = false;
            Debug.Log(m_Game.NumEnemyAtLevel);

            //Spawn coin
            var startX = m_StartX + UnityEngine.Random.Range(30, 80);
            // The coin row starts 30 to 79 units past the routine's start x, since the int
            // Random.Range excludes 80. Each coin comes from the object pool and sits one unit
            // above the terrain height at its x.
            for(int i=0;i<m_Game.numCoins;i++){
                float x = startX + i * m_Game.coinSpacing;
                float y = TerrainManager.GetTerrainHeight(x) + 1.0f;
				
                Transform coin = PoolManager.Pools[Constant.POOL_OBJECTS].Spawn("Coin");
                coin.position = new Vector3(x,y,0);
				
            }

            return false;
        }

        public void Reset()
        {
        }
    }

    /// <summary>
    /// Three-phase timer stepped once per frame. Time.timeScale is 0 throughout, so the timers
    /// advance with unscaledDeltaTime. With GameManager's 1, 1.5 and 0.5, the warning sound and
    /// text come after 1 s, the text hides 1.5 s later, and play resumes 0.5 s after that with the
    /// camera back on the player.
    /// </summary>
    public class BossIntro : IEnumerator
    {
        enum State
        {
            FadeIn,
            Stay,
            FadeOut
        }

        object m_Current;
        GameManager m_Game;
        float m_Timer = 0.0f;

        private float m_FadeInTime;
        private float m_StayTime;
        private float m_FadeOutTime;

        State m_State;

        public BossIntro(GameManager gameManager, float fadeInTime, float stayTime, float fadeoutTime)
        {
            m_Game = gameManager;
            m_FadeInTime = fadeInTime;
            m_StayTime = stayTime;
            m_FadeOutTime = fadeoutTime;

            m_Timer = 0.0f;
            m_State = State.FadeIn;
        }

        public object Current
        {
            get { return m_Current; }
        }

        public bool MoveNext()
        {
            switch (m_State)
            {
                case State.FadeIn:
                    Time.timeScale = 0;
                    if (m_Timer < m_FadeInTime)
                    {
                        m_Timer += Time.unscaledDeltaTime;
                    }
                    else
                    {
                        Singleton<SoundManager>.Instance.PlaySfx(SoundType.BossWarning);
                        Singleton<UIManager>.Instance.gamehud.ShowBossIntroText(0.3f);

                        m_State = State.Stay;
                        m_Timer = 0.0f;
                    }
                    return true;
                case State.Stay:
                    if (m_Timer < m_StayTime)
                    {
                        m_Timer += Time.unscaledDeltaTime;
                    }
                    else
                    {
                        m_State = State.FadeOut;
                        m_Timer = 0.0f;

                        Singleton<UIManager>.Instance.gamehud.HideBossIntroText(0.3f);
                    }
                    return true;
                case State.FadeOut:
                    if (m_Timer < m_FadeOutTime)
                    {
                        m_Timer += Time.unscaledDeltaTime;
                        return true;
                    }
                    else
                    {
						
                        Singleton<CameraManager>.Instance.cameraFollowTransform = m_Game.player.transform;
                        Time.timeScale = 1;

                        // finished
                        return false;
                    }
            }
            return false;
        }

        public void Reset()
        {
        }
    }

    /// <summary>
    /// Same three-phase timer as BossIntro, but it sets time to 0.2 for slow motion and shows the
    /// stage-clear text. At the end it puts the camera back on the player and restores normal time.
    /// </summary>
    public class StageClearCinematic : IEnumerator
    {
        enum State
        {
            FadeIn,
            Stay,
            FadeOut
        }

        object m_Current;
        GameManager m_Game;
        float m_Timer = 0.0f;

        private float m_FadeInTime;
        private float m_StayTime;
        private float m_FadeOutTime;

        State m_State;

        public StageClearCinematic(GameManager gameManager, float fadeInTime, float stayTime, float fadeoutTime)
        {
            m_Game = gameManager;
            m_FadeInTime = fadeInTime;
            m_StayTime = stayTime;
            m_FadeOutTime = fadeoutTime;

            m_Timer = 0.0f;
            m_State = State.FadeIn;
        }

        public object Current
        {
            get { return m_Current; }
        }

        public bool MoveNext()
        {
            switch (m_State)
            {
                case State.FadeIn:
                    Time.timeScale = 0.2f;
                    if (m_Timer < m_FadeInTime)
                    {
                        m_Timer += Time.unscaledDeltaTime;
                    }
                    else
                    {
                        Singleton<UIManager>.Instance.gamehud.ShowStageClearText(0.3f);
						
                        m_State = State.Stay;
                        m_Timer = 0.0f;
                    }
                    return true;
                case State.Stay:
                    if (m_Timer < m_StayTime)
                    {
                        m_Timer += Time.unscaledDeltaTime;
                    }
                    else
                    {
                        m_State = State.FadeOut;
                        m_Timer = 0.0f;

                        Singleton<UIManager>.Instance.gamehud.HideStageClearText(0.3f);
                    }
                    return true;
                case State.FadeOut:
                    if (m_Timer < m_FadeOutTime)
                    {
                        m_Timer += Time.unscaledDeltaTime;
                        return true;
                    }
                    else
                    {
						
                        Singleton<CameraManager>.Instance.cameraFollowTransform = m_Game.player.transform;
                        Time.timeScale = 1;
						
                        // finished
                        return false;
                    }
            }
            return false;
        }

        public void Reset()
        {
        }
    }
    #endregion
}
