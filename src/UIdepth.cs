/*
 * Places this object's Canvas on the UIEffect layer at order, adding a Canvas if none exists.
 * Setting bRefresh reapplies this on the next Update.
 */
using UnityEngine;

public class UIdepth : MonoBehaviour {
    public int order;
    public   bool bRefresh; 
	// Use this for initialization
	void Start () {
        Init();
	}
    void Init()
    {
        var canvas = transform.GetComponent<Canvas>();
        if (canvas == null)
        {
            canvas = gameObject.AddComponent<Canvas>();
        }
       
        if(canvas!=null)
        {
            canvas.sortingLayerName = "UIEffect";
            // Without overrideSorting, a nested canvas follows its parent's sorting and ignores
            // order.
            canvas.overrideSorting =true;
            canvas.sortingOrder = order;
        }
    
    }
	// Update is called once per frame
	void Update () {
        if (bRefresh)
        {
            
            bRefresh = false;
            Init();
        }
	}
}
