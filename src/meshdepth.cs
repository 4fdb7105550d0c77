/*
 * Puts this object's Renderer and its children's Renderers on the UIEffect sorting layer at order.
 * Setting bRefresh reapplies this once on the next Update.
 */
using UnityEngine;

public class meshdepth : MonoBehaviour {
    public bool bRefresh;
    public int order=1;
	void Start () {
        Init(); 
	}
    void Init()
    {
        Renderer render = this.GetComponent<Renderer>();


        if (render != null)
        {
            render.sortingLayerName = "UIEffect";
            render.sortingOrder = order;
        }
       

        // Without the includeInactive argument, renderers on inactive children are skipped and
        // keep their old layer.
        Renderer[] renderChild = this.GetComponentsInChildren<Renderer>();
        for (int a = 0; a < renderChild.Length; a++)
        {
            renderChild[a].sortingLayerName = "UIEffect";
            renderChild[a].sortingOrder = order;
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (bRefresh)
        {
            // The flag is cleared before Init, so one set causes one reapply.
            bRefresh = false;
            Init();
        }
    }
}
