/*
 * Runs a cooldown-driven vehicle skill. OnUpdate adds up time and marks the skill ready once the
 * cooldown has passed. Active fires the vehicle, restarts the cooldown and opens an active phase,
 * which OnUpdate closes after shootDuration. Initialize must run first.
 */
using UnityEngine;

public class Skill
{
    protected Vehicle m_Vehicle;
    
    protected float m_Cooldown;

    protected bool m_IsActiveSkill;
	public bool Ready {
		get { return m_IsReady; }
		set { m_IsReady = value; }
	}

	public bool IsActiveSkill {
		get { return m_IsActiveSkill; }
		set { m_IsActiveSkill = value; }
	}

	public float PercentCooldown {
		get {
			// Goes past 1 once m_Timer exceeds the cooldown, because the timer keeps growing; a
			// zero cooldown gives infinity or NaN rather than an exception.
			return m_Timer / m_Cooldown;
		}
	}

    protected bool m_IsReady;

    protected float m_ShootDuration;

    protected float m_Timer;
    protected float m_ShootTimer;

    public virtual void Initialize(Vehicle vehicle, float cooldown, float shootDuration = 0)
    {
        m_Timer = 0;
        // Starting the shoot timer past the duration keeps InShooting false until the skill first
        // becomes ready.
        m_ShootTimer = shootDuration+1;
        m_Vehicle = vehicle;
        m_Cooldown = cooldown;
        m_ShootDuration = shootDuration;
        m_IsReady = false;
        m_IsActiveSkill = false;
    }

    public virtual void OnUpdate(float dt)
    {
        m_Timer += dt;
		// The skill becomes ready only after the cooldown and only outside an active phase.
		if (!Ready && !IsActiveSkill && m_Timer > m_Cooldown)
 		{
            // Zeroing the shoot timer makes InShooting report true from the moment of readiness
            // whenever shootDuration is positive.
            m_ShootTimer = 0;
            Ready = true;
			if (m_Vehicle == Singleton<GameManager>.Instance.player)
			{
				Singleton<SoundManager>.Instance.PlaySfx(SoundType.GunReady, false);
			}
			return;
        }

		// The active phase ends once shootDuration has passed, and the cooldown restarts; past it,
		// InShooting stays false until the skill is ready again.
		if (IsActiveSkill) {
			// The active phase is timed with the frame's Time.deltaTime rather than the dt passed
			// in.
			m_ShootTimer += Time.deltaTime; 
			if (m_ShootTimer > m_ShootDuration) {
				Ready = false;
				IsActiveSkill = false;
				m_ShootTimer = m_ShootDuration + 1;
			}
		}
    }

    public virtual void Active(bool isReady = true)
    {
        // Resetting m_Timer makes the cooldown count from this activation.
        m_Timer = 0;
        m_Vehicle.Shoot(true);
        Ready = false;
        IsActiveSkill = true;
    }

    public bool InShooting()
    {
        return m_ShootTimer < m_ShootDuration;
    }
}
