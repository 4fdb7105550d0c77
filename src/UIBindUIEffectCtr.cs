using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Child that shows one effect prefab loaded by bundle name and effect name.
/// </summary>
public class UIBindUIEffectCtr : UIBindChildBase {

	string abName = string.Empty;
	string effectName = string.Empty;

	LuaFramework.DBManager db;
	LuaFramework.PanelManager panel;
	LuaFramework.TimerManager timemag;

	Dictionary<string, Object> PreList = new Dictionary<string, Object>();

	/// <summary>
	/// Managers are looked up once; db marks that this has been done.
	/// </summary>
	private void Init() {
		if (db != null) {
			return ;
		}
		db = LuaFramework.LuaHelper.GetDBManager();
		panel = LuaFramework.LuaHelper.GetPanelManager();
		timemag = LuaFramework.LuaHelper.GetTimerManager();

	}

	private bool bPlayEffect = false;
	/// <summary>
	/// Counts the loads asked for; only the latest one's callback makes an effect.
	/// </summary>
	private int nLoad = 0;
	void UpdateData(object data) {
		Hashtable ht = data as Hashtable;
		// Both "ab" and "effect" are required, or nothing changes.
		if (!ht.ContainsKey("ab") || !ht.ContainsKey("effect")) {
			return;
		}
		Init();
		abName = System.Convert.ToString(ht["ab"]);
		effectName = System.Convert.ToString(ht["effect"]);
		if (ht.ContainsKey("play")) {
			bPlayEffect = System.Convert.ToBoolean(ht["play"]);
		} else {
			bPlayEffect = false;
		}

		// Earlier effects are destroyed before the new one is loaded, so there is only one at a
		// time.
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild(i);
			GameObject.Destroy(child.gameObject);
		}

		// The callback may run later; the prefab is cloned under this object at zero offset and
		// unit scale, and shown only when "play" is set.
		int nThisLoad = ++nLoad;
		panel.GetEffectObj(abName, effectName, delegate(UnityEngine.GameObject pre) {
			if (pre == null || nThisLoad != nLoad) {
				return;
			}

			GameObject go = GameObject.Instantiate(pre);
			go.transform.SetParent(transform);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.name = effectName;
			go.SetActive(bPlayEffect);
		});

	}
}
