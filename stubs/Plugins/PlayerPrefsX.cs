// Stand-in for the PlayerPrefsX plug-in (Profile): booleans and longs kept through PlayerPrefs.
using UnityEngine;

public static class PlayerPrefsX
{
    /// <summary>A missing key reads false.</summary>
    public static bool GetBool(string name)
    {
        return PlayerPrefs.GetInt(name, 0) == 1;
    }

    public static void SetBool(string name, bool value)
    {
        PlayerPrefs.SetInt(name, value ? 1 : 0);
    }

    /// <summary>A missing key reads 0.</summary>
    public static long GetLong(string key)
    {
        long value;
        return long.TryParse(PlayerPrefs.GetString(key, "0"), out value) ? value : 0;
    }

    public static void SetLong(string key, long value)
    {
        PlayerPrefs.SetString(key, value.ToString());
    }
}
