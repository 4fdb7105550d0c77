/*
 * Exposes MarchManager to Lua through the tolua runtime. Register declares the class with Base as
 * its parent and binds the public methods, the bTest field and a read-only out slot to static
 * callbacks. Each method callback follows one pattern: check the argument count, take the instance
 * from stack slot 1, then read and convert the remaining arguments. It calls the method inside a
 * try so a .NET exception becomes a Lua error, pushes any result, and returns how many values were
 * pushed. Lua calls these as obj:Method(...), so the instance counts as the first argument.
 */
using System;
using System.Collections;
using UnityEngine;
using LuaInterface;

public class LuaFramework_MarchManagerWrap
{
	public static void Register( LuaState L )
	{
		// Registrations sit between BeginClass and EndClass, which open and close this class's
		// table.
		L.BeginClass ( typeof( LuaFramework.MarchManager ), typeof( Base ), null );
		L.RegFunction ( "GetWarMager", new LuaCSFunction ( GetWarMager ) );
		L.RegFunction ( "GetMapManger", new LuaCSFunction ( GetMapManger ) );
		L.RegFunction ( "GetImageMager", new LuaCSFunction ( GetImageMager ) );
		L.RegFunction ( "GetKnife", new LuaCSFunction ( GetKnife ) );
		L.RegFunction ( "GetSmoke", new LuaCSFunction ( GetSmoke ) );
		L.RegFunction ( "GetAnimaCtr", new LuaCSFunction ( GetAnimaCtr ) );
		L.RegFunction ( "GetCameraRect", new LuaCSFunction ( GetCameraRect ) );
		L.RegFunction ( "GetCurServerTime", new LuaCSFunction ( GetCurServerTime ) );
		L.RegFunction ( "IsMe", new LuaCSFunction ( IsMe ) );
		L.RegFunction ( "GetMarchHash", new LuaCSFunction ( GetMarchHash ) );
		L.RegFunction ( "SetHash", new LuaCSFunction ( SetHash ) );
		L.RegFunction ( "AddMarch", new LuaCSFunction ( AddMarch ) );
		L.RegFunction ( "ResetMarch", new LuaCSFunction ( ResetMarch ) );
		L.RegFunction ( "RefreshMarchData", new LuaCSFunction ( RefreshMarchData ) );
		L.RegFunction ( "SetLineRootAct", new LuaCSFunction ( SetLineRootAct ) );
		L.RegFunction ( "RefreshLine", new LuaCSFunction ( RefreshLine ) );
		L.RegFunction ( "CreateCoroutine", new LuaCSFunction ( CreateCoroutine ) );
		L.RegFunction ( "ViewToMarchObj", new LuaCSFunction ( ViewToMarchObj ) );
		L.RegFunction ( "Reset", new LuaCSFunction ( Reset ) );
		// New is bound to a callback that always raises an error, so Lua scripts cannot construct
		// this component and must obtain an existing instance.
		L.RegFunction ( "New", new LuaCSFunction ( _CreateLuaFramework_MarchManager ) );
		// Lua's __eq metamethod routes == between two wrapped objects to op_Equality.
		L.RegFunction ( "__eq", new LuaCSFunction ( op_Equality ) );
		L.RegFunction ( "__tostring", new LuaCSFunction ( Lua_ToString ) );
		// bTest is a field, so it gets a getter and a setter rather than a function entry.
		L.RegVar ( "bTest", new LuaCSFunction ( get_bTest ), new LuaCSFunction ( set_bTest ) );
		// No setter is given, so out is read-only from Lua.
		L.RegVar ( "out", new LuaCSFunction ( get_out ), null );
		L.EndClass ();
	}

	static LuaFramework.MarchManager CheckSelf( IntPtr L )
	{
		// Raises a Lua error if slot 1 is not a MarchManager, which catches a call written with a
		// dot instead of a colon.
		return (LuaFramework.MarchManager)ToLua.CheckObject ( L, 1, typeof( LuaFramework.MarchManager ) );
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int _CreateLuaFramework_MarchManager( IntPtr L )
	{
		return LuaDLL.luaL_error ( L, "LuaFramework.MarchManager class does not have a constructor function" );
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int GetWarMager( IntPtr L )
	{
		// The count includes the instance, so one means no further arguments.
		ToLua.CheckArgsCount ( L, 1 );
		LuaFramework.MarchManager obj = CheckSelf ( L );
		LuaFramework.WarManager ret = null;
		try
		{
			ret = obj.GetWarMager ();
		}
		catch ( Exception e )
		{
			// Turns the caught .NET exception into a Lua error raised in the calling script.
			return LuaDLL.toluaL_exception ( L, e );
		}
		// Cast to UnityEngine.Object so the Unity-object push overload is chosen.
		ToLua.Push ( L, (UnityEngine.Object)ret );
		return 1;
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int GetMapManger( IntPtr L )
	{
		ToLua.CheckArgsCount ( L, 1 );
		LuaFramework.MarchManager obj = CheckSelf ( L );
		LuaFramework.MapManager ret = null;
		try
		{
			ret = obj.GetMapManger ();
		}
		catch ( Exception e )
		{
			return LuaDLL.toluaL_exception ( L, e );
		}
		ToLua.Push ( L, (UnityEngine.Object)ret );
		return 1;
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int GetImageMager( IntPtr L )
	{
		ToLua.CheckArgsCount ( L, 1 );
		LuaFramework.MarchManager obj = CheckSelf ( L );
		LuaFramework.ImageManger ret = null;
		try
		{
			ret = obj.GetImageMager ();
		}
		catch ( Exception e )
		{
			return LuaDLL.toluaL_exception ( L, e );
		}
		ToLua.Push ( L, (UnityEngine.Object)ret );
		return 1;
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int GetKnife( IntPtr L )
	{
		ToLua.CheckArgsCount ( L, 1 );
		LuaFramework.MarchManager obj = CheckSelf ( L );
		GameObject ret = null;
		try
		{
			ret = obj.GetKnife ();
		}
		catch ( Exception e )
		{
			return LuaDLL.toluaL_exception ( L, e );
		}
		ToLua.Push ( L, (UnityEngine.Object)ret );
		return 1;
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int GetSmoke( IntPtr L )
	{
		ToLua.CheckArgsCount ( L, 1 );
		LuaFramework.MarchManager obj = CheckSelf ( L );
		GameObject ret = null;
		try
		{
			ret = obj.GetSmoke ();
		}
		catch ( Exception e )
		{
			return LuaDLL.toluaL_exception ( L, e );
		}
		ToLua.Push ( L, (UnityEngine.Object)ret );
		return 1;
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int GetAnimaCtr( IntPtr L )
	{
		ToLua.CheckArgsCount ( L, 2 );
		LuaFramework.MarchManager obj = CheckSelf ( L );
		// The enum arrives as a boxed object rather than a number, so it is checked and unboxed as
		// AnimaType.
		AnimaType type = (AnimaType)ToLua.CheckObject ( L, 2, typeof( AnimaType ) );
		RuntimeAnimatorController ret = null;
		try
		{
			ret = obj.GetAnimaCtr ( type );
		}
		catch ( Exception e )
		{
			return LuaDLL.toluaL_exception ( L, e );
		}
		ToLua.Push ( L, (UnityEngine.Object)ret );
		return 1;
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int GetCameraRect( IntPtr L )
	{
		ToLua.CheckArgsCount ( L, 2 );
		LuaFramework.MarchManager obj = CheckSelf ( L );
		// Lua numbers are doubles; the value is narrowed to float here.
		float fScale = (float)LuaDLL.luaL_checknumber ( L, 2 );
		Vector2[] ret = null;
		try
		{
			ret = obj.GetCameraRect ( fScale );
		}
		catch ( Exception e )
		{
			return LuaDLL.toluaL_exception ( L, e );
		}
		// The array is pushed as a whole Array object.
		ToLua.Push ( L, (Array)ret );
		return 1;
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int GetCurServerTime( IntPtr L )
	{
		ToLua.CheckArgsCount ( L, 1 );
		LuaFramework.MarchManager obj = CheckSelf ( L );
		long ret;
		try
		{
			ret = obj.GetCurServerTime ();
		}
		catch ( Exception e )
		{
			return LuaDLL.toluaL_exception ( L, e );
		}
		// The long is pushed as a Lua number, a double, so server times above 2^53 would lose
		// precision.
		LuaDLL.lua_pushnumber ( L, ret );
		return 1;
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int IsMe( IntPtr L )
	{
		ToLua.CheckArgsCount ( L, 2 );
		LuaFramework.MarchManager obj = CheckSelf ( L );
		// Converts the double to long, truncating any fraction; ids beyond 2^53 cannot arrive
		// exactly.
		long uid = (long)LuaDLL.luaL_checknumber ( L, 2 );
		bool ret;
		try
		{
			ret = obj.IsMe ( uid );
		}
		catch ( Exception e )
		{
			return LuaDLL.toluaL_exception ( L, e );
		}
		LuaDLL.lua_pushboolean ( L, ret );
		return 1;
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int GetMarchHash( IntPtr L )
	{
		ToLua.CheckArgsCount ( L, 1 );
		LuaFramework.MarchManager obj = CheckSelf ( L );
		Hashtable ret = null;
		try
		{
			ret = obj.GetMarchHash ();
		}
		catch ( Exception e )
		{
			return LuaDLL.toluaL_exception ( L, e );
		}
		// PushObject hands Lua a reference to the live table, so edits made in Lua change
		// MarchManager's table.
		ToLua.PushObject ( L, ret );
		return 1;
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int SetHash( IntPtr L )
	{
		ToLua.CheckArgsCount ( L, 2 );
		LuaFramework.MarchManager obj = CheckSelf ( L );
		// A non-Hashtable argument raises a Lua error before SetHash is reached.
		Hashtable hash = (Hashtable)ToLua.CheckObject ( L, 2, typeof( Hashtable ) );
		try
		{
			obj.SetHash ( hash );
		}
		catch ( Exception e )
		{
			return LuaDLL.toluaL_exception ( L, e );
		}
		// Zero return values, so the Lua call yields nothing.
		return 0;
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int AddMarch( IntPtr L )
	{
		ToLua.CheckArgsCount ( L, 2 );
		LuaFramework.MarchManager obj = CheckSelf ( L );
		// The count and type checks run before the try, so their errors are raised directly rather
		// than through toluaL_exception.
		LuaFramework.WarMarchData data = (LuaFramework.WarMarchData)ToLua.CheckObject ( L, 2, typeof( LuaFramework.WarMarchData ) );
		try
		{
			obj.AddMarch ( data );
		}
		catch ( Exception e )
		{
			return LuaDLL.toluaL_exception ( L, e );
		}
		return 0;
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int ResetMarch( IntPtr L )
	{
		ToLua.CheckArgsCount ( L, 1 );
		LuaFramework.MarchManager obj = CheckSelf ( L );
		try
		{
			obj.ResetMarch ();
		}
		catch ( Exception e )
		{
			return LuaDLL.toluaL_exception ( L, e );
		}
		return 0;
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int RefreshMarchData( IntPtr L )
	{
		ToLua.CheckArgsCount ( L, 1 );
		LuaFramework.MarchManager obj = CheckSelf ( L );
		try
		{
			obj.RefreshMarchData ();
		}
		catch ( Exception e )
		{
			return LuaDLL.toluaL_exception ( L, e );
		}
		return 0;
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int SetLineRootAct( IntPtr L )
	{
		ToLua.CheckArgsCount ( L, 2 );
		LuaFramework.MarchManager obj = CheckSelf ( L );
		// Requires an actual Lua boolean in slot 2.
		bool bActive = LuaDLL.luaL_checkboolean ( L, 2 );
		try
		{
			obj.SetLineRootAct ( bActive );
		}
		catch ( Exception e )
		{
			return LuaDLL.toluaL_exception ( L, e );
		}
		return 0;
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int RefreshLine( IntPtr L )
	{
		ToLua.CheckArgsCount ( L, 1 );
		LuaFramework.MarchManager obj = CheckSelf ( L );
		try
		{
			obj.RefreshLine ();
		}
		catch ( Exception e )
		{
			return LuaDLL.toluaL_exception ( L, e );
		}
		return 0;
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int CreateCoroutine( IntPtr L )
	{
		ToLua.CheckArgsCount ( L, 2 );
		LuaFramework.MarchManager obj = CheckSelf ( L );
		// The coroutine must be a C# IEnumerator already wrapped for Lua.
		IEnumerator cor = (IEnumerator)ToLua.CheckObject ( L, 2, typeof( IEnumerator ) );
		try
		{
			obj.CreateCoroutine ( cor );
		}
		catch ( Exception e )
		{
			return LuaDLL.toluaL_exception ( L, e );
		}
		return 0;
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int ViewToMarchObj( IntPtr L )
	{
		// Six slots: the instance plus start and destination coordinates and the march id.
		ToLua.CheckArgsCount ( L, 6 );
		LuaFramework.MarchManager obj = CheckSelf ( L );
		// Each coordinate is truncated toward zero by the int cast, so 12.9 becomes 12.
		int nSX = (int)LuaDLL.luaL_checknumber ( L, 2 );
		int nSY = (int)LuaDLL.luaL_checknumber ( L, 3 );
		int nDestX = (int)LuaDLL.luaL_checknumber ( L, 4 );
		int nDestY = (int)LuaDLL.luaL_checknumber ( L, 5 );
		int marchId = (int)LuaDLL.luaL_checknumber ( L, 6 );
		try
		{
			obj.ViewToMarchObj ( nSX, nSY, nDestX, nDestY, marchId );
		}
		catch ( Exception e )
		{
			return LuaDLL.toluaL_exception ( L, e );
		}
		return 0;
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int Reset( IntPtr L )
	{
		ToLua.CheckArgsCount ( L, 1 );
		LuaFramework.MarchManager obj = CheckSelf ( L );
		try
		{
			obj.Reset ();
		}
		catch ( Exception e )
		{
			return LuaDLL.toluaL_exception ( L, e );
		}
		return 0;
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int op_Equality( IntPtr L )
	{
		ToLua.CheckArgsCount ( L, 2 );
		// Uses UnityEngine.Object equality, so a destroyed object compares equal to nil, unlike a
		// plain reference check.
		UnityEngine.Object left = (UnityEngine.Object)ToLua.ToObject ( L, 1 );
		UnityEngine.Object right = (UnityEngine.Object)ToLua.ToObject ( L, 2 );
		bool ret;
		try
		{
			ret = left == right;
		}
		catch ( Exception e )
		{
			return LuaDLL.toluaL_exception ( L, e );
		}
		LuaDLL.lua_pushboolean ( L, ret );
		return 1;
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int Lua_ToString( IntPtr L )
	{
		object obj = ToLua.ToObject ( L, 1 );
		// If slot 1 yields no object, nil is pushed instead of a string.
		if ( obj != null )
			LuaDLL.lua_pushstring ( L, obj.ToString () );
		else
			LuaDLL.lua_pushnil ( L );
		return 1;
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int get_bTest( IntPtr L )
	{
		// ToObject does no type check here, so a nil self reaches the try and the resulting
		// exception is reported with the nil-index message below.
		LuaFramework.MarchManager obj = (LuaFramework.MarchManager)ToLua.ToObject ( L, 1 );
		bool ret;
		try
		{
			ret = obj.bTest;
		}
		catch ( Exception e )
		{
			return LuaDLL.luaL_error ( L, obj == null ? "attempt to index bTest on a nil value" : e.Message );
		}
		LuaDLL.lua_pushboolean ( L, ret );
		return 1;
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int set_bTest( IntPtr L )
	{
		LuaFramework.MarchManager obj = (LuaFramework.MarchManager)ToLua.ToObject ( L, 1 );
		// The value is checked before the try, so a non-boolean raises its own error even when
		// self is nil.
		bool value = LuaDLL.luaL_checkboolean ( L, 2 );
		try
		{
			obj.bTest = value;
		}
		catch ( Exception e )
		{
			return LuaDLL.luaL_error ( L, obj == null ? "attempt to index bTest on a nil value" : e.Message );
		}
		return 0;
	}

	[MonoPInvokeCallback( typeof( LuaCSFunction ) )]
	static int get_out( IntPtr L )
	{
		// Pushes a fresh LuaOut marker that Lua passes where a C# out parameter of this type is
		// expected.
		ToLua.PushOut<LuaFramework.MarchManager> ( L, new LuaOut<LuaFramework.MarchManager> () );
		return 1;
	}
}
