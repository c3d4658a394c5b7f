/*
 * Moves pooled projectiles and resolves each impact as an area blast. SetOwner picks the collision
 * layer and sprite from the firing vehicle. Launch places the bullet and sets its velocity from
 * the given BulletData, and Update keeps it facing its motion. The first trigger contact despawns
 * it, shakes the camera, and applies impulse and damage to vehicles inside damageRange, using the
 * BulletData from Launch and the owner from SetOwner.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// Per-shot settings. In this file speed scales the launch velocity, damageRange is the blast
/// radius, hitForce is the impulse size, and damage is dealt once to each vehicle hit.
/// </summary>
[System.Serializable]
public class BulletData
{
    private Bullet.Type type;
    public float angleRandom;
    public float damage = 20;
    public float damageRange = 1;
    public float recoil = 400;
    public float hitForce = 5f;
    public float shootDuration = 2;
    public float speed = 20;
    public float perMissileTime = 0.1f;
}
public class Bullet : MonoBehaviour
{
    public enum Type
    {
        Cannon,
        Grenade,
        SmallBullet,
        Missile,
        Flame
    }

    public Sprite[] spriteBullets;
    [HideInInspector]
    public Vehicle owner;
    protected BulletData m_BulletData;
    protected Rigidbody2D m_Rigidbody;
    protected bool m_Active;
    protected SpriteRenderer m_Sprite;

    private void Awake()
    {
        m_Rigidbody = GetComponent<Rigidbody2D>();
        m_Sprite = GetComponent<SpriteRenderer>();
        // Gives the impact code a default BulletData until Launch replaces it.
        m_BulletData = new BulletData();
    }

    public void SetOwner(Vehicle vehicle)
    {
        owner = vehicle;

		if (!Singleton<GameStateManager>.Instance.InGamePlay ()) {
			return;
		}

		// Bullets fired by the player and all other bullets go on separate layers, so the physics
		// layer settings can treat them differently.
		if (vehicle == Singleton<GameManager>.Instance.player) {
			gameObject.layer = LayerMask.NameToLayer ("PlayerBullet");
		} else {
            gameObject.layer = LayerMask.NameToLayer ("EnemyBullet");
        }

        if (spriteBullets.Length <= 0)
        {
            return;
        }

        // Bosses use the second sprite, so a bullet fired by a boss needs at least two entries in
        // spriteBullets.
        if (vehicle.IsBoss())
        {
            m_Sprite.sprite = spriteBullets[1];
        }
        else
        {
            m_Sprite.sprite = spriteBullets[0];
        }
    }

    public void Launch(Vector2 position, Quaternion rot, Vector2 direction, BulletData bulletData, Quaternion addAngle)
    {
        m_Active = true;
        m_BulletData = bulletData;
        transform.position = position;
        transform.rotation = rot;
        // addAngle rotates the direction before it is scaled. For example, direction (1,0) with a
        // 10° rotation and speed 20 gives about (19.7, 3.5).
        m_Rigidbody.velocity = addAngle * direction * bulletData.speed;
    }

    private void Update()
    {
        Vector2 velocity = m_Rigidbody.velocity;
        if (velocity.magnitude > 0)
        {
            // Atan2 gives the heading in degrees, so a velocity of (0,5) turns the sprite to 90°.
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Rad2Deg * Mathf.Atan2(velocity.y, velocity.x)));
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // m_Active makes only the first contact count, even if more triggers fire before the
        // despawn takes effect.
        if (!m_Active)
        {
            return;
        }

        m_Active = false;
        PoolManager.Pools[Constant.POOL_OBJECTS].Despawn(transform);

        if (!Singleton<GameStateManager>.Instance.InGamePlay())
        {
            return;
        }

        Singleton<SoundManager>.Instance.PlaySfx(SoundType.ExplosionHit);

        Transform hitTransform = PoolManager.Pools[Constant.POOL_OBJECTS].Spawn("Hit");
        // After Despawn the bullet's transform still holds the impact position, so the hit effect
        // is placed there.
        hitTransform.position = transform.position;
        
        LayerMask layerMask = 1 << LayerMask.NameToLayer("PlayerTank") 
            | 1 << LayerMask.NameToLayer("EnemyTank") 
            | 1 << LayerMask.NameToLayer("Character")
            | 1 << LayerMask.NameToLayer("Terrain");

        HashSet<Vehicle> otherVehicles = new HashSet<Vehicle>();
        
        // A cast with zero distance works as an overlap test: it returns every collider on these
        // layers within damageRange of the impact point.
        RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position, m_BulletData.damageRange, Vector2.up, 0, layerMask);
        foreach (RaycastHit2D hit in hits)
        {
            Vehicle vehicle = hit.transform.GetComponentInParent<Vehicle>();

            bool notExisted = false;

            Vector2 dir = hit.transform.position - transform.position;
            // Each collider hit adds shake, at half strength for bullets not fired by the player,
            // so blasts that hit many colliders shake harder.
            if (Singleton<GameManager>.Instance.player == owner )
            {
                Singleton<CameraManager>.Instance.Shake(dir.normalized, Singleton<CameraManager>.Instance.cameraShakeExplosion, 1);
            }
            else
            {
                Singleton<CameraManager>.Instance.Shake(dir.normalized, Singleton<CameraManager>.Instance.cameraShakeExplosion * 0.5f, 1);
            }

            if (vehicle != null )
            {
                // A vehicle with several colliders counts only once, because Add returns false for
                // repeats. Hits that are not vehicles never receive force.
                notExisted = otherVehicles.Add(vehicle);
            }

            if ( notExisted )
            {
                Vector2 direction = hit.transform.position - transform.position;
                Vector2 force = direction.normalized * m_BulletData.hitForce;
                if (hit.rigidbody != null)
                {
                    hit.rigidbody.AddForce(force, ForceMode2D.Impulse);
                }
            }
        }
        // Damage is dealt after the loop, so each vehicle takes m_BulletData.damage exactly once
        // per blast.
        foreach (Vehicle vehicle in otherVehicles)
        {
            vehicle.ReceiveDamage(m_BulletData.damage);
        }
    }
}
