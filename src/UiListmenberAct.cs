/*
 * Has an empty Start and Update, so it adds no behaviour.
 */
using UnityEngine;

public class UIListmenberAct : MonoBehaviour
{
	void Start ()
    {
	}
	
	void Update ()
    {
	}
}
