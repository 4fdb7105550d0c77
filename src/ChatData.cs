/*
 * Plain holder of public fields for one chat record, with ids, text, item values, a time value,
 * flags and five integer parameters.
 */
using UnityEngine;

public class ChatData 
{
    public long nRoom;
    public byte nChatType;
    public long nChatID;
    public long nUserID;
    public string strName;
    public string strMsg;
    public int nHeadID;
    public long nTargetID;
    public byte nGiftType;
    public long nItemID;
    public long nItemCount;
    public long nCreateTime;
    public bool bMe;
    /// <summary>
    /// Only bNew starts true in each new instance; every other field starts at zero, null or false.
    /// </summary>
    public bool bNew = true;
    public bool bSuperLink;
    public int param1;
    public int param2;
    public int param3;
    public int param4;
    public int param5;
}
