/*
 * Drives an enemy vehicle with a finite-state machine that has idle, move-left, move-right and
 * attack states, each holding one action bound to this enemy. Start builds the states, their
 * actions and their named transitions, then enters the idle state. Update reads the player from
 * GameManager each frame and ticks the machine only while a player exists and this enemy is alive.
 * InitData picks boss or regular stats, PredictTrajectory simulates a shot's arc for aiming, and
 * Die and SpawnItem handle a boss win and item drops.
 */
using Common.FSM;
using UnityEngine;

public class Enemy : Vehicle
{
    [Header("AI setting")]
    public FloatRange       aimSettings    = new FloatRange(1, 5);
    public FloatRange       angleSettings  = new FloatRange(0, 0);
    public float            targetSize     = 5;
    public float            eyeRange       = 30;

    protected Vehicle       m_Player;
    protected bool          m_ActiveAI;
    protected Quaternion    m_StartAngle;
    protected Quaternion    m_MinAngle;
    protected Quaternion    m_MaxAngle;
    protected Quaternion    m_TargetAngle;
    protected float         m_AimStartTime;
    protected int           m_CurrentShoot;
    protected bool          m_BeginShoot;
    /// <summary>
    /// Two shot timings, read through GetCurrentShootTime with m_CurrentShoot as the index.
    /// </summary>
    protected float[]       m_ShootTime    = new float[2];
    protected float         m_Timer        = 0;
    protected FSM           m_FSM;
    protected FSMState      m_IdleState;
    protected FSMState      m_MoveLeftState;
    protected FSMState      m_MoveRightState;
    protected FSMState      m_AttackState;
    protected IdleAction    m_IdleAction;
    protected MoveAction    m_MoveLeftAction;
    protected MoveAction    m_MoveRightAction;
    protected AttackAction  m_AttackAction;
    
    protected override void Start()
    {
        base.Start();

        // The AI flag starts off on every spawn.
        m_ActiveAI          = false;
        m_FSM               = new FSM("AI");
        m_IdleState         = m_FSM.AddState("IdleState");
        m_MoveLeftState     = m_FSM.AddState("MoveLeftState");
        m_MoveRightState    = m_FSM.AddState("MoveRightState");
        m_AttackState       = m_FSM.AddState("AttackState");
        m_MoveLeftAction    = new MoveAction(m_MoveLeftState);
        m_MoveRightAction   = new MoveAction(m_MoveRightState);
        m_IdleAction        = new IdleAction(m_IdleState);
        m_AttackAction      = new AttackAction(m_AttackState);

        m_IdleState.AddAction(m_IdleAction);
        m_MoveLeftState.AddAction(m_MoveLeftAction);
        m_MoveRightState.AddAction(m_MoveRightAction);
        m_AttackState.AddAction(m_AttackAction);

        // Idle can only leave toward the left state, and no transition leads back to idle.
        m_IdleState.AddTransition("ToLeft", m_MoveLeftState);
        m_MoveLeftState.AddTransition("ToRight", m_MoveRightState);
        m_MoveLeftState.AddTransition("ToAttack", m_AttackState);
        m_MoveRightState.AddTransition("ToLeft", m_MoveLeftState);
        m_MoveRightState.AddTransition("ToAttack", m_AttackState);
        m_AttackState.AddTransition("ToLeft", m_MoveLeftState);
        m_AttackState.AddTransition("ToRight", m_MoveRightState);

        m_IdleAction.Init(this);
        // The left action is given 1 and the right action -1.
        m_MoveLeftAction.Init(this, 1);
        m_MoveRightAction.Init(this, -1);
        m_AttackAction.Init(this);
        
        // Transitions can only fire between states already added.
        m_FSM.Start("IdleState");
    }

    public override void InitData(int level)
    {
        TankInfo.TankData data;
        // Bosses and regular enemies read separate DataManager tables for the same type and level.
        if (IsBoss())
        { 
            data = Singleton<DataManager>.Instance.GetBossData(type, level);
        }
        else
        {
            data = Singleton<DataManager>.Instance.GetEnemyTankData(type, level);
        }

        RefreshData(data);
    }

    protected override void Update()
    {
        base.Update();

        // The player is read again every frame, so the AI starts once a player appears and stops
        // if it is gone.
        m_Player = Singleton<GameManager>.Instance.player;
        
        if (m_Player == null || !IsAlive())
        {
            return;
        }

        m_FSM.Update();
    }
    
    public float GetCurrentShootTime()
    {
        // m_CurrentShoot must stay 0 or 1 to index the two-element array.
        return m_ShootTime[m_CurrentShoot];
    }
    
    /// <summary>
    /// Steps the shot forward with fixedDeltaTime and gravity's y component, line-casting each
    /// segment. It returns the hit point's x minus the player's x, so a positive value means the
    /// shot lands to the player's right. With fixedDeltaTime of 0.02, the 100 steps cover 2 seconds
    /// of flight, and a shot that hits nothing in that time returns 1000.
    /// </summary>
    public float PredictTrajectory(Vector3 start, Vector3 velocity)
    {
        var pos             = start;
        var gravity         = Physics2D.gravity.y;
        var step            = Time.fixedDeltaTime;
        var predictMovement = Vector3.zero;

        for (int i = 0; i < 100; ++ i)
        {
            // Constant-acceleration step: the new position is pos + v·dt + ½·g·dt², and velocity.y
            // is then raised by g·dt for the next step.
            predictMovement = pos + ( velocity * step ) + ( 0.5f * new Vector3(0, gravity, 0) * step * step );
            velocity.y      += gravity * step;

            var hit         = Physics2D.Linecast(pos, predictMovement);
            pos             = predictMovement;
            if (hit.collider)
            {
                return hit.point.x - m_Player.transform.position.x;
            }
        }

        return 1000;
    }

    public override void Die()
    {
        base.Die();

        //Win
        if (IsBoss())
        {
            Singleton<FBAnalytics>.Instance.OnStageCleared(Singleton<GameManager>.Instance.currentLevel);
            Singleton<GameManager>.Instance.ShowStageClear();
            Singleton<TerrainManager>.Instance.DrawNextMesh(); 
            ++Singleton<GameManager>.Instance.currentLevel;
            Singleton<GameManager>.Instance.needSpawnEnemy = true;
        }
    }

    protected override void SpawnItem()
    {
        base.SpawnItem();

        var terrainLayer  = 1 << LayerMask.NameToLayer("Terrain");
        var hits          = new RaycastHit2D[1];
        var xEnemyPosition= transform.position.x;

        // Casts from y = 50 down 100 units, which covers terrain between y = 50 and y = -50, and
        // keeps only the first terrain hit.
        var hitCount      = Physics2D.RaycastNonAlloc(new Vector2(xEnemyPosition, 50), Vector2.down, hits, 100, terrainLayer);
        if (hitCount > 0)
        {
            var pos      = hits[0].point;
            var normal   = hits[0].normal;
            // Turns the item so its up axis follows the slope's normal.
            var rotation = Quaternion.FromToRotation(Vector3.up, normal);
            var poolName = IsBoss() ? "ItemHeal" : "Coin";

            if (!IsBoss())
            {
                // Coins are lifted one unit above the ground, while heal items sit on the surface.
                pos += Vector2.up;
            }

            PathologicalGames.PoolManager.Pools[Constant.POOL_OBJECTS].Spawn(poolName, pos, rotation);
        }
    }
    
    [ContextMenu("AutoConfigWheel")]
    public void AutoConfigWheel()
    {
        var joints = this.GetComponents<WheelJoint2D>();
        Debug.Log(joints.Length);
        for (int i = 0; i < joints.Length; i++)
        {
            var tf              = joints[i].connectedBody.transform;
            joints[i].anchor    = new Vector2(tf.localPosition.x, tf.localPosition.y);
            joints[i].breakForce= breakForce;
            joints[i].breakTorque= breakTorque;
        }
    }
}
