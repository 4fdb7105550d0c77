/*
 * Groups the fields for one operation of a DBCtrlType: three query strings, a key, byte data, an
 * AssetBundle and two callbacks.
 */
using System;
using UnityEngine;

//################################################################
// DBCtrData
//################################################################

public class DBCtrData
{
    public bool bSucces = false;               //Is Db open success
    public bool bNeedDeCompress = false;       //Is it need to decompress

    public DBCtrlType nCtrType;
    public string strQuery1;
    public string strQuery2;
    public string strQuery3;
    public string strKey;
    public Byte[] ByteData;
    public AssetBundle ab;
    /// <summary>
    /// Receives this whole object, while act2 receives only the AssetBundle.
    /// </summary>
    public Action<DBCtrData> act1;
    public Action<AssetBundle> act2;
}
