/// <summary>
/// Holds game-wide constants and the IAP pack tables. IAP_PACK_NAMES and IAP_PACK_COIN_RECEIVES are
/// parallel arrays, so GetIAPCoinReceive returns the coins at the matching index. For example,
/// "PACK03" gives 20000, and an unknown pack name gets the first pack's 5000.
/// </summary>
public class GameSettings
{
    public static readonly string[] IAP_PACK_NAMES = new string[]{
        "PACK01", "PACK02", "PACK03","PACK04"
    };
    public static readonly int[] IAP_PACK_COIN_RECEIVES = new int[]{
        5000, 8500, 20000,50000
    };

    public static int GetIAPCoinReceive(string pack)
    {
        int coinReceived = IAP_PACK_COIN_RECEIVES[0];

        for (int i = 0; i < IAP_PACK_NAMES.Length; i++ )
        {
            if (pack == IAP_PACK_NAMES[i])
            {
                coinReceived = IAP_PACK_COIN_RECEIVES[i];
            }
        }

        return coinReceived;
    }

    //--Game
    public const int NUM_VEHICLE = 5;
    public const int NUM_MAP = 3;
    public const int MAX_PLAYER_LEVEL = 15;
    public const int MAX_ENEMY_LEVEL = 5;
    public const float DISCOUNT_MAX = 0.3f;
    public const int COIN_REWARD = 100;
}
