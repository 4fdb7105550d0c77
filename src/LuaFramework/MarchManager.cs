/*
 * Serves as the Lua-facing hub for the march view. On its first Start it changes global rendering
 * settings, finds the WarManager and MapManager under fixed child paths and the ImageManger on its
 * own object, and initialises each one. It also caches two effect objects and loads two animator
 * controllers. Most other methods forward to those managers, so they need Start to have run first;
 * only ViewToMarchObj looks up its manager on demand. March records go to a WarMarchDataManager,
 * while a separate Hashtable is exposed for callers to read or swap.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LuaFramework
{
	public class MarchManager : Base
	{
		/// <summary>
		/// Returned and replaced by reference, so callers share this table; ResetMarch clears
		/// whichever table was last set.
		/// </summary>
		Hashtable marchHash = new Hashtable (); 
		WarMarchDataManager marchManager = new WarMarchDataManager ();
		WarManager mWarManager;
		MapManager mMapManager;
		ImageManger mImageManger;
		/// <summary>
		/// Guards Start so its setup runs once; Reset re-arms it.
		/// </summary>
		private bool bFirst = true;
		GameObject Knife;
		GameObject Smoke;
		int mMinLevel, mMaxLevel;
		RuntimeAnimatorController normalCtr, sheildCtr;

		/// <summary>
		/// When false, SetLineRootAct and RefreshLine return without doing anything.
		/// </summary>
		public bool bTest;

		public WarManager GetWarMager()
		{
			return mWarManager;
		}

		public MapManager GetMapManger()
		{
			return mMapManager;
		}

		public ImageManger GetImageMager()
		{
			return mImageManger;
		}

		public GameObject GetKnife()
		{
			return Knife;
		}

		public GameObject GetSmoke()
		{
			return Smoke;
		}

		public RuntimeAnimatorController GetAnimaCtr( AnimaType type )
		{
			// Any value other than Normal yields the shield controller.
			if ( type == AnimaType.Normal )
				return normalCtr;
			else
				return sheildCtr;
		}

		public Vector2[] GetCameraRect( float fScale )
		{
			return mWarManager.GetCameraRect ( fScale );
		}

		public long GetCurServerTime()
		{
			return mWarManager.GetCurServerTime ();
		}

		public bool IsMe( long uid )
		{
			return mWarManager.IsMe ( uid );
		}

		public Hashtable GetMarchHash()
		{
			return marchHash;
		}

		public void SetHash( Hashtable hash )
		{
			marchHash = hash;
		}

		public void AddMarch( WarMarchData data )
		{
			if ( marchManager == null )
				marchManager = new WarMarchDataManager ();
			marchManager.AddMarch ( data );
		}
				
		public void ResetMarch()
		{
			if( marchManager != null)
				marchManager.Reset ();
			marchHash.Clear();
		}

		public void RefreshMarchData()
		{
			mWarManager.RefreshMarchData ();
		}

		public void SetLineRootAct( bool bActive )
		{
			if ( !bTest )
				return;
			mWarManager.SetLineRootAct (bActive);
		}

		public void RefreshLine()
		{
			if ( !bTest )
				return;
			mImageManger.RefreshMarchLine ();
		}

		public void CreateCoroutine( IEnumerator cor )
		{
			mWarManager.StartActivation ( cor );
		}

		public void ViewToMarchObj( int nSX, int nSY, int nDestX, int nDestY, int marchId )
		{
			// Looked up here because this may be called before Start has assigned the field.
			if (mImageManger == null)
				mImageManger = this._transform.GetComponent<ImageManger> ();
			mImageManger.ViewToMarchObj ( nSX, nSY, nDestX, nDestY, marchId );
		}

		public void Reset()
		{
			bFirst = true;
		}
		// Use this for initialization
		void Start ()
		{
			if (!bFirst)
				return;
			bFirst = false;
			// These are application-wide settings, not scoped to this object.
			QualitySettings.antiAliasing = 1;
			QualitySettings.SetQualityLevel ( 2 );
			Application.targetFrameRate = 20;
			mWarManager = this._transform.FindChild ( "GameRoot/WorldMap" ).GetComponent<WarManager>();
			mWarManager.Init ();
			mMapManager = this._transform.FindChild("GameRoot/WorldMap/MapCenter/Map/island").GetComponent<MapManager>();
			mMapManager.Init();
			mImageManger = this._transform.GetComponent<ImageManger>();;
			mImageManger.Init();

			Knife = transform.FindChild ("GameRoot/WorldMap/Knife").gameObject;
			Smoke = transform.FindChild ("GameRoot/WorldMap/Smoke").gameObject;

			RuntimeAnimatorController normal = Resources.Load ( "UI/Animator/NormalCtr" , typeof( RuntimeAnimatorController ) ) as RuntimeAnimatorController;
			RuntimeAnimatorController sheild = Resources.Load ( "UI/Animator/SheildCtr" , typeof( RuntimeAnimatorController ) ) as RuntimeAnimatorController;
			// If either controller fails to load, both fields keep their earlier values (null on a
			// first run), so GetAnimaCtr then returns null.
			if ( null == normal || null == sheild )
				return;
			normalCtr = normal;
			sheildCtr = sheild;
		}
		
	}
}
