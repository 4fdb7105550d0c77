using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The local tip box (prefab "loading_tips"): shows a message that does not come from the
/// scripts, such as a broken database or a failed connect.
/// </summary>
public class LocalMsgBox : MonoBehaviour
{
    public void OPenMsg(string strMsg, MsgType type)
    {
        gameObject.SetActive(true);
        Util.Get<Text>(transform, "Text").text = strMsg;
    }
}
