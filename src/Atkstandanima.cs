/*
 * Once StartOtherAnima is called on an active object, plays state MathScr.AtkAnimaArray[4] on
 * every child Animator, again and again, waiting a random 1 to 4 s between rounds.
 */
using UnityEngine;
using System.Collections;

public class Atkstandanima : MonoBehaviour {

	Animator[] AnimaArray;

	bool bLoop;

	public void StartOtherAnima()
	{
		if (!gameObject.activeInHierarchy) {
			gameObject.SetActive(false);
			return;
		}
		AnimaArray = transform.GetComponentsInChildren<Animator>();
		Debuger.Log(gameObject.name);
		bLoop = true;
		StartCoroutine ("StartAnima");
	}

	// Update is called once per frame
	void Update () {
	
	}
	IEnumerator StartAnima()
	{
		while (bLoop) {
			
			for (int i = 0; i < AnimaArray.Length; i++)
					AnimaArray [i].Play (MathScr.AtkAnimaArray [4]);
			
			yield return new WaitForSeconds (Random.Range (1f, 4f));
		}

	}
}
