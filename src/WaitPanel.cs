using UnityEngine;

/// <summary>
/// The wait cover (prefab "WaitPanel") shown while the connection to the game server is made
/// again; it is shown while its object is active.
/// </summary>
public class WaitPanel : MonoBehaviour
{
    public void ShowReconnectWait()
    {
        gameObject.SetActive(true);
    }

    public void HideReconectWait()
    {
        gameObject.SetActive(false);
    }
}
