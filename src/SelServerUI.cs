using UnityEngine;

/// <summary>
/// The test builds' server picker (prefab "ServerList").
/// </summary>
public class SelServerUI : MonoBehaviour
{
    /// <summary>
    /// Shows the picker on top of the other panels.
    /// </summary>
    public void OpenUI()
    {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }
}
