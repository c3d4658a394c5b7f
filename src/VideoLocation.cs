/// <summary>
/// Where a rewarded video was asked for; its name is what analytics logs.
/// </summary>
public enum VideoLocation
{
    Revive,
    Reward
}
