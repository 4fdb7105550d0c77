/*
 * Shows a static cover object and, every delay seconds, swaps it for an animated cover for two
 * seconds after a random 5–10 second wait.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class GoverShow : MonoBehaviour
{
    
    private float runTick;
	public float delay;
    private GameObject AnimaObj;
    private GameObject StaticObj;
    
    void Start()
    {
        // Both children are looked up by name through Util.Get, so they must exist under this
        // transform.
        AnimaObj = Util.Get<Transform>(transform, "CoverObj").gameObject;
        StaticObj = Util.Get<Transform>(transform, "CoverObj_1").gameObject;
        StaticObj.SetActive(true);
    }
    
    IEnumerator Randomeffect()
    {
        runTick = Time.time;
        // The float overload gives any value from 5 to 10 seconds.
        yield return new WaitForSeconds(UnityEngine.Random.Range(5f,10f));
        StaticObj.SetActive(false);
        AnimaObj.SetActive(true);
        yield return new WaitForSeconds(2f);
        AnimaObj.SetActive(false);
        StaticObj.SetActive(true);
    }
    
	void Update ()
    {
        if (delay < 0.01f || runTick < 0f) return;
        float curTime = Time.time;
        if (curTime - runTick > delay)
        {
            // StartCoroutine sets runTick at once, so only one coroutine starts per elapsed delay.
            StartCoroutine(Randomeffect());
        }
    }
}
