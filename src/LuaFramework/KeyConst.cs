namespace LuaFramework
{
    /// <summary>
    /// SDK ids. The arrays are indexed by AppConst.nLoginType (ChannelType: google, test_fj).
    /// </summary>
    public static class KeyConst
    {
        public static string[] strTalkingDataID = { "YOUR_TALKINGDATA_APP_ID", "YOUR_TALKINGDATA_APP_ID" };
        public static string[] strTalkingDataChanel = { "google", "test_fj" };

        public static string strHelpShiftKey = "YOUR_HELPSHIFT_API_KEY";
        public static string strHelpShiftDomain = "YOUR_HELPSHIFT_DOMAIN";
        public static string strHelpShiftID = "YOUR_HELPSHIFT_APP_ID";

        /// <summary>Java class that receives the activity at start, per channel.</summary>
        public static string[] strMainClass = { "YOUR_MAIN_CLASS", "YOUR_MAIN_CLASS" };
    }
}
