/*
 * Fills a list row's progress bar in one of two ways, picked by how many entries the row data has.
 * It either copies an existing bar or sets the bar from a full set of fields.
 */
using System.Collections;
using UnityEngine;
using LuaFramework;
using System;

public class UIBindListChild_ProgBar : UIBindChild_ProgBar {
	private Transform mNodeParent;

	private void Start () {
	}

	// Update is called once per frame
	private void Update () {
	}

	private void Bind(object[] o) {
		mBaseParent = o[0] as Transform;
		mNodeParent = o[1] as Transform;

		object[] Request = { transform, mNodeParent.GetSiblingIndex(), key };
		mBaseParent.SendMessage("reqUpdateData", Request, SendMessageOptions.DontRequireReceiver);
	}

	private void UpdateData(object data) {
		Hashtable ht = (Hashtable)data;

		// Two entries mean a copy by type and id; a failed copy hides the bar.
		if (ht.Count == 2) {
			int progtype = Convert.ToInt32(ht["prog_type"]);
			long id = Convert.ToInt64(ht["id"]);
			if (!mBarCtrl.Copy(progtype, id)) {
				mBarCtrl.gameObject.SetActive(false);
			}
			return;
		} else if (ht.Count == 13) {
			int type = Convert.ToInt32(ht["type"]);
			long id = Convert.ToInt64(ht["id"]);
			long startTm = Convert.ToInt64(ht["startTm"]);
			long endTm = Convert.ToInt64(ht["endTm"]);
			long freeTime = Convert.ToInt64(ht["freeTime"]);
			long CorpsId = Convert.ToInt64(ht["unionId"]);
			bool bHelp = bool.Parse(ht["canHelp"].ToString());
			string helpText = ht["helpText"].ToString();
			string freeText = ht["freeText"].ToString();
			string speedupText = ht["speedupText"].ToString();
			string desc = ht["desc"].ToString();
			string abName = ht["ab"].ToString();
			string picName = ht["pic"].ToString();
			mBarCtrl.Set(type, id, startTm, endTm, freeTime, CorpsId, bHelp,
				helpText, freeText, speedupText, desc, abName, picName);
			return;
		}
		// Any other count hides the bar.
		mBarCtrl.gameObject.SetActive(false);
	}
}
