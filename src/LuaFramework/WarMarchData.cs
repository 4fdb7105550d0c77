using System.Collections.Generic;

namespace LuaFramework
{
    /// <summary>
    /// One march on the world map.
    /// </summary>
    public class WarMarchData
    {
    }

    /// <summary>
    /// The marches MarchManager was given.
    /// </summary>
    public class WarMarchDataManager
    {
        private List<WarMarchData> MarchList = new List<WarMarchData>();

        public void AddMarch(WarMarchData data)
        {
            MarchList.Add(data);
        }

        public void Reset()
        {
            MarchList.Clear();
        }
    }
}
