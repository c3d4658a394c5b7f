/// <summary>
/// Player tanks are 0 to 4, enemies start at 10 in the order of Enemies.json and bosses at 30 in
/// the order of Bosses.json; Vehicle.IsBoss counts everything from MineEnemy1 on as a boss.
/// </summary>
public enum VehicleType
{
    Tank1 = 0,
    Tank2 = 1,
    Tank3 = 2,
    Tank4 = 3,
    Tank5 = 4,

    Enemy1 = 10,
    Enemy2 = 11,
    Enemy3 = 12,
    Enemy4 = 13,
    Enemy5 = 14,

    MineEnemy1 = 30,
    MineEnemy2 = 31
}
