/*
 * Tank turns four choices into a wired tank. The enemy flag picks the layer and a facing sign that
 * mirrors every x offset. The type picks boss scale and damage, and isUI turns off physics for the
 * garage display. The weapon fills in the bullet data and any extra gun or flame effects, and
 * enemies also get aiming ranges. Shared factories from the other part of the class build every
 * piece.
 */
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Builds every tank, the player's, an enemy's, a boss's or the garage's display tank, from its
    /// weapon kind and type: a body with a solid collider and a Rigidbody2D, two wheel joints, the
    /// turret, cannon and bullet position, the track, the health bar, the parts that fly off when it
    /// dies (not simulated until then) and the effects its weapon uses. A tank with no parent is a
    /// prefab.
    /// </summary>
    public static GameObject Tank(string name, Bullet.Type weapon, VehicleType type, bool enemy, bool isUI = false, Transform parent = null)
    {
        // The layer decides which bullets pass through the tank, following the rules Register
        // sets.
        var go = Go(name, parent, enemy ? "EnemyTank" : "PlayerTank");
        if (parent == null)
            go.AsPrefab();
        // Types from MineEnemy1 on count as bosses; BuildGame builds its boss prefabs from types
        // 30 and up.
        bool boss = type >= VehicleType.MineEnemy1;
        // dir is 1 for players and -1 for enemies, flipping each offset: bulletPos ends up at x
        // 1.5 for a player and -1.5 for an enemy.
        float dir = enemy ? -1 : 1;
        if (boss)
            go.transform.localScale = new Vector3(1.5f, 1.5f, 1);

        var body = go.AddComponent<Rigidbody2D>();
        body.mass = 10;
        // Display tanks keep their body but don't simulate it, so they don't fall or collide in
        // the garage.
        body.simulated = !isUI;
        go.AddComponent<BoxCollider2D>().size = new Vector2(2, 1.2f);
        var vehicle = enemy ? go.AddComponent<Enemy>() : go.AddComponent<Vehicle>();
        vehicle.isEnemy = enemy;
        vehicle.bulletType = weapon;
        vehicle.type = type;
        vehicle.isUI = isUI;
        vehicle.followTransform = go.transform;

        var hull = SpriteGo("hull", go.transform, Vector3.zero, 2, 1);
        vehicle.chain = Go("chain", go.transform).AddComponent<Chain>();
        vehicle.chain.transform.localPosition = new Vector3(0, -0.5f, 0);
        vehicle.wheelJoints = new WheelJoint2D[2];
        for (int i = 0; i < 2; i++)
        {
            // The wheels sit at x -0.6 and 0.6 under the chain, which is 0.5 lower. The joint
            // anchors use the same x at y -0.5, so each joint meets its wheel.
            var wheel = SpriteGo("wheel" + i, vehicle.chain.transform, new Vector3(-0.6f + 1.2f * i, 0, 0), 0.5f, 0.5f);
            var wheelBody = wheel.gameObject.AddComponent<Rigidbody2D>();
            wheelBody.simulated = false;
            var joint = go.AddComponent<WheelJoint2D>();
            joint.connectedBody = wheelBody;
            joint.anchor = new Vector2(-0.6f + 1.2f * i, -0.5f);
            vehicle.wheelJoints[i] = joint;
        }

        var turretSprite = SpriteGo("turret", go.transform, new Vector3(0, 0.4f, 0), 1, 0.5f);
        vehicle.turret = turretSprite.gameObject.AddComponent<Rigidbody2D>();
        vehicle.turret.simulated = false;
        var turretCollider = turretSprite.gameObject.AddComponent<BoxCollider2D>();
        turretCollider.size = new Vector2(1, 0.5f);
        // The turret collider starts disabled and its body unsimulated; both are held in elements
        // below with the turret sprite.
        turretCollider.enabled = false;
        vehicle.cannon = Go("cannon", turretSprite.transform).transform;
        vehicle.cannon.localPosition = new Vector3(0.5f * dir, 0, 0);
        // Shells leave at 15 degrees up; the machine gun and the flame fire straight ahead.
        bool directFire = weapon == Bullet.Type.SmallBullet || weapon == Bullet.Type.Flame;
        vehicle.cannon.localRotation = Quaternion.Euler(0, 0, directFire ? 0 : 15 * dir);
        vehicle.bulletPos = Go("bulletPos", vehicle.cannon).transform;
        vehicle.bulletPos.localPosition = new Vector3(1.5f * dir, 0, 0);
        vehicle.character = Go("character", go.transform).AddComponent<Rigidbody2D>();
        vehicle.character.simulated = false;
        // Hull and turret are the two elements; only the turret brings its own body and collider.
        vehicle.elements = new[]
        {
            new VehicleElement { sprite = hull },
            new VehicleElement { rigidbody = vehicle.turret, collider = turretCollider, sprite = turretSprite }
        };

        vehicle.healthBar = Go("healthBar", go.transform).AddComponent<HealthBar>();
        // The health bar floats 1.3 above the tank's origin, and its fill sprite is 1.5 by 0.2.
        vehicle.healthBar.transform.localPosition = new Vector3(0, 1.3f, 0);
        vehicle.healthBar.spriteFill = SpriteGo("fill", vehicle.healthBar.transform, Vector3.zero, 1.5f, 0.2f);
        vehicle.healthBar.blinkHealth = true;

        vehicle.fxShoot = Fx("fxShoot", vehicle.cannon, new Vector3(1.5f * dir, 0, 0));
        vehicle.fxDust = Fx("fxDust", go.transform, new Vector3(-dir, -0.6f, 0));
        // Only the two spark effects get a TimeToLive, of 0.3.
        vehicle.fxSpark = Fx("fxSpark", go.transform, Vector3.zero, 0.3f);
        vehicle.fxGroundSpark = Fx("fxGroundSpark", go.transform, Vector3.zero, 0.3f);
        vehicle.shootingSprite = SpriteGo("shootingSprite", vehicle.cannon, new Vector3(1.6f * dir, 0, 0));
        vehicle.shootingSprite.gameObject.SetActive(false);
        vehicle.shootingAnims = new[] { Art("shoot0"), Art("shoot1"), Art("shoot2") };

        var data = vehicle.bulletData;
        // Defaults before the weapon switch: speed 15 for enemies and 20 for players; damage 20
        // for a boss, 10 for other enemies and 35 for players.
        data.speed = enemy ? 15 : 20;
        data.damage = boss ? 20 : enemy ? 10 : 35;
        data.damageRange = 1.5f;
        data.shootDuration = 0.5f;
        // Cannon and Grenade keep the defaults. Missile and Flame override damage for every owner:
        // an enemy or boss missile deals 5, a player's 15, and any flame 60.
        switch (weapon)
        {
            case Bullet.Type.SmallBullet:
                data.shootDuration = 1.5f;
                vehicle.fxSubMachine = Fx("fxSubMachine", vehicle.cannon, new Vector3(1.5f * dir, 0, 0));
                vehicle.gunSprite = SpriteGo("gunSprite", vehicle.cannon, new Vector3(dir, 0, 0));
                vehicle.gunAnims = new[] { Art("gun0"), Art("gun1") };
                if (enemy)
                {
                    var enemyGun = SpriteGo("enemyGun", vehicle.cannon, new Vector3(dir, 0, 0));
                    // Only enemies get this extra gun sprite, and it starts hidden.
                    enemyGun.gameObject.SetActive(false);
                    vehicle.enemyGunSprites = new[] { enemyGun };
                }
                break;
            case Bullet.Type.Missile:
                data.shootDuration = 1;
                data.damage = enemy ? 5 : 15;
                data.angleRandom = 5;
                break;
            case Bullet.Type.Flame:
                data.shootDuration = 2;
                data.damage = 60;
                vehicle.fxFlammer = Fx("fxFlammer", vehicle.cannon, new Vector3(1.5f * dir, 0, 0));
                break;
        }

        var enemyAI = vehicle as Enemy;
        // Only tanks built with enemy true carry an Enemy component, so players and display tanks
        // skip this block.
        if (enemyAI != null)
        {
            // The boss's cannon sits higher and further out, so its shells land farther off.
            enemyAI.aimSettings = new FloatRange(1, boss ? 25 : 15);
            enemyAI.targetSize = 3;
            enemyAI.eyeRange = 30;
            if (weapon == Bullet.Type.Grenade)
            {
                // Grenade enemies also get an angle range of 0 to 30 and an aim duration of 3.
                enemyAI.angleSettings = new FloatRange(0, 30);
                enemyAI.aimDuration = 3;
            }
        }
        if (isUI)
            go.AddComponent<VehicleUI>();
        return go;
    }
}
