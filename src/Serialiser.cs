using UnityEngine;

/// <summary>
/// Saves and loads int arrays in PlayerPrefs, one key per entry plus a length key.
/// </summary>
public class Serialiser
{
    public static void serialiseIntArray(string inKey, int[] inArray)
    {
        PlayerPrefs.SetInt(inKey + "_length", inArray.Length);
        for (int i = 0; i < inArray.Length; i++)
            PlayerPrefs.SetInt(inKey + "_" + i, inArray[i]);
    }

    /// <summary>
    /// Always returns inLength entries; those not stored read as inDefault.
    /// </summary>
    public static int[] loadIntArray(string inKey, int inLength, int inDefault)
    {
        int stored = PlayerPrefs.GetInt(inKey + "_length", 0);
        int[] ret = new int[inLength];
        for (int i = 0; i < inLength; i++)
            ret[i] = i < stored ? PlayerPrefs.GetInt(inKey + "_" + i, inDefault) : inDefault;
        return ret;
    }
}
