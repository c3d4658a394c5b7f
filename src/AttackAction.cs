/*
 * Runs an enemy's attack state. On entry the enemy stops. Each update it predicts where a shot
 * along the cannon's current direction would land; if the miss exceeds targetSize, it sends
 * "ToRight" when the player is nearer than 8 units and "ToLeft" when farther than aimSettings.max.
 * Cannon, missile and small-bullet enemies fire whenever ReadyAttack allows. Grenade enemies
 * instead run a timed sweep that turns the cannon from the turret's start rotation toward
 * m_MaxAngle over aimDuration, firing up to two shots on the way. Init must supply the enemy
 * before OnEnter or OnUpdate run.
 */
using Common.FSM;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class AttackAction : FSMAction
{
	protected Enemy m_Vehicle;

	protected Quaternion m_StartAngle;
	protected Quaternion m_MinAngle;
	protected Quaternion m_MaxAngle;
	protected Quaternion m_TargetAngle;

	protected float m_AimStartTime = 0f;
	/// <summary>
	/// Absolute Time.time values for the two grenade shots, filled in when a sweep begins.
	/// </summary>
	protected float[] m_ShootTime = new float[2];

	/// <summary>
	/// Index into m_ShootTime of the next grenade shot; once it reaches 2 the sweep fires no more.
	/// </summary>
	protected int m_CurrentShoot;

	/// <summary>
	/// True while a grenade sweep is running, so a later ReadyAttack cannot reset the angles and
	/// shot times partway through.
	/// </summary>
	protected bool m_BeginShoot;

	/// <summary>
	/// Sweep progress from 0 to 1, used as the Lerp factor for the cannon rotation.
	/// </summary>
	protected float m_Timer = 0;

	public AttackAction(FSMState owner) : base(owner)
	{
	}

	public void Init(Enemy vehicle)
	{
		m_Vehicle = vehicle;
	}

	public override void OnEnter()
	{
		m_Vehicle.SetSpeed(0);
	}

	public float GetCurrentShootTime()
	{
		// Valid only for m_CurrentShoot 0 or 1; OnUpdate checks that it is below 2 before calling.
		return m_ShootTime[m_CurrentShoot];
	}

	public override void OnUpdate()
	{
		var player = Singleton<GameManager>.Instance.player;
		var distance = Vector2.Distance(m_Vehicle.transform.position, player.transform.position);
		var direction = -m_Vehicle.cannon.right;

		var aimDirection = new Vector2(direction.x,direction.y);
		var sendVelocity = aimDirection * m_Vehicle.bulletData.speed;

		// The result is treated as a signed miss distance, and only its magnitude is compared with
		// targetSize.
		float hitDistance = m_Vehicle.PredictTrajectory(m_Vehicle.bulletPos.position, sendVelocity);
		if (Mathf.Abs(hitDistance) > m_Vehicle.targetSize)
		{
			if (distance < 8)
			{
				GetOwner().SendEvent("ToRight");
			}
			else if (distance > m_Vehicle.aimSettings.max)
			{
				GetOwner().SendEvent("ToLeft");
			}
		}

		if (m_BeginShoot == false && m_Vehicle.ReadyAttack() && m_Vehicle.bulletType == Bullet.Type.Grenade)
		{
			m_BeginShoot = true;

			m_StartAngle = m_Vehicle.turret.transform.rotation;
			// The limits are built relative to the hull rotation, so the sweep follows the
			// vehicle's tilt on slopes.
			m_MinAngle = m_Vehicle.transform.rotation * Quaternion.Euler(-Vector3.forward * m_Vehicle.angleSettings.min);
			m_MaxAngle = m_Vehicle.transform.rotation *  Quaternion.Euler(-Vector3.forward * m_Vehicle.angleSettings.max);
			m_TargetAngle = m_MaxAngle;
			// Sweep timing is reset only when angleSettings.range is non-zero; for example,
			// aimDuration 3 starting at t=10 schedules shots at t=11 and t=12.
			if (Mathf.Abs(m_Vehicle.angleSettings.range) > 0f)
			{
				// use a combination of transform and cannon turret angles to get the correct aim angle

				m_AimStartTime = Time.time;
				m_CurrentShoot = 0;
				m_ShootTime [0] = m_AimStartTime + m_Vehicle.aimDuration * 1/3f;
				m_ShootTime [1] = m_AimStartTime + m_Vehicle.aimDuration * 2/3f;
			}
		}
			
		if (m_Vehicle.bulletType == Bullet.Type.Cannon || m_Vehicle.bulletType == Bullet.Type.Missile)
		{
			if (m_Vehicle.ReadyAttack())
			{
				m_Vehicle.ActiveShoot();
			}
		}
		else if (m_Vehicle.bulletType == Bullet.Type.Grenade)
		{
			// Inside the sweep window the cannon turns; once the window has passed, m_BeginShoot
			// is cleared so the next ReadyAttack can start a new sweep.
			if (Time.time < m_AimStartTime + m_Vehicle.aimDuration)
			{
				m_Timer = (Time.time - m_AimStartTime) / m_Vehicle.aimDuration;
				m_Vehicle.cannon.rotation = Quaternion.Lerp(m_StartAngle, m_TargetAngle, m_Timer);
				// Fires at most once per frame, and each shot time is used once because the index
				// advances after firing.
				if (m_CurrentShoot < 2 && Time.time > GetCurrentShootTime ())
				{
					m_Vehicle.ActiveShoot();
					m_CurrentShoot++;
				}
			}
			else
			{
				m_BeginShoot = false;
			}
		}
		else if (m_Vehicle.bulletType == Bullet.Type.SmallBullet)
		{
			if (m_Vehicle.ReadyAttack())
			{
				m_Vehicle.ActiveShoot();
			}
		}
	}
}
