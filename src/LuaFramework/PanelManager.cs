/*
 * Keeps a stack of Lua-driven UI panels, loads their prefabs from asset bundles and tracks which
 * panel is current. Bundle requests go through dbmager.SetDBCtr; each callback starts a coroutine
 * that loads the asset asynchronously, instantiates it, and hands the result to a callback or to
 * the Lua function CallPanelFinish in panel_create. PushPanel is the main entry. It ignores a
 * repeat of the current panel or of one still being created. It then reuses a stacked panel,
 * reactivates a same-named child under the target root, or falls through CreatePanel to createui,
 * which adds a LuaBehaviour and pushes it. Effect prefabs are cached separately in ObjPreList, and
 * most loaders schedule a bundle release through TimerManager after use.
 */
namespace LuaFramework {
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 界面管理器
    /// </summary>
    public class PanelManager : Base
    {
        /// <summary>
        /// Cache for the Parent property, found lazily by tag; Reset sets it back to null so the
        /// lookup runs again.
        /// </summary>
        private Transform parent;
        /// <summary>
        /// The top is the panel pushed or stuck most recently. Lookups such as GetUI walk from top
        /// to bottom, so when two entries share a name the upper one wins.
        /// </summary>
        Stack<LuaBehaviour> _panelStack = new Stack<LuaBehaviour>();  //界面所有子对象的堆栈,堆栈栈顶sibling置顶
        /// <summary>
        /// Names whose bundle load or instantiation is in flight. PushPanel refuses a second
        /// request for a name in here, and the create paths remove it again so the name can be
        /// pushed later.
        /// </summary>
        List<string> WaitToCreateList = new List<string>(); //正在创建的界面列表
        /// <summary>
        /// Read by key in GetConfig; OnDestroy and Reset empty it.
        /// </summary>
        Dictionary<string, byte[]> ConfigList = new Dictionary<string, byte[]>();//所有的资源列表配置文件
        /// <summary>
        /// Prefab cache keyed by asset name, filled by preEffectAB and createroot. A later load of
        /// the same name overwrites the earlier entry, and GetEffectObj serves hits without
        /// requesting a bundle.
        /// </summary>
        Dictionary<string, GameObject> ObjPreList = new Dictionary<string, GameObject>();//需要被预先加载的资源 特效使用预先加载 加快显示
        /// <summary>
        /// Used as a set, and the byte value is ignored. Panels named here are skipped by
        /// CheckUIActive and CloseAllUI, and PushPanel does not disable them when switching.
        /// </summary>
        Dictionary<string, byte> MainUiList = new Dictionary<string, byte>();   //主界面UI 不需要被记录到界面堆栈
        /// <summary>
        /// Set by PushPanel, createui and AddPanelToStack, and compared by name so that a push of
        /// the panel already shown is ignored.
        /// </summary>
        LuaBehaviour panelCur = null;

        public PanelManager()
        {
            
        }

        /// <summary>
        /// Looks up the object tagged GuiCamera and caches its transform. If none exists it returns
        /// null and searches again on the next access.
        /// </summary>
        Transform Parent
        {
            get
            {
                if (parent == null)
                {
                    var go = GameObject.FindWithTag("GuiCamera");
                    if (go != null)
                    {
                        parent = go.transform;
                    }                   
                }
                return parent;
            }
        }

        /// <summary>
        /// Also called from Reset after MainUiList is replaced. Dictionary.Add throws on a
        /// duplicate key, so this must only run against an empty MainUiList.
        /// </summary>
        private void Awake()
        {
            //记录主界面 
            MainUiList.Add("panel_main", 1);
            MainUiList.Add("panel_bottom_group", 1);
            MainUiList.Add("panel_world", 1);
            MainUiList.Add("panel_progresslist", 1);
            MainUiList.Add("panel_clickbutton", 1);
            MainUiList.Add("panel_cityeffect", 1);
            MainUiList.Add("tips", 1);
            MainUiList.Add("panel_reward", 1);
            MainUiList.Add("panel_server_notice", 1);
            MainUiList.Add("broadcast", 1);

           
        }

        /// <summary>
        /// True as soon as one stacked panel is active and is not a main panel. For example, a
        /// stack with only panel_main active gives false.
        /// </summary>
        public bool CheckUIActive()
        {
            foreach (LuaBehaviour lb in _panelStack)
            {
                if (lb.gameObject.activeSelf && !MainUiList.ContainsKey(lb.name))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// str names one panel to leave open. With the default empty string, every active non-main
        /// panel gets CloseUI. Afterwards SetWorldActive is called with all four flags true,
        /// whatever was closed.
        /// </summary>
        public void CloseAllUI(string str = "")
        {
            foreach (LuaBehaviour lb in _panelStack)
            {
                if (lb.name == str)
                { continue; }
                if (lb.gameObject.activeSelf && !MainUiList.ContainsKey(lb.name))
                {
                    lb.CloseUI();
                }
            }
            gamemager.SetWorldActive(true, true, true, true);
        }

        ///预先加载特效AB包
        public void preEffectAB(string strAB)
        {
            // Once the bundle arrives, every GameObject asset in it is cached by name. A null
            // bundle or null asset array returns silently. Unlike createroot, the prefabs are
            // stored without being deactivated.
            dbmager.SetDBCtr(DBCtrlType.Type_Get, strAB, null, null, delegate(AssetBundle ab)
            {
                if(ab == null)
                {
                    return;
                }
                GameObject[] obj = ab.LoadAllAssets<GameObject>();
                if(obj == null)
                {
                    return;
                }
                for (int i = 0; i < obj.Length; ++i)
                {
                    // Overwrites an existing entry so the newest load wins, instead of Add
                    // throwing on a repeated name.
                    if (ObjPreList.ContainsKey(obj[i].name))
                    {
                        ObjPreList[obj[i].name] = obj[i];
                    }
                    else
                    {
                        ObjPreList.Add(obj[i].name, obj[i]);
                    }
                }
            }, true);
        }

        /// <summary>
        /// A cache hit answers synchronously. Otherwise the bundle is loaded, all its GameObjects
        /// are cached via createroot, and then call runs. On a null bundle only a log is written
        /// and call is not invoked.
        /// </summary>
        public void GetEffectObj(string strAB,string strName,System.Action<GameObject> call)
        {
            if(ObjPreList.ContainsKey(strName))
            {
                if (call != null)
                {
                    call(ObjPreList[strName]);
                }
                return;
            }
            dbmager.SetDBCtr(DBCtrlType.Type_Get, strAB, null, null, delegate(AssetBundle ab)
            {
                if (ab == null)
                {
                    Util.Log(strName + " is Load fail", true);
                    return;
                }
                StartCoroutine(createroot(strAB, strName, ab, call));
            }, true);
        }

        /// <summary>
        /// 获取当前界面
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        public LuaBehaviour GetUI(string strName)
        {
            // Walks from top to bottom and returns the first panel whose GameObject name matches,
            // or null.
            foreach (LuaBehaviour element in _panelStack)
            {
                if (element.name == strName)
                    return element;
            }
            return null;
        }
        /// <summary>
        /// 删除界面
        /// </summary>
        /// <param name="strName"></param>
        public void RemoveUI(string strName)
        {
            // Stack has no removal from the middle, so entries are popped into a temporary stack,
            // matches are skipped, and the rest are popped back. The double reversal restores the
            // original order. Every match is freed and its bundle released: top to bottom [A,B,A]
            // with A gives [B].
            Stack<LuaBehaviour> panelStack = new Stack<LuaBehaviour>();
            while (_panelStack.Count > 0)
            {
                var panel = _panelStack.Pop();
                if (panel.name.Equals(strName))
                {
                    dbmager.RemoveBundle(panel.name);
                    panel.Free();
                    continue;
                }
                panelStack.Push(panel);
            }
            _panelStack.Clear();

            while (panelStack.Count > 0)
            {
                _panelStack.Push(panelStack.Pop());
            }
        }
        /// <summary>
        /// 将当前对象置顶
        /// </summary>
        /// <param name="element"></param>
        private void StickElement(LuaBehaviour element)
        {
            // Uses the same pop-and-restore technique to move element to the top. Top to bottom
            // [A,B,C] sticking B: A goes to temp, B is dropped, C goes to temp; restoring gives
            // [A,C], and pushing B gives [B,A,C].
            if (element == null) return;
            Stack<LuaBehaviour> panelStack = new Stack<LuaBehaviour>();
            while (_panelStack.Count > 0)
            {
                // Compares references, so a different panel with the same name stays where it is.
                if (_panelStack.Peek() != element)
                {
                    panelStack.Push(_panelStack.Pop());
                }
                else
                {
                    _panelStack.Pop();
                }
            }
            _panelStack.Clear();

            while (panelStack.Count > 0)
            {
                _panelStack.Push(panelStack.Pop());
            }
            // If element was not in the stack, it is simply added on top.
            _panelStack.Push(element);
        }
        //清理所有的资源
        public void ClearAllUI()
        {
            // Frees each panel, top first, and releases the bundle named after it.
            while (_panelStack.Count > 0)
            {
                var panel = _panelStack.Pop();
                dbmager.RemoveBundle(panel.name);
                panel.Free();
            }
            _panelStack.Clear();
        }
    
        /// <summary>
        /// Frees only panels whose direct parent is gamemager.OtherRoot and keeps the others in
        /// their original order. Panels nested deeper under that root are kept.
        /// </summary>
        public void ClearFunctionUI()
        {
            Stack<LuaBehaviour> panelStack = new Stack<LuaBehaviour>();
            while (_panelStack.Count > 0)
            {
                var panel = _panelStack.Pop();
                if (panel.transform.parent == gamemager.OtherRoot)
                {
                    dbmager.RemoveBundle(panel.gameObject.name);
                    panel.Free();
                    continue;
                }
                panelStack.Push(panel);
            }
            _panelStack.Clear();

            while (panelStack.Count > 0)
            {
                _panelStack.Push(panelStack.Pop());
            }
        }
        /// <summary>
        /// 释放栈顶界面并压入新界面
        /// </summary>
        /// <param name="strName"></param>
        public void ReplacePanel(string strName,int nFun)
        {
            // Needs at least one stacked panel. The top panel is popped and freed without a
            // RemoveBundle call, panelCur is cleared, and the normal push path follows, so all of
            // PushPanel's checks apply to strName.
            if (_panelStack.Count < 1)
            {
                Util.Log("_panelStack is null, don't can replace Panel", true);
                return;
            }
            
            // Checked before popping, so replacing the current panel with itself leaves the stack
            // untouched.
            if (panelCur != null && strName == panelCur.name)
            {
                Util.Log(strName + " is current interface", true);
                return;
            }
            var topPanel = _panelStack.Pop();
            topPanel.Free();
            panelCur = null;
            PushPanel(strName, nFun);

        }

        /// <summary>
        /// 压入界面
        /// </summary>
        /// <param name="strName"></param>
        public void PushPanel(string strName, int nFun)
        {
            // The duplicate checks run before strName is recorded in WaitToCreateList. Each branch
            // below that ends without creating a panel removes the name again, and the create path
            // removes it when it finishes.
            if (panelCur != null && strName == panelCur.name)
            {
                Debuger.Log(strName + " is current interface");
                return;
            }

            if (WaitToCreateList.Contains(strName))
            {
                Util.Log("UI " + strName + "Is Creating! Wait!!", true);
                return;
            }
            WaitToCreateList.Add(strName);

            //关闭当前面板
            if (panelCur != null && panelCur.GetUIType() != 1 && !MainUiList.ContainsKey(strName) && !MainUiList.ContainsKey(panelCur.name))
            {
                // The previous panel is disabled only when its GetUIType() is not 1 and neither it
                // nor the new panel is a main panel. For example, opening panel_main over a window
                // leaves that window enabled.
                panelCur.Disable();
            }

            // Sources are tried in order: the stack, then a child of the target root, then a fresh
            // load.
            LuaBehaviour panel = GetUI(strName);
            if (panel == null)//没缓存
            {
                // Not stacked, so a child named strName is searched under the root for nFun. If
                // found it is only activated: it is neither pushed nor made current.
                Transform parenttrans = GetParentByIndex(nFun);
                parenttrans = Util.Get<Transform>(parenttrans, strName);
                if (parenttrans == null) //内存没有
                {
                    // Asynchronous. panelCur and the stack change only when createui finishes, and
                    // until then the name stays in WaitToCreateList.
                    CreatePanel(strName, nFun);
                }
                else  //内存有
                {
                    WaitToCreateList.Remove(strName);
                    parenttrans.gameObject.SetActive(true);
                }
            }
            else//有缓存
            {
                WaitToCreateList.Remove(strName);
                // The stacked panel becomes current, is enabled and is moved to the top.
                panelCur = panel;
                panel.Enable();
                StickElement(panelCur);

            }
        }

        /// <summary>
        /// Loads the asset that has the bundle's own name, instantiates it, and passes it, or null
        /// on failure, to CallPanelFinish with nFun. The instance is not pushed onto the stack.
        /// Bundle release is deferred 10 TimerManager units, with strAB as the timer argument.
        /// </summary>
        IEnumerator createObj(string strAB, AssetBundle ab, int nFun)
        {
            if (ab == null)
            { yield break; }
            AssetBundleRequest request = ab.LoadAssetAsync<GameObject>(strAB);
            yield return request;

            if (request == null || request.asset == null)
            {
                Util.CallMethod("panel_create", "CallPanelFinish", nFun, null); 
                yield break;
            }
            var pre = request.asset;
            GameObject go = Instantiate(pre) as GameObject;
            Util.CallMethod("panel_create", "CallPanelFinish", nFun, go);

            TimerManager.Add(10, delegate(object p)
            {
                dbmager.RemoveBundle((string)p);
            }, strAB);
            yield return 0;
        }

        /// <summary>
        /// Loads all GameObjects of the bundle, deactivates the prefab assets themselves, caches
        /// them by name, then answers call with the one named strname or with null.
        /// </summary>
        IEnumerator createroot(string strAB, string strname, AssetBundle ab, System.Action<GameObject> call)
        {
            if (ab == null)
            { yield break; }
            AssetBundleRequest request = ab.LoadAllAssetsAsync<GameObject>();
            yield return request;

            if (request == null || request.allAssets == null)
            {
                if (call != null)
                {
                    call(null);
                }
                Util.Log(strname + " is load fail!!", true);
                yield break;
            }
            for (int i = 0; i < request.allAssets.Length; ++i)
            {
                // The direct cast relies on LoadAllAssetsAsync<GameObject> returning only
                // GameObjects.
                var obj = (GameObject)request.allAssets[i];
                obj.SetActive(false);
                if (ObjPreList.ContainsKey(request.allAssets[i].name))
                {
                    ObjPreList[request.allAssets[i].name] = obj;
                }
                else
                {
                    ObjPreList.Add(request.allAssets[i].name, obj);
                }
            }
            if (ObjPreList.ContainsKey(strname))
            {
                if (call != null)
                {
                    call(ObjPreList[strname]);
                }
            }
            else
            if (call != null)
            {
                call(null);
            }
            TimerManager.Add(10, delegate(object p)
            {
                dbmager.RemoveBundle((string)p);
            }, strAB);
            yield return 0;
        }


        /// <summary>
        /// 加载建设面板
        /// </summary>
        /// <param name="strAB"></param>
        /// <param name="call"></param>
        public void LoadCityBuildBoard(string strAB, System.Action<GameObject> call)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, strAB, null, null, delegate(AssetBundle ab)
            {
                if (ab == null)
                {
                    Util.Log(strAB + "is load Faile", true);
                    return;
                }
                StartCoroutine(createbuildboard(strAB, ab, call)); 
            }, true);
        }

        /// <summary>
        /// The async request is started inside try/catch and awaited afterwards, because C# does
        /// not allow yield return inside a try block that has a catch clause.
        /// </summary>
        IEnumerator createbuildboard(string strAB, AssetBundle ab, System.Action<GameObject> call)
        {
            if (ab == null)
            { yield break; }
            AssetBundleRequest request;
            try
            {
                request = ab.LoadAssetAsync<GameObject>(strAB);
            }
            catch (System.Exception e)
            {
                Util.Log(e.ToString(), true);
                yield break;
            }
            yield return request;

            // A null request and a null asset both lead to call(null) and a log; on success call
            // receives a fresh instance.
            if (request == null)
            {
                if (call != null)
                {
                    call(null);
                }
                Util.Log(strAB + " is load fail!!", true);
                yield break;
            }
            UnityEngine.Object pre = request.asset;
            if (pre == null)
            {
                if (call != null)
                {
                    call(null);
                }
                Util.Log(strAB + " is load fail!!", true);
                yield break;
            }
            GameObject go = Instantiate(pre) as GameObject;
            if (call != null)
            {
                call(go);
            }
            yield return 0;
        }

        public void LoadObj(string strAB, int nFun)
        {
            // The bundle name is lower-cased for the request, but createObj loads the asset by the
            // original strAB casing. A missing bundle reports null to Lua through CallPanelFinish.
            dbmager.SetDBCtr(DBCtrlType.Type_Get, strAB.ToLower(), null, null, delegate(AssetBundle ab)
            {
                if (ab == null)
                {
                    Util.CallMethod("panel_create", "CallPanelFinish", nFun, null);
                    return;
                }
                StartCoroutine(createObj(strAB, ab, nFun));
            }, true);
        }

        /// <summary>
        /// Pre-builds a panel without showing it: it is instantiated inactive, named, stacked and
        /// parented under the root for nfun. call takes no argument and runs on every exit, failure
        /// included.
        /// </summary>
        IEnumerator CreateUIObj(string name, AssetBundle ab, int nfun, System.Action call = null)
        {
            if (ab == null || name == null)
            {
                if (call != null)
                {
                    call();
                }
                yield break;
            }
            Util.Log("createui " + name, true);
            AssetBundleRequest request = ab.LoadAssetAsync<GameObject>(name);
            yield return request;

            if (request == null || request.asset == null)
            {
                Util.Log(name + " is No exit", true);
                if (call != null)
                {
                    call();
                }
                yield break;
            }
            var pre = request.asset;
            if (pre == null)
            {
                if (call != null)
                {
                    call();
                }
                yield break;
            }
            var prego = (GameObject)pre;
            // Instantiating an inactive prefab yields an inactive clone, so the panel's components
            // do not wake up before it is parented and shown. Note that this deactivates the
            // loaded asset itself.
            prego.SetActive(false);
            GameObject go = Instantiate(pre) as GameObject;
            if (go == null)
            {
                if(call!= null)
                {
                    call();
                }
                yield break;
            }
            go.SetActive(false);

            go.name = name;
            LuaBehaviour element = go.AddComponent<LuaBehaviour>();
            // AddPanelToStack also sets panelCur, so the pre-built panel becomes current even
            // though it stays hidden.
            AddPanelToStack(element);

            Transform parenttrans = null;
            // Same mapping as GetParentByIndex. IS_SCENE_TYPE shares LoginRoot, and an unlisted
            // value leaves parenttrans null, so SetParent puts the object at scene root.
            switch (nfun)
            {
                case (int)emFunType.IS_WINDOW_TYPE:
                    parenttrans = gamemager.WindowRoot;
                    break;
                case (int)emFunType.IS_OTHER_TYPE:
                    parenttrans = gamemager.OtherRoot;
                    break;
                case (int)emFunType.IS_BOTTOM_TYPE:
                    parenttrans = gamemager.BottomRoot;
                    break;
                case (int)emFunType.IS_LOGIN_TYPE:
                    parenttrans = gamemager.LoginRoot;
                    break;
                case (int)emFunType.IS_SCENE_TYPE:
                    parenttrans = gamemager.LoginRoot;
                    break;
                case (int)emFunType.IS_NEW_ROOT:
                    // Requires an object at the path Canvas1/GuiCamera1; GameObject.Find returns
                    // null otherwise and reading .transform would throw.
                    parenttrans = GameObject.Find("Canvas1/GuiCamera1").transform;
                    break;
                default:
                    break;
            }


            // SetParent keeps world position by default, so local position and scale are reset
            // afterwards to place the panel at the root's origin with unit scale.
            go.transform.SetParent(parenttrans);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            // Bundle data is released after 5 TimerManager units, keyed by the panel name.
            TimerManager.Add(5, delegate(object p)
            {
                dbmager.RemoveBundleData((string)p);
            }, name);

            if (call != null)
            {
                call();
            }
            Util.Log("CreatePanelByInit::>> " + name, true);
            yield return 0;
        }

        /// <summary>
        /// Maps an emFunType value to its root transform, and returns null for any value not
        /// listed.
        /// </summary>
        private Transform GetParentByIndex(int nIndex) //panelType
        {
            Transform parenttrans = null;
            switch (nIndex)
            {
                case (int)emFunType.IS_WINDOW_TYPE:
                    parenttrans = gamemager.WindowRoot;
                    break;
                case (int)emFunType.IS_OTHER_TYPE:
                    parenttrans = gamemager.OtherRoot;
                    break;
                case (int)emFunType.IS_BOTTOM_TYPE:
                    parenttrans = gamemager.BottomRoot;
                    break;
                case (int)emFunType.IS_LOGIN_TYPE:
                    parenttrans = gamemager.LoginRoot;
                    break;
                case (int)emFunType.IS_SCENE_TYPE:
                    parenttrans = gamemager.LoginRoot;
                    break;
                case (int)emFunType.IS_NEW_ROOT:
                    parenttrans = GameObject.Find("Canvas1/GuiCamera1").transform;
                    break;
                default:
                    break;
            }

            return parenttrans;
        }

        /// <summary>
        /// Completes PushPanel's fresh-load path. On every failure it clears the name from
        /// WaitToCreateList and reports null to Lua. A null bundle or name exits early without
        /// either.
        /// </summary>
        IEnumerator createui(string name, AssetBundle ab, int nfun)
        {
            if (ab == null || name == null)
            {
                yield break;
            }
            Util.Log("createui " + name, true);
            AssetBundleRequest request = ab.LoadAssetAsync<GameObject>(name);
            yield return request;

            if (request == null || request.asset == null)
            {
                WaitToCreateList.Remove(name);
                Util.CallMethod("panel_create", "CallPanelFinish", nfun, null);
                Util.Log(name + " is No exit", true);
                yield break;
            }
            var pre = request.asset;
            if (pre == null)
            {
                WaitToCreateList.Remove(name);
                // If the call into panel_create returns null, CallPanelFinish is tried on a Lua
                // module named after the panel itself.
                object[] returnObjs2 = Util.CallMethod("panel_create", "CallPanelFinish", nfun, null);
                if (returnObjs2 == null)
                {
                    Util.CallMethod(name, "CallPanelFinish", null);
                }
                yield break;
            }
            GameObject go = Instantiate(pre) as GameObject;
            if (go == null)
            {
                WaitToCreateList.Remove(name);
                object[] returnObjs2 = Util.CallMethod("panel_create", "CallPanelFinish", nfun, null);
                if (returnObjs2 == null)
                {
                    Util.CallMethod(name, "CallPanelFinish", null);
                }
                yield break;
            }
            go.name = name;
            // Lua receives the object before the LuaBehaviour is added and before it is stacked.
            object[] returnObjs = Util.CallMethod("panel_create", "CallPanelFinish", nfun, go);
            if (returnObjs == null)
            {
                Util.CallMethod(name, "CallPanelFinish", go);
            }
            // The new panel becomes current, and AddPanelToStack pushes it on top.
            LuaBehaviour element = go.AddComponent<LuaBehaviour>();
            panelCur = element;
            AddPanelToStack(element);  //UI以类的形式提供

            if (WaitToCreateList.Contains(name))
            {
                WaitToCreateList.Remove(name);
            }

            TimerManager.Add(5, delegate(object p)
            {
                dbmager.RemoveBundleData((string)p);
            }, name);
            Util.Log("CreatePanel::>> " + name, true);
            yield return 0;
        }

        /// <summary>
        /// Skips a reference that is already stacked, so that panel is neither moved nor made
        /// current.
        /// </summary>
        public void AddPanelToStack(LuaBehaviour scr)
        {
            if (!_panelStack.Contains(scr))
            {
                panelCur = scr;
                _panelStack.Push(scr);
            }
        }

        /// <summary>
        /// Public variant for pre-building panels through CreateUIObj. On a null bundle call still
        /// runs after logging, so callers always get notified.
        /// </summary>
        public void CreatePanelObj(string name, int nfun,System.Action call = null)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, name, null, null, delegate(AssetBundle ab)
            {
                if (ab == null)
                {
                    if(call!=null)
                    {
                        call();
                    }
                    Util.Log(name + "is load Faile", true);
                    return;
                }

                StartCoroutine(CreateUIObj(name, ab, nfun, call));
            }, true);
        }

        /// <summary>
        /// PushPanel's fresh-load path. On a null bundle it clears WaitToCreateList and reports
        /// null to Lua, so the name can be requested again.
        /// </summary>
        private void CreatePanel(string name, int nfun)
        {
            //从资源文件夹去加载
            dbmager.SetDBCtr(DBCtrlType.Type_Get, name, null, null, delegate(AssetBundle ab)
            {
                if (ab == null)
                {
                    WaitToCreateList.Remove(name);
                    Util.CallMethod("panel_create", "CallPanelFinish", nfun, null);
                    Util.Log(name + "is load Faile", true);
                    return;
                }
                StartCoroutine(createui(name, ab, nfun));

                
                
            }, true);
        }

        public void CreateOtherObj(string strName, System.Action<GameObject> call)
        {
            // A null bundle is only logged, and call is not invoked.
            dbmager.SetDBCtr(DBCtrlType.Type_Get, strName, null, null, delegate(AssetBundle ab)
            {
                if (ab == null)
                {
                    Util.Log(strName + "is load Faile", true);
                    return;
                }
                StartCoroutine(LoadOtherObj(strName, ab, call));
            }, true);
        }

        /// <summary>
        /// Passes the prefab asset itself, not an instance, to call. When the asset is null, call
        /// is not invoked at all.
        /// </summary>
        IEnumerator LoadOtherObj(string strName, AssetBundle ab, System.Action<GameObject> call)
        {
            if (ab == null)
            {
                if (call != null)
                {
                    call(null);
                }
                Util.Log(strName + "Load Fail", true);
            }
            else
            {
                AssetBundleRequest request = ab.LoadAssetAsync<GameObject>(strName);
                yield return request;
                if (request.asset != null)
                {
                    if (call != null)
                    {
                        call((GameObject)request.asset);
                    }
                }
                // The timer argument is null; the closure captures strName to release the bundle
                // after 2 TimerManager units.
                TimerManager.Add(2, delegate(object p)
                {
                    dbmager.RemoveBundle(strName);
                }, null);
            }
            
        }

        /// <summary>
        /// 资源列表
        /// </summary>
        /// <param name="strname"></param>
        /// <returns></returns>
        public byte[] GetConfig(string strname)
        {
            // Returns the stored bytes for strname, or null when the name is unknown.
            if (ConfigList.ContainsKey(strname))
            {
                return ConfigList[strname];
            }
            return null;
        }

        /// <summary>
        /// On destruction it empties the config table, asks Unity to unload unreferenced assets and
        /// forces a garbage collection.
        /// </summary>
        void OnDestroy()
        {
            ConfigList.Clear();
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            Util.Log("~PanelManager was destroyed", true);

        }

        /// <summary>
        /// Replaces every collection with an empty one; MainUiList gets Awake's main interface
        /// panels again.
        /// </summary>
        public override void Reset()
        {
            // New instances are assigned instead of calling Clear. Panels on the old stack are
            // neither freed nor have their bundles released, so run ClearAllUI first when they
            // must go.
            parent = null;
            _panelStack = new Stack<LuaBehaviour>();
            panelCur = null;
            WaitToCreateList = new List<string>();
            ConfigList = new Dictionary<string, byte[]>();
            ObjPreList = new Dictionary<string, GameObject>();   //需要被预先加载的AB包
            MainUiList = new Dictionary<string, byte>();   //主界面UI 不需要被记录到界面堆栈
            // Safe here only because MainUiList was just replaced; otherwise Awake's Add calls
            // would throw on duplicate keys.
            Awake();
        }
    }
}
