/*
 * Base for binding components: key is the name under which UIAttrBindParent registers the object
 * and routes data to the subclass's UpdateData.
 */
using UnityEngine;

public class UIBindChildBase : MonoBehaviour {

    public string key = string.Empty;

    protected Transform mBaseParent;
    void Start() {

    }

    void Update() {

    }
    /// <summary>
    /// Regist reports this object to a chosen parent through reqRegist.
    /// </summary>
    protected void Regist(Transform baseParent) {
        this.mBaseParent = baseParent;
        object[] param = new object[2] { key, transform };
        mBaseParent.SendMessage("reqRegist", param, SendMessageOptions.DontRequireReceiver);
    }
    protected virtual void UpdateData(object data){
    }

    /// <summary>
    /// 找顶层的先
    /// </summary>
    /// <param name="t"></param>
    /// <returns></returns>
    protected bool FindListChildBaseParent(Transform t)
    {

        // FindListChildBaseParent checks t itself first and then each ancestor in turn, storing
        // the nearest UIBindChild_List as mBaseParent. If it reaches the root without finding one,
        // it logs and returns false.
        if (t == null)
        {
            Util.LogError("list child " + transform.name + "can not find parent bind parent_script.", true);
            return false;
        }
        else if(t.GetComponent<UIBindChild_List>() != null)
        {
            mBaseParent = t;
            return true;
        }
        return this.FindListChildBaseParent(t.parent);
    }
	
}
