/*
 * Exposes UIUnlockanima components to Lua through the ToLua binding layer. Register declares the
 * class under MonoBehaviour and binds each Lua name to a static callback. Each callback reads its
 * arguments from the Lua stack at L, calls into the component, and returns how many values it
 * pushed back. Exceptions thrown by the component are turned into Lua errors instead of
 * propagating out of the callback.
 */
using System;
using LuaInterface;

public class UIUnlockanimaWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(UIUnlockanima), typeof(UnityEngine.MonoBehaviour), null);
		L.RegFunction("setunlockeffect", new LuaCSFunction(UIUnlockanimaWrap.setunlockeffect));
		// New is bound to a callback that always raises a Lua error, so scripts cannot create this
		// component with New.
		L.RegFunction("New", new LuaCSFunction(UIUnlockanimaWrap._CreateUIUnlockanima));
		L.RegFunction("__eq", new LuaCSFunction(UIUnlockanimaWrap.op_Equality));
		L.RegFunction("__tostring", new LuaCSFunction(UIUnlockanimaWrap.Lua_ToString));
		L.RegVar("EffectPre", new LuaCSFunction(UIUnlockanimaWrap.get_EffectPre), new LuaCSFunction(UIUnlockanimaWrap.set_EffectPre));
		L.RegVar("ImageCover", new LuaCSFunction(UIUnlockanimaWrap.get_ImageCover), new LuaCSFunction(UIUnlockanimaWrap.set_ImageCover));
		// Passing null as the setter makes out read-only from Lua.
		L.RegVar("out", new LuaCSFunction(UIUnlockanimaWrap.get_out), null);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int _CreateUIUnlockanima(IntPtr L)
	{
		return LuaDLL.luaL_error(L, "UIUnlockanima class does not have a constructor function");
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int setunlockeffect(IntPtr L)
	{
		// Exactly two arguments are required, the component and a GameObject; a wrong count or
		// type raises a Lua error before the component is called.
		ToLua.CheckArgsCount(L, 2);
		UIUnlockanima uIUnlockanima = (UIUnlockanima)ToLua.CheckObject(L, 1, typeof(UIUnlockanima));
		UnityEngine.GameObject gameObject = (UnityEngine.GameObject)ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
		try
		{
			uIUnlockanima.setunlockeffect(gameObject);
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int op_Equality(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		// Casting both operands to UnityEngine.Object makes the comparison use Unity's overloaded
		// equality rather than plain reference equality.
		UnityEngine.Object @object = (UnityEngine.Object)ToLua.ToObject(L, 1);
		UnityEngine.Object object2 = (UnityEngine.Object)ToLua.ToObject(L, 2);
		bool flag;
		try
		{
			flag = @object == object2;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
		LuaDLL.lua_pushboolean(L, flag);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Lua_ToString(IntPtr L)
	{
		// Both branches push exactly one value, a string or nil, so the method always reports one
		// result.
		object obj = ToLua.ToObject(L, 1);
		int result;
		if (obj != null)
		{
			LuaDLL.lua_pushstring(L, obj.ToString());
			result = 1;
		}
		else
		{
			LuaDLL.lua_pushnil(L);
			result = 1;
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_EffectPre(IntPtr L)
	{
		// ToObject does no type check, so a nil self arrives as null; the resulting exception is
		// caught and reported with a nil-index message instead of the raw exception text.
		UIUnlockanima uIUnlockanima = (UIUnlockanima)ToLua.ToObject(L, 1);
		UnityEngine.GameObject ret = null;
		try
		{
			ret = uIUnlockanima.EffectPre;
		}
		catch (Exception e)
		{
			return LuaDLL.luaL_error(L, uIUnlockanima == null ? "attempt to index EffectPre on a nil value" : e.Message);
		}
		// The cast selects the Unity-object overload of Push.
		ToLua.Push(L, (UnityEngine.Object)ret);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_ImageCover(IntPtr L)
	{
		UIUnlockanima uIUnlockanima = (UIUnlockanima)ToLua.ToObject(L, 1);
		UnityEngine.GameObject ret = null;
		try
		{
			ret = uIUnlockanima.ImageCover;
		}
		catch (Exception e)
		{
			return LuaDLL.luaL_error(L, uIUnlockanima == null ? "attempt to index ImageCover on a nil value" : e.Message);
		}
		ToLua.Push(L, (UnityEngine.Object)ret);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_EffectPre(IntPtr L)
	{
		UIUnlockanima uIUnlockanima = (UIUnlockanima)ToLua.ToObject(L, 1);
		// CheckUnityObject raises a Lua error if the second argument is not a GameObject.
		UnityEngine.GameObject effectPre = (UnityEngine.GameObject)ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
		try
		{
			uIUnlockanima.EffectPre = effectPre;
		}
		catch (Exception e)
		{
			return LuaDLL.luaL_error(L, uIUnlockanima == null ? "attempt to index EffectPre on a nil value" : e.Message);
		}
		// Setters push nothing, so zero results are returned.
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_ImageCover(IntPtr L)
	{
		UIUnlockanima uIUnlockanima = (UIUnlockanima)ToLua.ToObject(L, 1);
		UnityEngine.GameObject imageCover = (UnityEngine.GameObject)ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
		try
		{
			uIUnlockanima.ImageCover = imageCover;
		}
		catch (Exception e)
		{
			return LuaDLL.luaL_error(L, uIUnlockanima == null ? "attempt to index ImageCover on a nil value" : e.Message);
		}
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_out(IntPtr L)
	{
		// Each read of out pushes a fresh LuaOut marker for this type.
		ToLua.PushOut<UIUnlockanima>(L, new LuaOut<UIUnlockanima>());
		return 1;
	}
}
