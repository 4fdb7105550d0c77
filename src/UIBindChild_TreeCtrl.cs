using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tree widget. Its data holds one title per entry under the keys 1..n, each a table of the values
/// of the title row's widgets by key, with the item entries of that title under "items" (keys
/// 1..m). Its first child is the hidden template of a title row and its second that of an item
/// row. Each title row is followed by its item rows. The bind children of a title row are sent
/// "Bind" with the tree, the row and the title number; those of an item row with the tree, the
/// row, null and the item number; their "reqUpdateData" is answered from that title's entries.
/// </summary>
public class UIBindChild_TreeCtrl : UIBindChildBase
{
    private List<GameObject> mRows = new List<GameObject>();
    /// <summary>
    /// The entries of the rows being bound.
    /// </summary>
    private Hashtable mCur;

    protected override void UpdateData(object data)
    {
        for (int i = 0; i < mRows.Count; i++)
        {
            Destroy(mRows[i]);
        }
        mRows.Clear();
        Hashtable titles = (Hashtable)data;
        for (int i = 1; titles.ContainsKey((double)i); i++)
        {
            AddRow(0, titles, i.ToString(), null);
            Hashtable items = ((Hashtable)titles[(double)i])["items"] as Hashtable;
            for (int j = 1; items != null && items.ContainsKey((double)j); j++)
            {
                AddRow(1, items, null, j.ToString());
            }
        }
    }

    void AddRow(int nTemplate, Hashtable entries, string strTitle, string strItem)
    {
        GameObject row = Instantiate(transform.GetChild(nTemplate).gameObject);
        row.transform.SetParent(transform, false);
        row.SetActive(true);
        mRows.Add(row);
        mCur = entries;
        UIBindChild_List.SendToRow(row.transform, "Bind", new object[] { transform, row.transform, strTitle, strItem });
    }

    void reqUpdateData(object[] o)
    {
        UIBindChild_List.Answer(mCur, o, name);
    }
}
