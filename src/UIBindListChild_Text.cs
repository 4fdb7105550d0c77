using UnityEngine;
using UnityEngine.UI;

public class UIBindListChild_Text : UIBindChild_Text
{
    protected Transform mNodeParent;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
	
    }

    void OnEnable() {
    }

    void Awake() {
    }


    /// <summary>
    /// o[0] is the list owner, o[1] is the row node.
    /// </summary>
    void Bind(object[] o)
    {
        mBaseParent = o[0] as Transform;
        mNodeParent = o[1] as Transform;

        // The index comes from o[2], or o[3] (when given) if that fails, counting from 1; the
        // entries must be strings.
        if (o.Length > 2)
        {
            //useful main listitem, command with titleitem and fun Bind() 
            //titleitem is 2 or 3
            int iIndex;
            if (!int.TryParse((string)o[2], out iIndex) && o.Length > 3)
            {
                int.TryParse((string)o[3], out iIndex);
            }
            object[] Request = { transform, iIndex - 1, key };
            mBaseParent.SendMessage("reqUpdateData", Request, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            //command with transform, useful Bind()
            object[] Request = { transform, mNodeParent.GetSiblingIndex(), key };
            mBaseParent.SendMessage("reqUpdateData", Request, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Hides the row node and keeps it for reuse.
    /// </summary>
    void Delete()
    {
        mNodeParent.gameObject.SetActive(false);
    }
}
