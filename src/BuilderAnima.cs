/*
 * Loads the "Buildman" controller once. When bNewBuild is set and vPosArray holds more than one
 * position, StartAnima lays out one child per position, reusing existing children or cloning
 * "March". Each child gets the controller and a fully opaque image. Play then starts each animator
 * in turn, 0.1 s apart, with a state chosen through nCurAnima; AllAnimaCtr fills vPosArray and
 * nCurAnima before calling StartAnima.
 */
using UnityEngine;
using System.Collections;

public class BuilderAnima : SceneAnima {

	public Vector3[] vPosArray;
	public Vector3[] vAngle;


	/// <summary>
	/// Per animator, an index into MathScr.ActAnimaArray; it needs at least as many entries as
	/// AnimaArray.
	/// </summary>
	public int[] nCurAnima;

	RuntimeAnimatorController buildctr = null;

	public bool bNewBuild = true;

	void Init()
	{
		base.Init ();
		if (buildctr != null) {
			return;		
		}
		buildctr = Resources.Load ("Buildman") as RuntimeAnimatorController;
	}
	public override void StartAnima()
	{
		Init ();
		ActAnima ();
		if (AnimaArray == null) {
			return;		
		}

		if (bNewBuild) {
			int len = vPosArray.Length;
			// With one position or none, the animators gathered by ActAnima are kept unchanged.
			if(len > 1)
			{
				AnimaArray = new Animator[len];
				HideChild();

				for(int i = 1;i <= len;i++)
				{
					Transform userchild = GetCurUseChild(i);

					userchild.localPosition = vPosArray[i - 1];
					userchild.localEulerAngles = vAngle[i - 1];

					AnimaArray[i - 1] = userchild.GetComponent<Animator>();
					AnimaArray[i - 1].runtimeAnimatorController = buildctr;

					UnityEngine.UI.Image buildimg = userchild.GetComponent<UnityEngine.UI.Image>();
					Color temprgba = buildimg.color;
					temprgba.a = 1;
					buildimg.color = temprgba;
				}
			}
		}

		if (gameObject.activeInHierarchy) {
			StartCoroutine (Play ());
		}

	}
	void HideChild()
	{
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild(i);
			if(child.name == "Image")
			{
				continue;		
			}
			child.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Children are taken from index 1 upward, skipping child 0. Example: with 2 children and 2
	/// positions, nPos 1 returns child 1 and nPos 2 clones "March".
	/// </summary>
	Transform GetCurUseChild(int nPos)
	{
		if (nPos < transform.childCount) {
			return transform.GetChild(nPos);		
		}
		GameObject pre = transform.FindChild("March").gameObject;
		GameObject tempobj = GameObject.Instantiate(pre);
		tempobj.transform.SetParent(pre.transform.parent);
		tempobj.transform.localScale = Vector3.one;
		return tempobj.transform;
	}

	/// <summary>
	/// Started by ResumeAnima as well, so every resume replays the staggered start from the first
	/// animator.
	/// </summary>
	IEnumerator Play()
	{
		for (int i = 0; i < AnimaArray.Length; i++) {
			AnimaArray [i].gameObject.SetActive (true);
			AnimaArray [i].Play (MathScr.ActAnimaArray [nCurAnima [i]]);
			yield return new WaitForSeconds (0.1f);		
		}
	}
	public override void ResumeAnima()
	{
		Init ();
		ActAnima ();
		StartCoroutine (Play ());
	}
	/// <summary>
	/// Disabling the Animator components freezes them in their current pose without deactivating
	/// the objects.
	/// </summary>
	public void StopAnima()
	{
		Init();
		if (AnimaArray != null) {
			for(int i =0;i < AnimaArray.Length;i++)
			{
				AnimaArray[i].enabled = false;
			}	
		}

	}
}
