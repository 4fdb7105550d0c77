using System.Collections.Generic;

namespace LuaFramework
{
    /// <summary>
    /// Keeps the game's event log, and sends events to TalkingData when the SDKs are on.
    /// </summary>
    public class LogManager : Base
    {
        /// <summary>"type key value" a line, oldest first.</summary>
        public List<string> DataList = new List<string>();

        public void AddDataToList(string strKey, string strValue, string strType = "")
        {
            DataList.Add(strType + " " + strKey + " " + strValue);
            Util.Log(strType + " " + strKey + " " + strValue);
        }

        public void AddTalkingDataGAEvent(string strEvent)
        {
            if (AppConst.bUseVelroZoSDK)
                TalkingDataGA.OnEvent(strEvent, null);
        }
    }
}
