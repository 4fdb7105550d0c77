/*
 * In test mode, the button on this object counts clicks. The third, fourth and fifth clicks set
 * AppConst.bPostInfoToServer. The sixth click resets the count and opens the server list UI, which
 * is built on first use and parented under GUIRoot.
 */
using UnityEngine;
using UnityEngine.UI;
public class SelServer : MonoBehaviour {
    UnityEngine.UI.UIButton btn;
    SelServerUI Severscr;
    int nClickCount;
    public SelServerUI SelScr
    {
        get
        {
            // The ServerList prefab is instantiated only on the first read, and later reads reuse
            // the cached component.
            if(Severscr==null)
            {
                GameObject obj=Resources.Load("ServerList")as GameObject;
                obj=GameObject.Instantiate(obj);
                obj.transform.SetParent(GameObject.Find("GUIRoot").transform.FindChild("Canvas1/GuiCamera1"));
                obj.transform.localPosition=Vector3.zero; 
                obj.transform.localScale=Vector3.one;
                Severscr=obj.GetComponent<SelServerUI>();   
            }
            return Severscr;
        }
    }
	// Use this for initialization
	void Awake () {      
        if (AppConst.bTestMode==true)
        {
            btn=transform.GetComponent<UnityEngine.UI.UIButton>();
            btn.onClick.AddListener(BtnCallBack);
        }
	}
    void BtnCallBack()
    {
        if(nClickCount<5)
        {
            nClickCount++;
            if(nClickCount>2)
            {
                AppConst.bPostInfoToServer=true;
            }
        }
        else
        {
            // The count is reset before opening, so the next cycle again needs six clicks to reach
            // this branch.
            nClickCount = 0;
            if(SelScr!=null)
                SelScr.OpenUI();
 
           
        }
    }
}
