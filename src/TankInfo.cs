/*
 * Holds a tank type's shop data and its lowest and highest stats. GetStep blends between these two
 * stat sets using upgrade levels.
 */
using System;
using UnityEngine;

[Serializable]
public class TankInfo
{
    [Serializable]
    public struct TankData
    {
        public float    damage;
        public float    health;
        public float    acceleration;
        public float    maxSpeed;
        public float    brake;
        public float    cooldown;
    }

    public    string        name;
    public    string        description;
    public    int           priceCoin;
    public    float         priceMoney;
    public    float         gunRatio;
    public    float         armorRatio;
    public    float         engineRatio;
    public    TankData      min;
    public    TankData      max;
    
    /// <summary>
    /// Damage level drives damage and cooldown, armor drives health, and engine drives
    /// acceleration, speed and brake. Mathf.Lerp clamps, so levels above maxLevel give max. For
    /// example, damage 10 to 30 at level 2 of 4 gives 20.
    /// </summary>
    public    TankData      GetStep(int damageLevel, int armorLevel, int engineLevel, int maxLevel)
    {
        var step      = new TankData();
        step.damage   = Mathf.Lerp(min.damage, max.damage, (float)damageLevel /  maxLevel);
        step.cooldown = Mathf.Lerp(min.cooldown, max.cooldown, (float)damageLevel /  maxLevel);
        step.health   = Mathf.Lerp(min.health, max.health, (float)armorLevel /  maxLevel);
        step.acceleration= Mathf.Lerp(min.acceleration, max.acceleration, (float)engineLevel /  maxLevel);
        step.maxSpeed = Mathf.Lerp(min.maxSpeed, max.maxSpeed, (float)engineLevel /  maxLevel);
        step.brake    = Mathf.Lerp(min.brake, max.brake, (float)engineLevel /  maxLevel);
        return         step;
    }
}
