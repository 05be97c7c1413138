using UnityEngine;

/// <summary>
/// Saves and loads int arrays in PlayerPrefs, each as one comma-separated string under its key.
/// </summary>
public class Serialiser
{
    public static void serialiseIntArray(string inKey, int[] inArray)
    {
        PlayerPrefs.SetString(inKey, string.Join(",", inArray));
    }

    /// <summary>
    /// Always returns inLength entries; those not stored (or unreadable) read as inDefault.
    /// </summary>
    public static int[] loadIntArray(string inKey, int inLength, int inDefault)
    {
        string[] stored = PlayerPrefs.GetString(inKey, "").Split(',');
        int[] ret = new int[inLength];
        for (int i = 0; i < inLength; i++)
        {
            if (i >= stored.Length || !int.TryParse(stored[i], out ret[i]))
                ret[i] = inDefault;
        }
        return ret;
    }
}
