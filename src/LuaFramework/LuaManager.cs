using LuaInterface;

namespace LuaFramework
{
    /// <summary>
    /// Holds the Lua state. The game's Lua scripts are plain files in the folder AppConst.LuaPath.
    /// </summary>
    public class LuaManager : Base
    {
        public LuaState lua;

        /// <summary>
        /// The scripts are read from AppConst.LuaPath, so there are no Lua bundles to load first:
        /// the start goes straight on.
        /// </summary>
        public void InitLuaBundle()
        {
            gamemager.StartCheckUpdate();
        }

        /// <summary>
        /// Makes a new state with the standard libraries; require finds the scripts in AppConst.LuaPath,
        /// and the wrapped C# classes are registered.
        /// </summary>
        public void InitStart()
        {
            Close();
            lua = new LuaState();
            lua.AddSearchPath(AppConst.LuaPath);
            LuaFramework_MarchManagerWrap.Register(lua);
            UIUnlockanimaWrap.Register(lua);
        }

        /// <summary>
        /// Runs the game's main script, Main.lua, and then its function Main.
        /// </summary>
        public void RunGameLua()
        {
            DoFile("Main");
            Util.CallGlobalMethod("Main");
        }

        /// <summary>
        /// Runs name.lua from AppConst.LuaPath. A missing file or a Lua error is logged and the game
        /// carries on.
        /// </summary>
        public void DoFile(string name)
        {
            lua.DoFile(AppConst.LuaPath + "/" + name + ".lua");
        }

        public void Close()
        {
            if (lua != null)
            {
                lua.Dispose();
                lua = null;
            }
        }
    }
}
