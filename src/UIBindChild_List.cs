using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// List widget. Its data holds one entry per row under the keys 1..n, each a table of the values
/// of the row's widgets by key. Its first child is the template row and row 0; further rows are
/// copies placed after it, so a row's sibling index is its entry number less one. Each bind child
/// of a row is sent "Bind" with the list and the row, and is answered through "reqUpdateData";
/// rows left over from longer data are sent "Delete" (once bound) and hidden.
/// </summary>
public class UIBindChild_List : UIBindChildBase
{
    /// <summary>
    /// Name of the panel the list belongs to, for the log.
    /// </summary>
    private string strBaseUiName = string.Empty;
    private Hashtable mData;
    /// <summary>
    /// Rows made for the current data, and the most rows bound so far.
    /// </summary>
    private int nCount = 0, nBound = 0;

    public void SetBaseUiName(string strName)
    {
        strBaseUiName = strName;
    }

    protected override void UpdateData(object data)
    {
        mData = (Hashtable)data;
        nCount = 0;
        while (mData.ContainsKey((double)(nCount + 1)))
        {
            CreateNextNode();
        }
        for (int i = nCount; i < transform.childCount; i++)
        {
            Transform row = transform.GetChild(i);
            if (i < nBound)
                SendToRow(row, "Delete", null);
            row.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Makes and binds the row of the next entry, if the data has one.
    /// </summary>
    public void CreateNextNode()
    {
        if (mData == null || !mData.ContainsKey((double)(nCount + 1)))
        {
            return;
        }
        Transform row;
        if (nCount < transform.childCount)
        {
            row = transform.GetChild(nCount);
        }
        else
        {
            row = Instantiate(transform.GetChild(0).gameObject).transform;
            row.SetParent(transform, false);
        }
        nCount++;
        nBound = Math.Max(nBound, nCount);
        row.gameObject.SetActive(true);
        SendToRow(row, "Bind", new object[] { transform, row });
    }

    /// <summary>
    /// Sends the message once to each object of the row that holds a bind child; hidden bind
    /// children are shown first, as a panel does before it gives data.
    /// </summary>
    public static void SendToRow(Transform row, string strMsg, object param)
    {
        UIBindChildBase[] childs = row.GetComponentsInChildren<UIBindChildBase>(true);
        for (int i = 0; i < childs.Length; i++)
        {
            if (i > 0 && childs[i].transform == childs[i - 1].transform)
            {
                continue;
            }
            childs[i].gameObject.SetActive(true);
            childs[i].SendMessage(strMsg, param, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// o[0] is the bind child, o[1] its zero-based entry number and o[2] its key.
    /// </summary>
    void reqUpdateData(object[] o)
    {
        Answer(mData, o, strBaseUiName + "/" + name);
    }

    /// <summary>
    /// Sends the bind child o[0] the value under its key o[2] in entry o[1] + 1 of the table.
    /// </summary>
    public static void Answer(Hashtable table, object[] o, string strOwner)
    {
        Transform child = o[0] as Transform;
        string strKey = o[2].ToString();
        Hashtable entry = table == null ? null : table[(double)((int)o[1] + 1)] as Hashtable;
        if (entry != null && entry.ContainsKey(strKey))
        {
            child.SendMessage("UpdateData", entry[strKey], SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Util.LogError(strOwner + " row " + o[1] + " not contains key " + strKey, true);
        }
    }
}
