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
       

        // GetComponentsInChildren also returns this object's own Renderer, so every child shares
        // one order.
        Renderer[] readerChild = this.GetComponentsInChildren<Renderer>();
        for (int a = 0; a < readerChild.Length; a++)
        {
            readerChild[a].sortingLayerName = "UIEffect";
            readerChild[a].sortingOrder = order;
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (bRefresh)
        {
            bRefresh = false;
            Init();
        }
    }
}
