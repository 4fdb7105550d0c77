using UnityEngine;

/// <summary>
/// Maths and naming helpers shared by the scene scripts.
/// </summary>
public static class MathScr
{
    /// <summary>State ids of the soldiers' attack clips.</summary>
    public static int[] AtkAnimaArray;
    /// <summary>State ids of the builders' action clips.</summary>
    public static int[] ActAnimaArray;

    /// <summary>
    /// Fills the state id arrays from the animator state names.
    /// </summary>
    public static void InitAnimaHash()
    {
        AtkAnimaArray = new int[5];
        for (int i = 0; i < AtkAnimaArray.Length; i++)
            AtkAnimaArray[i] = StateHash("Attack" + i);
        ActAnimaArray = new int[4];
        for (int i = 0; i < ActAnimaArray.Length; i++)
            ActAnimaArray[i] = StateHash("Action" + i);
    }

    /// <summary>
    /// A state name's id; the same name gives the same id in every run.
    /// </summary>
    private static int StateHash(string name)
    {
        int hash = 0;
        foreach (char c in name)
            hash = hash * 31 + c;
        return hash;
    }

    /// <summary>
    /// Returns the object's path from its root ("a/b/c"); name gets the object's own name.
    /// </summary>
    public static string GetPath(Transform trans, out string name)
    {
        name = trans.name;
        string path = trans.name;
        for (Transform parent = trans.parent; parent != null; parent = parent.parent)
            path = parent.name + "/" + path;
        return path;
    }

    /// <summary>
    /// Seconds as hh:mm:ss; a negative time shows as 00:00:00.
    /// </summary>
    public static string FormatSconds(long seconds)
    {
        if (seconds < 0)
            seconds = 0;
        return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }

    /// <summary>
    /// Whether pos lies in the rect widened by margin on every side. The corners come in the
    /// order top-left, top-right, bottom-right, bottom-left.
    /// </summary>
    public static bool IsInRect(Vector2[] rect, Vector3 pos, float margin)
    {
        return pos.x >= rect[0].x - margin && pos.x <= rect[2].x + margin
            && pos.y <= rect[0].y + margin && pos.y >= rect[2].y - margin;
    }
}
