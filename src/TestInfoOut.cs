using UnityEngine;

/// <summary>
/// Writes diagnostic details (such as where a parse failed) to the log.
/// </summary>
public static class TestInfoOut
{
    public static void SetOutInfo(string info)
    {
        Debug.Log("TestInfo: " + info);
    }
}
