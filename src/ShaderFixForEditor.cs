/*
 * Component with an empty Awake, so adding it does nothing.
 */
using UnityEngine;

public class ShaderFixForEditor : MonoBehaviour {

    void Awake()
    {
    }
}
