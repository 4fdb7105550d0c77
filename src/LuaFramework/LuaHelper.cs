/*
 * Returns the managers that Main registers with AppFacade, each looked up by the same string key
 * it was registered under and typed to its class, so code outside Base reaches the shared
 * instances.
 */
namespace LuaFramework
{
    /// <summary>
    /// The managers, for classes that do not derive from Base.
    /// </summary>
    public static class LuaHelper
    {
        public static DBManager GetDBManager()
        {
            return AppFacade.Instance.GetManager<DBManager>("DBManager");
        }

        public static PanelManager GetPanelManager()
        {
            return AppFacade.Instance.GetManager<PanelManager>("PanelManager");
        }

        public static TimerManager GetTimerManager()
        {
            return AppFacade.Instance.GetManager<TimerManager>("TimerManager");
        }

        public static ImageManger GetImageManager()
        {
            // The key is "ImageManager", as Main registers it, while the component's type is
            // spelled ImageManger; both must stay as they are for the lookup to match.
            return AppFacade.Instance.GetManager<ImageManger>("ImageManager");
        }

        public static GameManager GetGameManager()
        {
            return AppFacade.Instance.GetManager<GameManager>("GameManager");
        }

        public static LuaManager GetLuaManager()
        {
            return AppFacade.Instance.GetManager<LuaManager>("LuaManager");
        }
    }
}
