/*
 * Cycles through the first four child objects, showing one at a time. Each one appears after a 3–4
 * second gap and stays for 10–19 seconds. Start hides every child and records them in child order.
 * Update restarts the cycle whenever more than delay seconds have passed since the last start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class Buildeffect : MonoBehaviour
{
    
    /// <summary>
    /// Time.time when the latest cycle began. It starts at 0, so the first cycle begins once game
    /// time exceeds delay.
    /// </summary>
    private float runTick;
	public float delay;
    /// <summary>
    /// Children in hierarchy order. The cycle indexes entries 0–3, so fewer than four children
    /// throws when the cycle reaches a missing index.
    /// </summary>
    private List<Transform> Myeffect = new List<Transform>();
    
    
    void Start()
    {
        for (int i= 0; i<transform.childCount; i++)
            {
                Transform obj = transform.GetChild(i);
                obj.gameObject.SetActive(false);
                Myeffect.Add(obj);    
            }
    }
    
    IEnumerator Randomeffect()
    {
        runTick = Time.time;
        // The int overload of Random.Range excludes its maximum, so this gap is 3 or 4 whole
        // seconds. The later 10–20 waits are 10 to 19 seconds.
        yield return new WaitForSeconds(UnityEngine.Random.Range(3,5));
        Myeffect[0].gameObject.SetActive(true);
        Myeffect[1].gameObject.SetActive(false);
        Myeffect[2].gameObject.SetActive(false);
        Myeffect[3].gameObject.SetActive(false);
        yield return new WaitForSeconds(UnityEngine.Random.Range(10,20));
         Myeffect[0].gameObject.SetActive(false);
        Myeffect[1].gameObject.SetActive(false);
        Myeffect[2].gameObject.SetActive(false);
        Myeffect[3].gameObject.SetActive(false);
        yield return new WaitForSeconds(UnityEngine.Random.Range(3,5));
         Myeffect[0].gameObject.SetActive(false);
        Myeffect[1].gameObject.SetActive(true);
        Myeffect[2].gameObject.SetActive(false);
        Myeffect[3].gameObject.SetActive(false);
        yield return new WaitForSeconds(UnityEngine.Random.Range(10,20));
         Myeffect[0].gameObject.SetActive(false);
        Myeffect[1].gameObject.SetActive(false);
        Myeffect[2].gameObject.SetActive(false);
        Myeffect[3].gameObject.SetActive(false);
        yield return new WaitForSeconds(UnityEngine.Random.Range(3,5));
         Myeffect[0].gameObject.SetActive(false);
        Myeffect[1].gameObject.SetActive(false);
        Myeffect[2].gameObject.SetActive(true);
        Myeffect[3].gameObject.SetActive(false);
        yield return new WaitForSeconds(UnityEngine.Random.Range(10,20));
        Myeffect[0].gameObject.SetActive(false);
        Myeffect[1].gameObject.SetActive(false);
        Myeffect[2].gameObject.SetActive(false);
        Myeffect[3].gameObject.SetActive(false);
        yield return new WaitForSeconds(UnityEngine.Random.Range(3,5));
         Myeffect[0].gameObject.SetActive(false);
        Myeffect[1].gameObject.SetActive(false);
        Myeffect[2].gameObject.SetActive( false);
        Myeffect[3].gameObject.SetActive(true);
        yield return new WaitForSeconds(UnityEngine.Random.Range(10,20));
         Myeffect[0].gameObject.SetActive(false);
        Myeffect[1].gameObject.SetActive(false);
        Myeffect[2].gameObject.SetActive(false);
        Myeffect[3].gameObject.SetActive(false);
    }
    
	void Update ()
    {
        // A delay below 0.01 disables the cycle entirely.
        if (delay < 0.01f || runTick < 0f) return;
        float curTime = Time.time;
        if (curTime - runTick > delay)
        {
            // The coroutine sets runTick before its first yield, so the next frame already sees
            // the new start time. With delay 30 and Time.time 31, a cycle starts, and the next one
            // starts after time 61, even if this one is still running.
            StartCoroutine(Randomeffect());
        }
    }
}
