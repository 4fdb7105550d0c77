/*
 * Keeps a list of SceneAnima components and, every 0.2 s, pauses those whose position falls
 * outside a rectangle around the GUI camera and resumes those inside, unless the map is flagged as
 * moving. Init runs its setup once and either collects existing animations or destroys the walker
 * and soldier children, depending on GameManager.bUseSmallPic. AddBuildAnima places an upper
 * object under "DownBuild" and a lower object under this transform, then registers their
 * animations, and RemoveAnima unregisters them. PlayAnima and StopAnima switch every listed
 * animation, and the polling, on or off together.
 */
using UnityEngine;
using System.Collections;
using LuaFramework;
using System.Collections.Generic;

public class AllAnimaCtr : MonoBehaviour {

	/// <summary>
	/// Animations checked against the camera rectangle; destroyed entries are dropped during
	/// polling.
	/// </summary>
	List<SceneAnima> AnimaList = new List<SceneAnima> ();

	/// <summary>
	/// Four rectangle corners, reused by GetCamerRect on every poll; a non-null value also marks
	/// Init as done.
	/// </summary>
	private Vector2[] vCamerRect;
	GameObject BuildPre;
	GameObject BuildCompleteeffect;

	bool IsMove = false;

	Transform CamerTrans;

	MusicManager musicmager;

	Transform DownParent;


	/// <summary>
	/// Init must run first, because the polling started here reads AnimaList and vCamerRect.
	/// </summary>
	void Awake()
	{
		Init ();

		CamerTrans = GameObject.FindGameObjectWithTag ("GuiCamera").transform;

		InvokeRepeating ("CheckAnimaObj", 0.1f, 0.2f);

	}
	/// <summary>
	/// While true, CheckAnimaObj returns at once, so every animation keeps its current paused or
	/// running state.
	/// </summary>
	public void SetMapMove(bool bValue)
	{
		IsMove = bValue;


	}
	/// <summary>
	/// Corners are reset before the offset is added because the same array is changed in place;
	/// without the reset, offsets would build up. Example: camera at (100, 50) gives (-300, 730),
	/// (500, 730), (500, -630), (-300, -630).
	/// </summary>
	Vector2[] GetCamerRect()
	{

		vCamerRect[0] = new Vector2(-400,680);
		vCamerRect[1] = new Vector2(400,680);
		vCamerRect[2] = new Vector2(400,-680);
		vCamerRect[3] = new Vector2(-400,-680);
		for (int i = 0; i < 4; i++) 
		{
			vCamerRect [i].x += CamerTrans.position.x;
			vCamerRect [i].y += CamerTrans.position.y;

		}
		return vCamerRect;

	}
	public void Init()
	{
		// vCamerRect is set before the GameManager check, so if that check fails, later calls do
		// not retry the collection.
		if (vCamerRect != null)
		{
			return;
		}

		vCamerRect = new Vector2[4];
		vCamerRect[0] = new Vector3(-400,680);
		vCamerRect[1] = new Vector3(400,680);
		vCamerRect[2] = new Vector3(400,-680);
		vCamerRect[3] = new Vector3(-400,-680);

		BuildPre = transform.FindChild ("BuildingDown").gameObject;
		DownParent = Util.Get<Transform> (transform.parent, "DownBuild");
		BuildCompleteeffect = Resources.Load ("Building level up") as GameObject;

		GameManager con = AppFacade.Instance.GetManager<GameManager> ("GameManager");

		if (con == null) {
			Util.LogError ("gamemanager not find.", true);
			return;
		}

		if (!con.bUseSmallPic) {
			SceneAnima[] temparr = transform.GetComponentsInChildren<SceneAnima> ();
			for (int i = 0; i < temparr.Length; i++) {
				// The Contains check stops a component found by both searches from being added
				// twice.
				if (!AnimaList.Contains (temparr [i])) {
					AnimaList.Add (temparr [i]);
				}

			}

			temparr = transform.parent.FindChild ("Center").GetComponentsInChildren<SceneAnima> ();
			for (int i = 0; i < temparr.Length; i++) {
				if (!AnimaList.Contains (temparr [i])) {
					AnimaList.Add (temparr [i]);
				}
				
			}
		} else {

			Transform temp;
			for (int i = 0; i < 4; i++) {
				temp = transform.FindChild ("walkman" + i);
				if (temp != null) {
					Destroy (temp.gameObject);
				}
			}
			
			temp = transform.FindChild ("solider_an");
			if (temp != null) {
				Destroy (temp.gameObject);
			}
			
		}
	}

	/// <summary>
	/// Only the lower object's animation is started and added to AnimaList here; the upper object's
	/// component is only configured.
	/// </summary>
	public void AddBuildAnima(BuildAnimaData data , Vector3 vPos)
	{
		Init ();
		data.UpObj.SetActive (true);
		data.UpObj.transform.SetParent (DownParent);
		data.UpObj.transform.localScale = Vector3.one;
		data.UpObj.transform.position = vPos;
		BuilderAnima tempanima = data.UpObj.GetComponent<BuilderAnima> ();
		tempanima.nCurAnima = new int[4];
		tempanima.nCurAnima [0] = 1;
		tempanima.nCurAnima [1] = 1;
		tempanima.vPosArray = new Vector3[2];
		tempanima.vPosArray [0] = new Vector3 (38.44f, -27f, 0);
		tempanima.vPosArray [1] = new Vector3 (-55.3f, -27f, 0);

		data.DownObj.SetActive (true);
		data.DownObj.transform.SetParent (transform);
		data.DownObj.transform.localScale = Vector3.one;
		data.DownObj.transform.position = vPos;
		tempanima = data.DownObj.GetComponent<BuilderAnima> ();
		tempanima.nCurAnima = new int[2];
		tempanima.nCurAnima [0] = 3;
		tempanima.nCurAnima [1] = 3;
		tempanima.vPosArray = new Vector3[2];
		tempanima.vPosArray [0] = new Vector3 (38.44f, 77.5f, 0);
		tempanima.vPosArray [1] = new Vector3 (-55.3f, 77.5f, 0);

		tempanima.StartAnima ();
		tempanima.strAnimaName = "Build";
		
		AnimaList.Add (tempanima);


	}
	
	/// <summary>
	/// Builds both objects from the "BuildingDown" child, starts and registers both animations, and
	/// returns them so RemoveAnima can unregister them later.
	/// </summary>
	public BuildAnimaData AddBuildAnima(Vector3 vPos)
	{
		Init ();
		BuildAnimaData buildanima = new BuildAnimaData ();
		buildanima.UpObj = GameObject.Instantiate(BuildPre);
	
		buildanima.UpObj.SetActive (true);
		buildanima.UpObj.transform.SetParent (DownParent);
		buildanima.UpObj.transform.localScale = Vector3.one;
		buildanima.UpObj.transform.position = vPos;
		BuilderAnima tempanima = buildanima.UpObj.GetComponent<BuilderAnima> ();
		tempanima.nCurAnima = new int[2];
		tempanima.nCurAnima [0] = 1;
		tempanima.nCurAnima [1] = 1;

		tempanima.StartAnima ();
		tempanima.strAnimaName = "Build";

		AnimaList.Add (tempanima);

		buildanima.DownObj = GameObject.Instantiate (BuildPre);
		buildanima.DownObj.SetActive (true);
		buildanima.DownObj.transform.SetParent (transform);
		buildanima.DownObj.transform.localScale = Vector3.one;
		buildanima.DownObj.transform.position = vPos;
		tempanima = buildanima.DownObj.GetComponent<BuilderAnima> ();
		tempanima.nCurAnima = new int[2];
		tempanima.nCurAnima [0] = 3;
		tempanima.nCurAnima [1] = 3;
		tempanima.vPosArray = new Vector3[2];
		tempanima.vPosArray [0] = new Vector3 (38.44f, 77.5f, 0);
		tempanima.vPosArray [1] = new Vector3 (-55.3f, 77.5f, 0);

		tempanima.StartAnima ();
		tempanima.strAnimaName = "Build";
		
		AnimaList.Add (tempanima);

		return buildanima;

	}
	/// <summary>
	/// Unregisters both animations without destroying their objects; with bShow, a completion
	/// effect appears at the upper object's position and is destroyed after 3 s.
	/// </summary>
	public void RemoveAnima(BuildAnimaData data , bool bShow = false)
	{
		SceneAnima temp = data.UpObj.GetComponent<SceneAnima>();
		if (AnimaList.Contains (temp)) {
			AnimaList.Remove (temp);
		}
		temp = data.DownObj.GetComponent<SceneAnima>();
		if (AnimaList.Contains (temp)) {
			AnimaList.Remove (temp);
		}

		if (bShow) {
			GameObject temp1 = GameObject.Instantiate(BuildCompleteeffect);
			temp1.transform.SetParent (transform);
			temp1.transform.position = data.UpObj.transform.position;
			temp1.transform.localScale = Vector3.one;
			GameObject.Destroy(temp1,3f);
		}

	}
	void CheckAnimaObj()
	{
		if (IsMove) {
			return;
		}
		for(int i = 0;i < AnimaList.Count;i++)
		{
			if(AnimaList[i] == null)
			{
				// Post-decrement keeps the index on the element that moved into the freed slot.
				AnimaList.RemoveAt(i--);
				continue;
			}
			// Passes the current corners, the animation's world position and 800 to
			// MathScr.IsInRect; pause or resume is called only when the state actually changes.
			if(MathScr.IsInRect(GetCamerRect(),AnimaList[i].transform.position,800))
			{
				if(AnimaList[i].IsPause())
				{
					AnimaList[i].ResumeAnima();
				}
			}
			else
			{
				if(!AnimaList[i].IsPause())
				{
					AnimaList[i].PauseAnima();
				}
			}
		}
	}

	public void PlayAnima()
	{
		gameObject.SetActive (true);
		
		StartCoroutine(StartAllAnima());

	}
	/// <summary>
	/// Starts each entry 0.1 s after the previous one; null entries are skipped here and removed
	/// later by polling.
	/// </summary>
	IEnumerator StartAllAnima()
	{
		for(int i = 0;i < AnimaList.Count;i++)
		{
			if(AnimaList[i] == null)
			{
				continue;
			}
			AnimaList[i].transform.gameObject.SetActive(true);
			AnimaList[i].StartAnima();
			yield return new WaitForSeconds(0.1f);
		}

		
		// The check avoids stacking a second repeating call; polling resumes after 1 s.
		if (!IsInvoking ("CheckAnimaObj")) {
			InvokeRepeating ("CheckAnimaObj", 1f, 0.2f);
		}

	}
	public void StopAnima()
	{
		// Deactivating this object also stops its running coroutines, and CancelInvoke then stops
		// the polling.
		gameObject.SetActive (false);
		for(int i = 0;i < AnimaList.Count;i++)
		{
			if(AnimaList[i] == null)
			{
				continue;
			}
			AnimaList[i].transform.gameObject.SetActive(false);
			iTween.Stop(AnimaList[i].transform.gameObject);
			AnimaList[i].PauseAnima();
		}
		CancelInvoke ("CheckAnimaObj");
	}
}
