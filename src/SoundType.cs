public enum SoundType
{
    Click,
    UIWhoosh,
    Unlock,
    UpgradeGun,
    UpgradeArmor,
    UpgradeEngine,
    UpgradeAll,
    ShootCannon,
    MiniGunFire,
    FlameThrower,
    GunReady,
    ExplosionHit,
    ExplosionDeep,
    CollectCoin,
    CollectItem,
    BossWarning,
    StageClear,
    Revive
}

public enum MusicType
{
    Music
}

/// <summary>
/// One entry of SoundManager's table: the clip played for a sound type.
/// </summary>
[System.Serializable]
public class Sound
{
    public SoundType type;
    public UnityEngine.AudioClip clip;
}

[System.Serializable]
public class Music
{
    public MusicType type;
    public UnityEngine.AudioClip clip;
}
