using UnityEngine;

/// <summary>
/// A chat row. Out of view only its content is hidden, so the row keeps its place in the list.
/// </summary>
public class UiChatMember : MonoBehaviour
{
    public void SetUiActive(bool bActive)
    {
        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).gameObject.SetActive(bActive);
    }
}
