using System;
using System.Collections.Generic;
using UnityEngine;
namespace SELDATEC
{
	/// <summary>
	/// Event tracker for the native tracking SDK.
	/// </summary>
	public class TSEventTracker
	{
		#region Constant
		
		/// <summary>
		/// Left at its default of 0. The levels run from 0 (none) to 5 (verbose) and are passed
		/// unchanged to setLogLevel.
		/// </summary>
		public static int LogLevelNone;
		public static int LogLevelError = 1;
		public static int LogLevelWarn = 2;
		public static int LogLevelInfo = 3;
		public static int LogLevelDebug = 4;
		public static int LogLevelVerbose = 5;
		
		
		/// <summary>
		/// Registration method
		/// </summary>
		public static string SELDATECRegistrationMethodVelrozo = "Velrozo";
		public static string SELDATECRegistrationMethodGameCenter = "GameCenter";
		public static string SELDATECRegistrationMethodGooglePlay = "GooglePlay";
        public static string SELDATECRegistrationMethodFacebook = "Facebook";
		public static string SELDATECRegistrationMethodTwitter = "Twitter";
		public static string SELDATECRegistrationMethodWechat = "Wechat";
		public static string SELDATECRegistrationMethodQQ = "QQ";
		public static string SELDATECRegistrationMethodWeibo = "Weibo";


		/// <summary>
		/// Tracking parameter.
		/// </summary>
		public static string SELDATEC_EVENT_VALUE = "event_value";
		public static string SELDATEC_EVENT_VALUE1 = "event_value1";
		public static string SELDATEC_EVENT_VALUE2 = "event_value2";
		public static string SELDATEC_EVENT_VALUE3 = "event_value3";
		public static string SELDATEC_EVENT_VALUE4 = "event_value4";
		public static string SELDATEC_EVENT_VALUE5 = "event_value5";
		public static string SELDATEC_EVENT_VALUE6 = "event_value6";
		public static string SELDATEC_EVENT_VALUE7 = "event_value7";
		public static string SELDATEC_EVENT_VALUE8 = "event_value8";
		public static string SELDATEC_EVENT_VALUE9 = "event_value9";
		public static string SELDATEC_EVENT_VALUE10 = "event_value10";
		public static string SELDATEC_EVENT_ATTRIBUTE = "event_attribute";
		public static string SELDATEC_EVENT_ATTRIBUTE1 = "event_attribute1";
		public static string SELDATEC_EVENT_ATTRIBUTE2 = "event_attribute2";
		public static string SELDATEC_EVENT_ATTRIBUTE3 = "event_attribute3";
		public static string SELDATEC_EVENT_ATTRIBUTE4 = "event_attribute4";
		public static string SELDATEC_EVENT_ATTRIBUTE5 = "event_attribute5";
		#endregion
		

#region Tracker
		/// <summary>
		/// Each wrapper below calls a static Java method named by its string. That string must
		/// match the Java name exactly, and the C# argument types (int, long, double, bool, string)
		/// choose the Java signature that is called.
		/// </summary>
		protected static AndroidJavaClass Tracker
        {
            get { return SingletonHolder.trackerClass; }
        }
        protected static AndroidJavaObject Activity
        {
            get { return SingletonHolder.Activity; }
        }

		/// <summary>
		/// The static constructor runs once, on the first access to Tracker or Activity, so no Java
		/// lookup happens before the first tracking call. If it throws, every later access throws
		/// TypeInitializationException and the lookup is not retried.
		/// </summary>
		private static class SingletonHolder
        {
            public static AndroidJavaClass trackerClass;
            public static AndroidJavaObject Activity;
                
            static SingletonHolder()
            {
                trackerClass = new AndroidJavaClass("com.velrozo.platformsdk.EventTracker");
                // Only the UnityPlayer class handle is disposed here. The activity it returns
                // stays referenced through Activity.
                using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                { 
                    Activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                }
            }
        }

		/// <summary>
		/// This instance method releases the two static handles that every static wrapper shares.
		/// The static constructor never runs again to recreate them, so call it only when no more
		/// tracking calls will follow.
		/// </summary>
		public void Dispose()
        {
            Tracker.Dispose();
			Activity.Dispose();
        }
		
		
	
		/// <summary>
		/// Update the game server configuration.
		/// </summary>
		public static void update()
		{
			Tracker.CallStatic("update");
		}

		/// <summary>
		/// Tracks information concerned with user login.
		/// </summary>
		/// <param name="description">login event description.</param>
		public static void trackLogin(bool isSucceed, string description)
		{
			Tracker.CallStatic("trackLogin",isSucceed,description);
		}

		/// <summary>
		/// Track registration method
		/// </summary>
		/// <param name="registrationMethod">Registration method.</param>
		public static void trackRegistration(string registrationMethod)
		{
			Tracker.CallStatic("trackRegistration",registrationMethod);
		}
		
		/// <summary>
		/// Track an achievement. eg:pass a checkpoint, kill a monster, exit an instance, reach a special condition...
		/// </summary>
		/// <param name="name">Achievement name.</param>
		public static void trackAchievement(string name)
		{
			Tracker.CallStatic("trackAchievement",name);
		}
		
		/// <summary>
		/// Tracks the achieved level.Eg: when your player hits a new level or rank
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="level">Level.</param>
		public static void trackAchievedLevel(string name, int level)
		{
			Tracker.CallStatic("trackAchievedLevel",name,level);
		}
		
		/// <summary>
		/// record a buyItem event, if used cash to trade,please use trackBeginPay
		/// </summary>
		/// <param name="itemName">item name</param>
		/// <param name="quantity">item quantity</param>
		/// <param name="vitualUnitPrice">Virtual unit price of the item</param>
		public static void trackBuyItem( string itemName, int quantity, long vitualUnitPrice)
		{
			// vitualUnitPrice is a long, so the Java method must declare a long. Passing an int
			// instead would look up a different signature.
			Tracker.CallStatic("trackBuyItem",itemName,quantity,vitualUnitPrice);
		}
		
		/// <summary>
		/// record a useItem event
		/// </summary>
		/// <param name="itemName">item name</param>
		/// <param name="quantity">item quantity</param>
		public static void trackUseItem( string itemName, int quantity, long vitualUnitPrice)
		{
			Tracker.CallStatic("trackUseItem",itemName,quantity,vitualUnitPrice);
		}
		
		
		/// <summary>
		/// Track the begin of a timed event. eg: user in match for award, kill world boss...
		/// </summary>
		/// <param name="eventName">Event name.</param>
		public static void trackTimedEventBegin(string eventName)
		{
			Tracker.CallStatic("trackTimedEventBegin",eventName);
		}
		
		/// <summary>
		/// Track the end of a timed event. eg: user end match, world boss is dead...
		/// </summary>
		/// <param name="eventName">Event name.</param>
		public static void trackTimedEventEnd(string eventName)
		{
			Tracker.CallStatic("trackTimedEventEnd",eventName);
		}


		/// <summary>
		/// Track the player enter a scene.
		/// </summary>
		/// <param name="sceneName">Scene name.</param>
		public static void trackEnterScene(string sceneName)
		{
			Tracker.CallStatic("trackEnterScene",sceneName);
		}

		/// <summary>
		/// Sets the track in scene interval.
		/// </summary>
		/// <param name="interval">Interval.</param>
		public static void setTrackInSceneInterval(double interval)
		{
			// interval goes across as a Java double, so the Java method must take a double.
			Tracker.CallStatic("setTrackInSceneInterval",interval);
		}
		
		/// <summary>
		/// Track the begin of a pay event.eg: call purchase prompt
		/// </summary>
		/// <param name="productID">Product identifier.</param>
		/// <param name="productName">Product name.</param>
		/// <param name="unitPrice">Unit price.</param>
		/// <param name="quantity">Quantity.</param>
		public static void trackBeginPay(string productID, string productName, double unitPrice, int quantity){
			// The Java signature resolved here is (String, String, double, int). trackCancelPay
			// uses the same one.
			Tracker.CallStatic("trackBeginPay",productID,productName,unitPrice,quantity);
        }
		
		/// <summary>
		/// Track the cancel of a pay event.eg: player close purchase prompt
		/// </summary>
		/// <param name="productID">Product identifier.</param>
		/// <param name="productName">Product name.</param>
		/// <param name="unitPrice">Unit price.</param>
		/// <param name="quantity">Quantity.</param>
		public static void trackCancelPay(string productID, string productName, double unitPrice, int quantity){
			Tracker.CallStatic("trackCancelPay",productID,productName,unitPrice,quantity);
		}

		
		/// <summary>
		/// Track the end of a pay event.eg: purchase done from the store
		/// </summary>
		/// <param name="productID">Product identifier.</param>
		/// <param name="productName">Product name.</param>
		/// <param name="unitPrice">Unit price.</param>
		/// <param name="quantity">Quantity.</param>
		/// <param name="transactionID">Transaction identifier.</param>
		/// <param name="isSucceed">If set to <c>true</c>,the pay event succeeded.</param>
		public static void trackEndPayStore(string productID, string productName, double unitPrice, int quantity,string transactionID, bool isSucceed)
		{
			// The resolved signature is (String, String, double, int, String, boolean).
			// trackEndPay uses the same one.
			Tracker.CallStatic("trackEndPayStore",productID,productName,unitPrice,quantity,transactionID,isSucceed);
		}
		
		
		/// <summary>
		/// Track the end of a pay event.eg: purchase result callback from game server
		/// </summary>
		/// <param name="productID">Product identifier.</param>
		/// <param name="productName">Product name.</param>
		/// <param name="unitPrice">Unit price.</param>
		/// <param name="quantity">Quantity.</param>
		/// <param name="transactionID">Transaction identifier.</param>
		/// <param name="isSucceed">If set to <c>true</c>,the pay event succeeded.</param>
		public static void trackEndPay(string productID, string productName, double unitPrice, int quantity,
		                                  string transactionID, bool isSucceed)
		{
			Tracker.CallStatic("trackEndPay",productID,productName,unitPrice,quantity,transactionID,isSucceed);
		}

		/// <summary>
		/// Track an event.
		/// </summary>
		/// <param name="eventName">Event name.</param>
		public static void trackEvent(string eventName)
		{
			Tracker.CallStatic("trackEvent",eventName);
		}

		/// <summary>
		/// Track an event with parameters.
		/// </summary>
		/// <param name="eventName">Event name.</param>
		/// <param name="parameters">Parameters.</param>
		public static void trackEvent(string eventName, Dictionary<string, string> parameters){
			// parameters must not be null, because ToJavaHashMap enumerates it directly. An empty
			// dictionary sends an empty HashMap.
			using (AndroidJavaObject map = ToJavaHashMap(parameters))
				Tracker.CallStatic("trackEvent",eventName,map);
		}

     /// <summary>
     /// Builds a java.util.HashMap through raw JNI. The put method ID is looked up once and reused
     /// for every entry.
     /// </summary>
     private static AndroidJavaObject ToJavaHashMap(Dictionary<string,string> dic) 
     {
         var map = new AndroidJavaObject("java.util.HashMap");
         // Generic put(K, V) erases to Object parameters and an Object return, so this is the
         // signature the lookup has to use.
         IntPtr method = AndroidJNIHelper.GetMethodID(map.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
         // The same two-slot array is refilled for each entry, and CreateJNIArgArray converts it
         // again on every call.
         object[] args = new object[2];
         foreach (KeyValuePair<string, string> kvp in dic)
         {
             using (AndroidJavaObject k = new AndroidJavaObject("java.lang.String", kvp.Key))
             {
                 // Disposing k and v releases only the C# references. The HashMap holds its own
                 // references to the Java strings, so the stored entries stay valid.
                 using (AndroidJavaObject v = new AndroidJavaObject("java.lang.String", kvp.Value))
                 {
                     args[0] = k;
                     args[1] = v;
                     // The previous value that put returns is discarded. Dictionary keys are
                     // distinct, so no entry overwrites another.
                     AndroidJNI.CallObjectMethod(map.GetRawObject(), method, AndroidJNIHelper.CreateJNIArgArray(args));
                 }
             }
         }

         // The caller receives the map and is responsible for disposing it.
         return map;
     }
		
		/// <summary>
		/// Set user ID.
		/// </summary>
		public static void setUserID(string userID)
		{
			Tracker.CallStatic("setUserID",userID);
		}

		
		/// <summary>
		/// Set user name.
		/// </summary>
		public static void setUserName(string userName)
		{
			Tracker.CallStatic("setUserName",userName);
		}
		
		/// <summary>
		/// Set user language.
		/// </summary>
		public static void setUserLanguage(string userLanguage)
		{
			Tracker.CallStatic("setUserLanguage",userLanguage);
		}
		
		/// <summary>
		/// Set user level.
		/// </summary>
		public static void setLevel(int level)
		{
			Tracker.CallStatic("setLevel",level);
		}
		
		/// <summary>
		/// Set user gender.
		/// </summary>
		public static void setGender(string gender)
		{
			Tracker.CallStatic("setGender",gender);
		}

		/// <summary>
		/// Set User age.
		/// </summary>
		public static void setAge(int age)
		{
			Tracker.CallStatic("setAge",age);
		}
		
		/// <summary>
		/// Sets the vip level.
		/// </summary>
		public static void setVipLevel(int vipLevel)
		{
			Tracker.CallStatic("setVipLevel",vipLevel);
		}
		
		/// <summary>
		/// Set the server id.
		/// </summary>
		public static void setServerID(string serverID)
		{
			Tracker.CallStatic("setServerID",serverID);
		}
		
		/// <summary>
		/// Set server sub id.
		/// </summary>
		public static void setServerSubID(string serverSubID)
		{
			Tracker.CallStatic("setServerSubID",serverSubID);
		}
		
		/// <summary>
		///  Set up user IP address
		/// </summary>
		public static void setIPAddress(string ip)
		{
			Tracker.CallStatic("setIPAddress",ip);
		}
		
		/// <summary>
		///  Set up user facebook ID.
		/// </summary>
		public static void setFacebookID(string facebookID)
		{
			Tracker.CallStatic("setFacebookID",facebookID);
		}

		/// <summary>
		///  Set up user twitter ID.
		/// </summary>
		public static void setTwitterID(string twitterID)
		{
			Tracker.CallStatic("setTwitterID",twitterID);
		}
		
		/// <summary>
		///  Set up user Google+ ID.
		/// </summary>
		public static void setGooglePlusID(string googlePlusID)
		{
			Tracker.CallStatic("setGooglePlusID",googlePlusID);
		}
		
		/// <summary>
		///  Set up user weibo ID.
		/// </summary>
		public static void setWeiboID(string weiboID)
		{
			Tracker.CallStatic("setWeiboID",weiboID);
		}
		
		/// <summary>
		///  Set up user weChat ID.
		/// </summary>
		public static void setWeixinID(string weixinID)
		{
			Tracker.CallStatic("setWeixinID",weixinID);
		}
		
		/// <summary>
		///  Set up user QQ ID.
		/// </summary>
		public static void setQQID(string QQID)
		{
			Tracker.CallStatic("setQQID",QQID);
		}		
				
		/// <summary>
		///  Set up user attribute 1,your can set it by youself.
		/// </summary>
		public static void setUserAttribute1(string attribute)
		{
			Tracker.CallStatic("setUserAttribute1",attribute);
		}

		/// <summary>
		///  Set up user attribute 2,your can set it by youself.
		/// </summary>
		public static void setUserAttribute2(string attribute)
		{
			Tracker.CallStatic("setUserAttribute2",attribute);
		}

		/// <summary>
		///  Set up user attribute 3,your can set it by youself.
		/// </summary>
		public static void setUserAttribute3(string attribute)
		{
			Tracker.CallStatic("setUserAttribute3",attribute);
		}

		/// <summary>
		///  Set up user attribute 4,your can set it by youself.
		/// </summary>
		public static void setUserAttribute4(string attribute)
		{
			Tracker.CallStatic("setUserAttribute4",attribute);
		}

		/// <summary>
		///  Set up user attribute 5,your can set it by youself.
		/// </summary>
		public static void setUserAttribute5(string attribute)
		{
			Tracker.CallStatic("setUserAttribute5",attribute);
		}
		/// <summary>
		/// Set the currency.
		/// </summary>
		public static void setCurrency( string currency ){
			Tracker.CallStatic("setCurrency",currency);
        }

#endregion
		/// <summary>
		/// Sets the debug mode.,true is testing enviroment; false is product enviroment.
		/// </summary>
		/// <param name="isDebugMode">If set to <c>true</c> is test mode.</param>
		public static void setDebugMode(bool isDebugMode)
		{
			Tracker.CallStatic("setDebugMode",isDebugMode);
		}

		
		/// <summary>
		/// Sets the log level.
		/// </summary>
		/// <param name="level">Level.</param>
		public static void setLogLevel(int level)
		{
			Tracker.CallStatic("setLogLevel", level);
		}



		/// <summary>
		/// Gets the name of the platform.
		/// </summary>
		/// <returns>The platform name.</returns>
		public static string getPlatformName()
		{
	       // The Java String result is converted to a C# string. A Java null comes back as null.
	       return Tracker.CallStatic<string>("getPlatformName");
		}
		

		/// <summary>
		/// Gets the platform version.
		/// </summary>
		/// <returns>The platform version.</returns>
		public static string getPlatformVersion()
		{
			 return Tracker.CallStatic<string>("getPlatformVersion");
		}

		
	}



}
