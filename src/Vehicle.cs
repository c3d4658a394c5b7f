/*
 * Runs one 2D tank: wheel motors and suspension, health, firing and death. Shoot picks a path by
 * bulletType: cannon and grenade shots spawn a pooled bullet at once, while small bullets, flame
 * and missiles run as hand-written IEnumerator coroutines that Unity steps once per frame or
 * physics step. Health is shared state: other vehicles lower hp through ReceiveDamage or by
 * writing it directly, and Update turns hp at or below zero into Die. Die detaches the parts,
 * spawns effects and starts a fade that destroys the GameObject. RefreshData creates the Skill
 * that Update and the cooldown and attack methods use, so it must run before them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

#pragma warning disable 0414, 0618

/// <summary>
/// One detachable piece of the vehicle. DetachElements turns on its rigidbody and collider at
/// death, and FadeVehicleOut fades its sprite.
/// </summary>
[System.Serializable]
public class VehicleElement
{
	public Rigidbody2D rigidbody;
	public Collider2D collider;
	public SpriteRenderer sprite;
	/// <summary>
	/// Awake overwrites this with the sprite's authored sortingOrder whenever a sprite is set, so a
	/// serialized value only matters for elements without a sprite.
	/// </summary>
	public int startOrder;
}

public class Vehicle : MonoBehaviour
{
    /// <summary>
    /// Enemies fire along -cannon.right and target the PlayerTank layer; non-enemies fire along
    /// cannon.right and target EnemyTank.
    /// </summary>
    public bool isEnemy = true;
    /// <summary>
    /// Picks the branch in Shoot and the name in GetBulletName, and ActiveShoot tells the Skill
    /// whether this is SmallBullet.
    /// </summary>
    public Bullet.Type bulletType;
    public VehicleType type;
    /// <summary>
    /// Source of Acceleration, MaxSpeed and Brake; RefreshData replaces it and copies health,
    /// cooldown and max speed out of it.
    /// </summary>
    public TankInfo.TankData tankData;
    [Header("Components")]
    public Chain chain;
    public Transform cannon;
    public Rigidbody2D turret;
    public Rigidbody2D character;
    public Transform followTransform;
	/// <summary>
	/// Initialize replaces this with the WheelJoint2D components on this object, except on UI
	/// vehicles, which keep the inspector array.
	/// </summary>
	public WheelJoint2D[] wheelJoints;

    [Header("Joint settings")]
    public float breakForce = 500;
    public float breakTorque = 150;

    [Header("Movements")]
    public float motorSpeed = 100;
    /// <summary>
    /// SetSpeed writes this frequency and damping back into each joint on every call.
    /// </summary>
    public float wheelSuspensionFrequency = 2;
    [Range(0, 1)]
    public float wheelSuspensionDampening = 0.5f;

    [Header("Cannon settings")]
    public float shootCooldown = 2.5f;
    /// <summary>
    /// How far CannonLogic slides the cannon back along its local x axis on each cannon shot.
    /// </summary>
    public float cannonOffset = 1;
    /// <summary>
    /// Total length of the CannonLogic slide-back and return.
    /// </summary>
    public float aimDuration = 0.5f;
    public float cannonRoutineTime = .1f;
    /// <summary>
    /// Seconds each sprite is shown in ShootingAnim and SmallBulletLogic; 4 frames at 0.15 give a
    /// 0.6 s animation.
    /// </summary>
    public float timePerFrame = .15f;

    [Header("Vehicle Elements")]
    public VehicleElement[] elements;
    /// <summary>
    /// Faded together with the elements by FadeVehicleOut; null entries are skipped.
    /// </summary>
    public SpriteRenderer[] ragdollRenderers;
    /// <summary>
    /// Spawn point for bullets and origin of the small-bullet raycast.
    /// </summary>
    public Transform bulletPos;

    [Header("Bullet Definition")]
    public BulletData bulletData;

    [Header("Shooting anims for Cannon+Gerenade")]
    public SpriteRenderer shootingSprite;
    /// <summary>
    /// Played once per ShootBullet call when shootingSprite is set.
    /// </summary>
    public Sprite[] shootingAnims;

    [Header("Vehicle Small Bullet Anims")]
    public SpriteRenderer gunSprite;
    /// <summary>
    /// Cycled while a small-bullet burst lasts; frame 0 is put back when it ends or when the
    /// vehicle dies.
    /// </summary>
    public Sprite[] gunAnims;

    [Header("Enemy smallbullet anims")]
    public SpriteRenderer[] enemyGunSprites;

    [Header("HealthBar")]
    public HealthBar healthBar;

    [Header("Effects")]
    public ParticleSystem fxShoot;
    public ParticleSystem fxDust;
    public ParticleSystem fxFlammer;
    public ParticleSystem fxSpark;
    public ParticleSystem fxGroundSpark;
    public ParticleSystem fxSubMachine;

    [Header("UI components")]
    public bool isUI;
    public float Acceleration
    {
        get
        {
            return tankData.acceleration;
        }
    }

    public float MaxSpeed
    {
        get
        {
            return tankData.maxSpeed;
        }
    }

    public float Brake
    {
        get
        {
            return tankData.brake;
        }
    }

    [HideInInspector]
    public float hpMax = 100;

    [HideInInspector]
    public float hp;

	/// <summary>
	/// Rest position of the cannon, captured in Start; CannonLogic slides relative to it.
	/// </summary>
	protected Vector3 m_CannonStartPos;

    /// <summary>
    /// Alive until Die runs. Die checks it to run only once, and Update stops all work after it.
    /// </summary>
    protected State m_State;

    /// <summary>
    /// Handles kept so StopAllCoroutinesLogic can stop a running burst on death; each new shot
    /// overwrites the previous handle.
    /// </summary>
    public Coroutine SmallLogicRoutine { get; set; }
    public Coroutine FlameLogicRoutine { get; set; }
    public Coroutine MissileRoutine { get; set; }
    /// <summary>
    /// The looping sound of the latest small-bullet or flame burst, stopped by Die.
    /// </summary>
    public AudioSource GunFireAudioSource { get; set; }

    /// <summary>
    /// Null until RefreshData creates it.
    /// </summary>
    protected Skill m_Skill;

    public enum State
    {
        Alive,
        Die
    }

    /// <summary>
    /// Captures the cannon's rest position once; subclasses that override this should call it.
    /// </summary>
    protected virtual void Start()
    {
        m_CannonStartPos = cannon.localPosition;
    }

    /// <summary>
    /// Awake runs before the first OnEnable, so startOrder holds the authored order before
    /// UpdateSpriteOrder adds the position offset to it.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < elements.Length; ++i)
        {
            if (elements[i].sprite != null)
            {
                elements[i].startOrder = elements[i].sprite.sortingOrder;
            }
        }
    }

    //initialize
    protected virtual void OnEnable()
    {
        // Stops the motors and dust on every enable. On the first enable this uses the inspector
        // wheelJoints array, because Initialize refreshes it only afterwards.
        SetSpeed(0);
        Initialize();
    }

    public void Initialize()
    {
        if (isUI)
        {
            return;
        }

        m_State = State.Alive;

        // Collects the joints from this object's components; wheels joined from other objects are
        // not included.
        wheelJoints = GetComponents<WheelJoint2D>();

        for (int i = 0; i < wheelJoints.Length; i++)
        {
            wheelJoints[i].breakForce = breakForce;
            wheelJoints[i].breakTorque = breakTorque;
        }

        PlayDust(false);

        // Sorting is set only here, from the height at enable time, not each frame.
        UpdateSpriteOrder();
    }

    public virtual void InitData(int level)
    {

    }

    /// <summary>
    /// Applies a level's stats and heals to full. Each call replaces the Skill with a new one built
    /// from the cooldown and bulletData.shootDuration, so any cooldown in progress starts over.
    /// </summary>
    public void RefreshData(TankInfo.TankData step)
    {
        tankData = step;
        hpMax = tankData.health;
        shootCooldown = tankData.cooldown;
        motorSpeed = tankData.maxSpeed;
        hp = hpMax;
        m_Skill = new Skill();
        m_Skill.Initialize(this, tankData.cooldown, bulletData.shootDuration);
        if (healthBar != null) healthBar.Initialize(this);
    }

    //particles
    public void PlayDust(bool value)
	{
		// Does nothing without a dust effect. Play is called only when not already playing, so
		// repeated true calls don't restart the emission; false always stops it.
		if (!fxDust)
			return;

		if (!fxDust.gameObject.activeSelf)
		{
			fxDust.gameObject.SetActive(true);
		}

		if (value && !fxDust.isPlaying)
		{
			fxDust.Play();
		}
		if (!value)
		{
			fxDust.Stop();
		}
	}

    /// <summary>
    /// Cannon and Grenade fire one bullet at once with no extra angle; the other three types start
    /// a coroutine. Any other type fires nothing.
    /// </summary>
    public void Shoot(bool isRecoil = true)
    {
        if (bulletType == Bullet.Type.Cannon || bulletType == Bullet.Type.Grenade)
        {
            ShootBullet(Quaternion.identity, isRecoil);
        }
        else if (bulletType == Bullet.Type.SmallBullet)
        {
            ShootSmallBullet();
        }
        else if (bulletType == Bullet.Type.Missile)
        {
            ShootMissile();
        }
        else if (bulletType == Bullet.Type.Flame)
        {
            ShootFlame();
        }
    }

    /// <summary>
    /// Fires one pooled bullet; ShootMissileRoutine also comes through here, once per missile. The
    /// cannon muzzle effect and slide run only for Cannon, the shooting sprite for any type that
    /// has one, and the camera shake only during gameplay.
    /// </summary>
    public void ShootBullet(Quaternion addAngle, bool recoil = true, bool setOwner = true)
    {
        Singleton<SoundManager>.Instance.PlaySfx(SoundType.ShootCannon);
        // Enemies face the other way, so both directions are mirrored.
        var direction = isEnemy ? -cannon.right : cannon.right;
        var horizontalDir = isEnemy ? -turret.transform.right : turret.transform.right;
        var bulletName = GetBulletName();

        var bullet = PoolManager.Pools[Constant.POOL_OBJECTS].Spawn(bulletName).GetComponent<Bullet>();
        bullet.gameObject.SetActive(true);
        if (setOwner) bullet.SetOwner(this);

        bullet.Launch(bulletPos.position, cannon.rotation, direction, bulletData, addAngle);

        if (recoil)
        {
            // Pushes the turret backwards, away from its facing, scaled by bulletData.recoil.
            turret.AddForce(-horizontalDir * bulletData.recoil);
        }

        if (bulletType == Bullet.Type.Cannon)
        {

            if (fxShoot)
            {
                fxShoot.gameObject.SetActive(true);
                // Stop then Play restarts the effect even if the previous shot is still emitting.
                fxShoot.Stop();
                fxShoot.Play();
            }

            var cannonLogic = new CannonLogic(this, aimDuration);

            StartCoroutine(cannonLogic);
        }

        if (shootingSprite != null)
        {
            var shootAnim = new ShootingAnim(this);
            StartCoroutine(shootAnim);
        }

        // Bullet, recoil force and animations above still happen outside gameplay; only the camera
        // shake is skipped.
        if (!Singleton<GameStateManager>.Instance.InGamePlay())
        {
            return;
        }

        if (recoil)
        {
            //shoot camera shake
            if (this == Singleton<GameManager>.Instance.player)
            {
                Singleton<CameraManager>.Instance.Shake(horizontalDir, Singleton<CameraManager>.Instance.cameraShootShake, 1f);
            }
            else
            {
                // Non-player shots shake half as hard, with no recoil.
                Singleton<CameraManager>.Instance.Shake(horizontalDir, Singleton<CameraManager>.Instance.cameraShootShake * 0.5f, recoilScale: 0);

            }
        }
    }

    /// <summary>
    /// Cannon, Grenade and any other type fall back to PREFAB_BULLET; only Missile gets its own
    /// pooled prefab.
    /// </summary>
    protected string GetBulletName()
    {
        var name = Constant.PREFAB_BULLET;
        switch (bulletType)
        {
            case Bullet.Type.Cannon:
            case Bullet.Type.Grenade:
                name = Constant.PREFAB_BULLET;
                break;

            case Bullet.Type.Missile:
                name = "Missile";
                break;
        }

        return name;
    }

    public void ShootSmallBullet()
    {
        var smallBulletLogic = new SmallBulletLogic(this);

        // The handle lets StopAllCoroutinesLogic stop the burst if the vehicle dies.
        SmallLogicRoutine = StartCoroutine(smallBulletLogic);
    }

    public void ShootMissile()
    {
        var shootLogic = new ShootMissileRoutine(this);

        MissileRoutine = StartCoroutine(shootLogic);
    }

    public void ShootFlame()
    {
        var flameLogic = new FlameLogic(this);

        FlameLogicRoutine = StartCoroutine(flameLogic);
    }

    /// <summary>
    /// Sets the motor speed on each joint still present; destroyed joints test false and are
    /// skipped. Also drives dust and the chain animation from the same speed.
    /// </summary>
    public void SetSpeed(float speed)
    {
        for (int i = 0; i < wheelJoints.Length; i++)
        {
            var joint = wheelJoints[i];
            if (joint)
            {
                // JointSuspension2D and JointMotor2D are structs, so each is copied, changed and
                // assigned back; changing the copy alone would have no effect.
                var spring = joint.suspension;
                spring.frequency = wheelSuspensionFrequency;
                spring.dampingRatio = wheelSuspensionDampening;
                joint.suspension = spring;

                var motor = wheelJoints[i].motor;
                motor.motorSpeed = speed;
                wheelJoints[i].motor = motor;
            }
        }
        // Any non-zero speed, forward or reverse, shows dust.
        if (!Mathf.Approximately(speed, 0))
        {
            PlayDust(true);
        }
        else
        {
            PlayDust(false);
        }

        if (chain)
        {
            // The chain animates at three times the motor speed: a speed of 100 gives wheelSpeed
            // 300.
            chain.wheelSpeed = 3.0f * speed;
        }
    }

    protected virtual void Update()
    {
        if (isUI)
        {
            return;
        }

        if (m_State != State.Alive)
        {
            return;
        }

        // Death is detected here and not in ReceiveDamage, so a vehicle dies on its first Update
        // after hp reaches 0 by any path. Die sets the state, but the health bar and Skill still
        // update for the rest of this frame.
        if (hp <= 0)
        {
            Die();
        }

        if (healthBar != null)
        {
            healthBar.OnUpdate();
        }

        // Needs the Skill that RefreshData creates.
        m_Skill.OnUpdate(Time.deltaTime);
    }

    /// <summary>
    /// Cannon slide-back after a shot. During the first 5% of the total time the cannon moves back
    /// by cannonOffset; until 95% it lerps toward the rest position, stepping once per end of
    /// frame. With aimDuration 0.5 it moves back over 0.025 s and returns until 0.475 s.
    /// </summary>
    public class CannonLogic : System.Collections.IEnumerator
    {
        public Vehicle m_Vehicle;
        private float m_Time;
        private float m_TotalTime;

        private object m_Current;

        public CannonLogic(Vehicle vehicle, float time)
        {
            m_Vehicle = vehicle;
            m_TotalTime = time;
        }

        public object Current
        {
            get
            {
                return m_Current;
            }
        }

        public bool MoveNext()
        {
            if (m_Time < 0.05f * m_TotalTime)
            {
                m_Vehicle.cannon.localPosition = Vector3.Lerp(m_Vehicle.m_CannonStartPos, m_Vehicle.m_CannonStartPos - new Vector3(m_Vehicle.cannonOffset, 0, 0), m_Time / (0.05f * m_TotalTime));
                m_Time += Time.deltaTime;
                m_Current = new WaitForEndOfFrame();
                return true;
            }

            if (m_Time < 0.95f * m_TotalTime)
            {
                m_Vehicle.cannon.localPosition = Vector3.Lerp(m_Vehicle.m_CannonStartPos - new Vector3(m_Vehicle.cannonOffset, 0, 0), m_Vehicle.m_CannonStartPos, m_Time / (0.95f * m_TotalTime));
                m_Time += Time.deltaTime;
                m_Current = new WaitForEndOfFrame();
                return true;
            }

            return false;
        }

        public void Reset()
        {

        }
    }

    /// <summary>
    /// One-shot muzzle animation. The constructor shows the sprite; each frame picks the sprite for
    /// the elapsed time and hides the object once all frames have played. With 4 frames at 0.15 s,
    /// at 0.32 s it shows frame 2.
    /// </summary>
    public class ShootingAnim : System.Collections.IEnumerator
    {
        public Vehicle m_Vehicle;
        private float m_Time;
        private float m_TotalTime;

        private object m_Current;
        private SpriteRenderer m_ShootingSprite;
        private int m_Step;

        public ShootingAnim(Vehicle vehicle)
        {
            m_Vehicle = vehicle;
            m_TotalTime = vehicle.shootingAnims.Length * vehicle.timePerFrame;
            m_Time = 0;
            m_Step = 0;
            m_ShootingSprite = vehicle.shootingSprite;
            m_ShootingSprite.gameObject.SetActive(true);
        }

        public object Current
        {
            get
            {
                return m_Current;
            }
        }

        public bool MoveNext()
        {
            // Since m_Time is below frames × timePerFrame, the floor of m_Time / timePerFrame is
            // below the frame count, so the index stays in range.
            if (m_Time < m_TotalTime && m_Step < m_Vehicle.shootingAnims.Length)
            {
                m_Step = (int)Mathf.Floor(m_Time / m_Vehicle.timePerFrame);
                m_ShootingSprite.sprite = m_Vehicle.shootingAnims[m_Step];
                m_Time += Time.deltaTime;
                m_Current = new WaitForEndOfFrame();
                return true;
            }

            m_ShootingSprite.gameObject.SetActive(false);


            return false;
        }

        public void Reset()
        {

        }
    }

    /// <summary>
    /// Hitscan burst that lasts bulletData.shootDuration. Each frame it casts a 40-unit ray from
    /// bulletPos along the facing direction against Terrain and the opposing tank layer. It damages
    /// a hit vehicle and shows sparks where the ray lands, while the gun sprites loop. At the end
    /// it restores the visuals, clears the Skill's Ready flag and stops the looping sound.
    /// </summary>
    public class SmallBulletLogic : System.Collections.IEnumerator
    {
        public Vehicle m_Vehicle;
        private float m_TotalTime;
        private float m_Time;
        private float m_TimeAnimation;

        private object m_Current;
        private SpriteRenderer m_GunSprite;
        private int m_Step;
        private int m_LayerMask;
        private AudioSource m_AudioSource;

        public SmallBulletLogic(Vehicle vehicle)
        {
            m_Vehicle = vehicle;
            // Length of one full gun animation cycle; m_Time wraps back to 0 after it.
            m_TimeAnimation = vehicle.gunAnims.Length * vehicle.timePerFrame;
            m_Time = 0;
            m_Step = 0;
            m_GunSprite = vehicle.gunSprite;
            vehicle.fxSubMachine.gameObject.SetActive(true);
            if (m_Vehicle.enemyGunSprites != null)
            {
                for (int i = 0; i < m_Vehicle.enemyGunSprites.Length; i++)
                {
                    m_Vehicle.enemyGunSprites[i].gameObject.SetActive(true);
                }
            }

            // Looping sound; it is stored on the vehicle so Die can stop it if the burst is cut
            // short.
            m_AudioSource = Singleton<SoundManager>.Instance.PlaySfx(SoundType.MiniGunFire, true);
            m_Vehicle.GunFireAudioSource = m_AudioSource;
        }

        public object Current
        {
            get
            {
                return m_Current;
            }
        }

        public bool MoveNext()
        {
            if (m_TotalTime < m_Vehicle.bulletData.shootDuration)
            {
                var direction = m_Vehicle.isEnemy ? -m_Vehicle.cannon.right : m_Vehicle.cannon.right;
                // Terrain stops the ray, and only the other side's tanks are hit, so allies in
                // front are passed over.
                m_LayerMask = 1 << LayerMask.NameToLayer("Terrain");
                if (m_Vehicle.isEnemy)
                {
                    m_LayerMask = m_LayerMask | (1 << LayerMask.NameToLayer("PlayerTank"));
                }
                else
                {
                    m_LayerMask = m_LayerMask | (1 << LayerMask.NameToLayer("EnemyTank"));
                }
                var hit = Physics2D.Raycast(m_Vehicle.bulletPos.position, direction, 40, m_LayerMask);

                if (hit.collider)
                {
                    var vehicle = hit.transform.GetComponentInParent<Vehicle>();
                    if (vehicle != null)
                    {
                        // Damage per second scaled by frame time: damage 30 at 60 fps takes 0.5 hp
                        // a frame. This skips ReceiveDamage's floor; the target's Update handles
                        // death.
                        vehicle.hp -= m_Vehicle.tankData.damage * Time.deltaTime;
                        vehicle.SpawnSparks(hit.point);
                    }
                    else
                    {
                        // Terrain hits move this shooter's own spark effect.
                        m_Vehicle.SpawnSparks(hit.point);
                    }

                }

                if (m_Time < m_TimeAnimation)
                {
                    m_Step = (int)Mathf.Floor(m_Time / m_Vehicle.timePerFrame);
                    if (m_GunSprite)
                    {
                        m_GunSprite.sprite = m_Vehicle.gunAnims[m_Step];
                    }
                    m_Time += Time.deltaTime;
                    m_Current = new WaitForEndOfFrame();
                }
                else
                {
                    // The frame the cycle wraps shows no new sprite; the next frame starts again
                    // at frame 0.
                    m_Time = 0;
                }


                m_TotalTime += Time.deltaTime;
                return true;
            }

            if (m_GunSprite) m_GunSprite.sprite = m_Vehicle.gunAnims[0];
            m_Vehicle.fxSubMachine.gameObject.SetActive(false);
            if (m_Vehicle.enemyGunSprites != null)
            {
                for (int i = 0; i < m_Vehicle.enemyGunSprites.Length; i++)
                {
                    m_Vehicle.enemyGunSprites[i].gameObject.SetActive(false);
                }
            }

            // After a burst ends, ReadyAttack reports false.
            if (m_Vehicle.m_Skill != null)
            {
                m_Vehicle.m_Skill.Ready = false;
            }

            m_Current = new WaitForEndOfFrame();

            if (m_AudioSource != null) m_AudioSource.Stop();
            return false;
        }

        public void Reset()
        {
            Debug.Log("Reset");
        }
    }

    /// <summary>
    /// Flame stream that reaches full length over the first second. Only the opposing side's tank
    /// layer is damaged, each tank once a tick.
    /// </summary>
    public class FlameLogic : System.Collections.IEnumerator
    {
        public Vehicle m_Vehicle;
        private float m_TotalTime;
        private float m_Time;

        private object m_Current;
        private int m_Step;
        private int m_LayerMask;
        private Transform m_FlameTrans;

        private RaycastHit2D[] m_RaycastHits;
        private float m_Ratio;
        private AudioSource m_AudioSource;

        public FlameLogic(Vehicle vehicle)
        {
            m_Vehicle = vehicle;
            m_Time = 0;
            m_Step = 0;
            m_TotalTime = 0;
            m_FlameTrans = m_Vehicle.fxFlammer.transform;
            m_Vehicle.fxFlammer.gameObject.SetActive(true);
            m_Vehicle.fxFlammer.Play();
            m_AudioSource = Singleton<SoundManager>.Instance.PlaySfx(SoundType.FlameThrower, true);
            m_Vehicle.GunFireAudioSource = m_AudioSource;
        }

        public object Current
        {
            get
            {
                return m_Current;
            }
        }

        public bool MoveNext()
        {
            if (m_TotalTime < m_Vehicle.bulletData.shootDuration)
            {
                // Unlike small bullets, Terrain is not in the mask, so the flame passes through
                // ground.
                m_LayerMask = 1 << LayerMask.NameToLayer(m_Vehicle.isEnemy ? "PlayerTank" : "EnemyTank");

                // Reach grows linearly over the first second of the burst and then stays at 9
                // units: at 0.5 s it reaches 4.5.
                m_Ratio = Mathf.Clamp01(m_TotalTime / 1f);
                // Sweeps a circle of radius 1 along the flame's right direction, collecting every
                // collider on the mask.
                m_RaycastHits = Physics2D.CircleCastAll(m_FlameTrans.position, 1, m_FlameTrans.right, m_Ratio * 9, m_LayerMask);

                Debug.DrawLine(m_FlameTrans.position, m_FlameTrans.position + m_Ratio * 9 * m_FlameTrans.right, Color.red);

                var burntVehicles = new HashSet<Vehicle>();
                for (int i = 0; i < m_RaycastHits.Length; ++i)
                {
                    var hit = m_RaycastHits[i];
                    if (hit.transform != null)
                    {
                        var vehicle = hit.transform.GetComponentInParent<Vehicle>();
                        // A target can appear in several hits, one per collider; the set damages
                        // it once.
                        if (vehicle != null && burntVehicles.Add(vehicle))
                        {
                            // Damage per physics step: damage 20 with a 0.02 s step takes 0.4 hp
                            // from each target per step.
                            vehicle.ReceiveDamage(m_Vehicle.bulletData.damage * Time.fixedDeltaTime);
                        }
                    }
                }

                // Time is advanced one physics step per WaitForFixedUpdate, so the duration is
                // counted in physics steps.
                m_TotalTime += Time.fixedDeltaTime;
                m_Current = new WaitForFixedUpdate();
                return true;
            }

            m_Vehicle.fxFlammer.gameObject.SetActive(false);
            if (m_AudioSource != null) m_AudioSource.Stop();
            return false;
        }

        public void Reset()
        {

        }
    }

    /// <summary>
    /// Missile volley. A countdown starting at perMissileTime fires a missile each time it reaches
    /// zero, for 4.5 × perMissileTime in all. With perMissileTime 0.2 and equal step sizes, the
    /// window is 0.9 s with missiles near 0.2, 0.4, 0.6 and 0.8 s. Only the first missile adds
    /// recoil and camera shake.
    /// </summary>
    public class ShootMissileRoutine : System.Collections.IEnumerator
    {
        public Vehicle m_Vehicle;
        private float m_Time;
        private float m_TotalTime;
        private float m_CannonRoutineTime;

        private object m_Current;
        private int m_Count = 0;
        private float m_AddAngle;

        public ShootMissileRoutine(Vehicle vehicle)
        {
            m_Vehicle = vehicle;
            m_TotalTime = vehicle.bulletData.perMissileTime * 4.5f;
            m_CannonRoutineTime = m_Vehicle.bulletData.perMissileTime;
            m_Count = 0;
            m_AddAngle = 0;
        }

        public object Current
        {
            get
            {
                return m_Current;
            }
        }
        //coroutine shoot missiles
        public bool MoveNext()
        {
            if (m_Time < m_TotalTime)
            {
                if (m_CannonRoutineTime <= 0)
                {
                    var recoil = m_Count < 1;
                    // Lerp with Random.value gives a value in [0, angleRandom]. It is added to the
                    // running offset, so each missile turns further from the previous one and the
                    // spread widens.
                    m_AddAngle += Mathf.Lerp(0, m_Vehicle.bulletData.angleRandom, Random.value);
                    var addAngle = Quaternion.Euler(0, 0, m_AddAngle);
                    m_Vehicle.ShootBullet(addAngle, recoil);
                    // Adding rather than assigning keeps any overshoot below zero, so the average
                    // interval stays at perMissileTime.
                    m_CannonRoutineTime += m_Vehicle.bulletData.perMissileTime;
                    m_Count++;
                }

                m_CannonRoutineTime -= Time.fixedDeltaTime;
                m_Time += Time.deltaTime;
                m_Current = new WaitForFixedUpdate();
                return true;
            }

            return false;
        }

        public void Reset()
        {

        }
    }

    /// <summary>
    /// Turns height into sorting: y = 2.37 gives 237, plus each element's authored order, so parts
    /// keep their relative layering.
    /// </summary>
    private void UpdateSpriteOrder()
    {
        int order = (int)(transform.position.y * 100);
        for (int i = 0; i < elements.Length; ++i)
        {
            if (elements[i].sprite != null)
            {
                elements[i].sprite.sortingOrder = order + elements[i].startOrder;
            }
        }
    }

    /// <summary>
    /// Floors hp at 0; Update then calls Die.
    /// </summary>
    public void ReceiveDamage(float damage)
    {
        hp -= damage;

        if (hp <= 0)
        {
            hp = 0;
        }
    }

    /// <summary>
    /// Clamped to [0, hpMax], so a negative amount can lower hp but never below 0.
    /// </summary>
    public void AddHeal(int added)
    {
        hp += added;
        hp = Mathf.Clamp(hp, 0, hpMax);
    }

    /// <summary>
    /// Each spark type is a single reused object: a later call moves it and restarts its timer, so
    /// only one spark of each kind shows at once. Each effect needs a TimeToLive component.
    /// </summary>
    public void SpawnSparks(Vector3 pos, bool hitGround = false)
    {
        if (hitGround)
        {
            if (fxGroundSpark)
            {
                fxGroundSpark.gameObject.SetActive(true);
                fxGroundSpark.GetComponent<TimeToLive>().ResetTime();
                fxGroundSpark.transform.position = pos;
            }
        }
        else
        {
            if (fxSpark)
            {
                fxSpark.gameObject.SetActive(true);
                fxSpark.GetComponent<TimeToLive>().ResetTime();
                fxSpark.transform.position = pos;
            }
        }
    }

    //death routine
    public virtual void Die()
    {
        if (m_State == State.Die)
        {
            return;
        }

        if (GunFireAudioSource != null)
        {
            GunFireAudioSource.Stop();
        }

        Singleton<SoundManager>.Instance.PlaySfx(SoundType.ExplosionDeep);
        if (this == Singleton<GameManager>.Instance.player)
        {
            Singleton<GameManager>.Instance.lastPlayerPos = transform.position;
            Singleton<GameManager>.Instance.CheckRevive();
            Time.timeScale = 0.2f;
            // WaitForSecondsRealtime is used so the delay is not stretched by the 0.2 time scale.
            StartCoroutine(ResetTimeScale(2));
        }
        else
        {
            Singleton<GameManager>.Instance.OnEnemyKilled();
        }

        // Set before the effects run, so a second call returns early and Update stops.
        m_State = State.Die;

        DetachElements(2.5f);

        // The fade uses scaled time and destroys the GameObject after 5 s.
        StartCoroutine(new FadeVehicleOut(this, 5));

        var explosionName = IsBoss() ? "Explosion2" : "Explosion";

        var explosion = PoolManager.Pools[Constant.POOL_OBJECTS].Spawn(explosionName);
        explosion.position = transform.position;

        explosion.rotation = Quaternion.Euler(new Vector3(-90, 0, 0));
        // The position is captured now; the fire appears 2 scaled seconds later even if the wreck
        // has moved.
        StartCoroutine(PlayFlameEffect(transform.position, 2.0f));
        SpawnItem();

        if (IsBoss())
        {
            Singleton<SoundManager>.Instance.PlaySfx(SoundType.StageClear);
        }

        // Only the three stored burst handles are stopped; cannon slide, muzzle animation, fade
        // and timers keep running.
        StopAllCoroutinesLogic();
    }

    private IEnumerator ResetTimeScale(float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        Time.timeScale = 1;
    }

    /// <summary>
    /// A stopped coroutine never reaches its own cleanup branch in MoveNext, so the gun sprite,
    /// muzzle effects and enemy gun sprites are reset here before stopping it.
    /// </summary>
    private void StopAllCoroutinesLogic()
    {
        if (SmallLogicRoutine != null)
        {
            if (gunSprite != null)
            {
                gunSprite.sprite = gunAnims[0];
            }

            fxSubMachine.gameObject.SetActive(false);
            if (enemyGunSprites != null)
            {
                for (int i = 0; i < enemyGunSprites.Length; i++)
                {
                    enemyGunSprites[i].gameObject.SetActive(false);
                }
            }

            StopCoroutine(SmallLogicRoutine);
        }

        if (FlameLogicRoutine != null)
        {
            fxFlammer.gameObject.SetActive(false);
            StopCoroutine(FlameLogicRoutine);
        }

        if (MissileRoutine != null)
        {
            StopCoroutine(MissileRoutine);
        }
    }

    /// <summary>
    /// Depends on the order of the enum: MineEnemy1 and every value declared after it count as a
    /// boss.
    /// </summary>
    public bool IsBoss()
    {
        return type >= VehicleType.MineEnemy1;
    }

    /// <summary>
    /// Hook for subclasses; the base class spawns nothing.
    /// </summary>
    protected virtual void SpawnItem()
    {
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so during the player's slow-motion death it takes longer in
    /// real time.
    /// </summary>
    private IEnumerator PlayFlameEffect(Vector3 pos, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        var effectName = IsBoss() ? "Flame2" : "Flame";
        var flame = PoolManager.Pools[Constant.POOL_OBJECTS].Spawn(effectName);
        flame.position = pos;
        flame.rotation = Quaternion.Euler(new Vector3(-90, 0, 0));
    }

    /// <summary>
    /// Turns the vehicle into loose debris. Each element with a rigidbody gets a random push: x
    /// within ±35, y from 150 up to 300, and torque within ±25, each times forceFactor and its
    /// mass. Scaling by mass gives light and heavy parts the same speed. With forceFactor 2.5 the
    /// upward force is 375 to 750 times the mass.
    /// </summary>
    public void DetachElements(float forceFactor)
    {
        for (int i = 0; i < elements.Length; ++i)
        {
            var ele = elements[i];
            if (ele != null && ele.rigidbody != null)
            {
                ele.rigidbody.simulated = true;
                // An element with a rigidbody must also have a collider.
                ele.collider.enabled = true;

                ele.rigidbody.AddForce(
                    new Vector2(-(Random.value - 0.5f) * 70, (Random.value + 1) * 150) * forceFactor * ele.rigidbody.mass
                );

                ele.rigidbody.AddTorque(
                    (Random.value - 0.5f) * 50 * forceFactor * ele.rigidbody.mass
                );

                // The Scrap layer sets debris apart from tank layers such as PlayerTank and
                // EnemyTank that the flame and small-bullet masks use.
                ele.rigidbody.gameObject.layer = LayerMask.NameToLayer("Scrap");
            }
        }

        if (character != null)
        {
            character.AddForce(Vector2.up * 150);
        }

        // The vehicle root must carry a Rigidbody2D. Turning it off stops the body from colliding
        // or moving while the parts fall.
        transform.GetComponent<Rigidbody2D>().simulated = false;

        if (chain)
        {
            chain.gameObject.SetActive(false);
        }
        if (healthBar != null)
        {
            healthBar.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Editor helper: anchors each joint at its wheel's local position, which matches this body's
    /// space only when wheels are direct children. It also applies break limits and suspension with
    /// a 90-degree axis, then refreshes wheelJoints.
    /// </summary>
    [ContextMenu("AutoConfigWheel")]
    public void AutoConfigWheel()
    {
        var joints = GetComponents<WheelJoint2D>();
        Debug.Log(joints.Length);
        for (int i = 0; i < joints.Length; i++)
        {
            var wheel = joints[i].connectedBody.transform;
            joints[i].anchor = new Vector2(wheel.localPosition.x, wheel.localPosition.y);
            joints[i].breakForce = breakForce;
            joints[i].breakTorque = breakTorque;

            joints[i].suspension = new JointSuspension2D()
            {
                dampingRatio = wheelSuspensionDampening,
                frequency = wheelSuspensionFrequency,
                angle = 90
            };
        }

        wheelJoints = GetComponents<WheelJoint2D>();
    }

    /// <summary>
    /// These wrappers need the Skill that RefreshData creates.
    /// </summary>
    public float PercentCooldown()
    {
        return m_Skill.PercentCooldown;
    }

    public bool ReadyAttack()
    {
        return m_Skill.Ready;
    }

    public bool InShooting()
    {
        return m_Skill.InShooting();
    }

    public void ActiveShoot()
    {
        var isSmallBullet = bulletType == Bullet.Type.SmallBullet;
        m_Skill.Active(isSmallBullet);
    }

    /// <summary>
    /// True until Die has run, including before Initialize.
    /// </summary>
    public bool IsAlive()
    {
        return m_State != State.Die;
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Fades every element and ragdoll sprite from opaque white to transparent over the duration,
    /// then destroys the vehicle. Sorting order -5 is set on each of them each frame so the wreck
    /// draws behind others, and any tint is replaced by white. With duration 5, at 2.5 s alpha is
    /// 0.5.
    /// </summary>
    public class FadeVehicleOut : System.Collections.IEnumerator
    {
        private Vehicle m_Vehicle;
        private float m_Duration;
        private float m_Timer;

        private object m_Current;


        public FadeVehicleOut(Vehicle vehicle, float duration)
        {
            m_Vehicle = vehicle;
            m_Duration = duration;
            m_Timer = 0;
        }

        object IEnumerator.Current
        {
            get
            {
                return m_Current;
            }
        }

        public bool MoveNext()
        {
            // The timer moves before the check, so the first frame is already slightly faded.
            m_Timer += Time.deltaTime;
            if (m_Timer < m_Duration)
            {
                for (int i = 0; i < m_Vehicle.elements.Length; ++i)
                {
                    var ele = m_Vehicle.elements[i];
                    if (ele.sprite != null)
                    {
                        ele.sprite.sortingOrder = -5;
                        ele.sprite.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), m_Timer / m_Duration);
                    }
                }

                for (int i = 0; i < m_Vehicle.ragdollRenderers.Length; i++)
                {
                    if (m_Vehicle.ragdollRenderers[i] != null)
                    {
                        m_Vehicle.ragdollRenderers[i].sortingOrder = -5;
                        m_Vehicle.ragdollRenderers[i].color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), m_Timer / m_Duration);
                    }
                }
                return true;
            }
            else
            {
                if (m_Vehicle != null)
                {
                    Destroy(m_Vehicle.gameObject);
                }
            }

            return false;
        }

        public void Reset()
        {

        }
    }
}
