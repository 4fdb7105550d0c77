namespace LuaFramework
{
    /// <summary>
    /// Caches of the current world map.
    /// </summary>
    public class CacheManager : Base
    {
        /// <summary>
        /// Called when the game is reset. The world map keeps no data between visits, so there
        /// is nothing to clear.
        /// </summary>
        public void ClearCurMapData()
        {
        }
    }
}
