/*
 * Deserializes a JSON string into a requested type with the JsonFx reader; on failure it records
 * in static fields where parsing stopped and the last string read, logs both, and returns the
 * type's default value.
 */
using System;

public class JsonParser
{
    public static int lastIndex = 0;
    public static string lastString = string.Empty;
    public static T Parse<T>(string str, out bool suc)
    {
        // Reset first so the static fields describe only the latest call.
        lastIndex = 0;
        lastString = string.Empty;
        var jreader = new Pathfinding.Serialization.JsonFx.JsonReader(str);
        suc = true;
        try
        {
            return (T)jreader.Deserialize(0, typeof(T));
        }
        catch (Exception)
        {
            lastIndex = jreader.GetParsingIndex();
            lastString = jreader.getLastString();
            TestInfoOut.SetOutInfo(lastIndex.ToString());
            TestInfoOut.SetOutInfo(lastString);
            Debuger.LogError(lastString);
            suc = false;
            return default(T);
        }
    }

    public static T Parse<T>(string str)
    {
        // Discards the success flag, so a failed parse is indistinguishable from a default result.
        return Parse<T>(str, out _);
    }
}
