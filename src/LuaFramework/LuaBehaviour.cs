using System;
using UnityEngine;

namespace LuaFramework {
    /// <summary>
    /// A panel made by PanelManager. Its Lua table has the panel's name; the object itself is
    /// shown, hidden and freed from here.
    /// </summary>
    public class LuaBehaviour : MonoBehaviour {

        /// <summary>
        /// Shows the panel on top of its siblings.
        /// </summary>
        public void Enable() {
            gameObject.SetActive(true);
            transform.SetAsLastSibling();
        }

        public void Disable() {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Tells the panel's Lua table that it closes, then hides it.
        /// </summary>
        public void CloseUI() {
            Util.CallMethod(name, "CloseUI");
            Disable();
        }

        public void Free() {
            Destroy(gameObject);
        }

        /// <summary>
        /// The type the panel's Lua table gives from GetUIType; 0 when it gives none. A panel of
        /// type 1 stays open under the next one.
        /// </summary>
        public int GetUIType() {
            object[] ret = Util.CallMethod(name, "GetUIType");
            return ret == null || ret.Length == 0 ? 0 : Convert.ToInt32(ret[0]);
        }
    }
}
