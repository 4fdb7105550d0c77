using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

namespace LuaFramework
{
    /// <summary>
    /// The game's local store: byte values by key in the SQLite file that Type_Open names (table
    /// data), and the asset bundles read from it, kept until RemoveBundle/RemoveBundleData.
    /// Every callback runs before SetDBCtr returns.
    /// </summary>
    public class DBManager : Base
    {
        private SqliteConnection db = null;
        //Unity names bundles in lower case; callers ask in either case (LoadObj lowers, RemoveBundle not)
        private Dictionary<string, AssetBundle> BundleList = new Dictionary<string, AssetBundle>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// bSucces tells: Type_Open the file opened and holds the table; Type_Get the key was found;
        /// the others ran without error. With bAsset the value is loaded as an AssetBundle, and act2
        /// gets it (null when the key is missing).
        /// </summary>
        public void SetDBCtr(DBCtrlType type, string strKey, byte[] data = null, Action<DBCtrData> act1 = null, Action<AssetBundle> act2 = null, bool bAsset = false)
        {
            DBCtrData dbdata = new DBCtrData();
            dbdata.nCtrType = type;
            dbdata.strKey = strKey;
            try
            {
                switch (type)
                {
                    case DBCtrlType.Type_Open:
                        Close();
                        SqliteConnectionStringBuilder str = new SqliteConnectionStringBuilder();
                        str.DataSource = strKey;
                        str.Mode = SqliteOpenMode.ReadWrite;
                        str.Pooling = false;
                        db = new SqliteConnection(str.ToString());
                        db.Open();
                        Run("SELECT count(*) FROM data", null, null);
                        break;
                    case DBCtrlType.Type_Close:
                        Close();
                        break;
                    case DBCtrlType.Type_Get:
                        if (!bAsset || !BundleList.TryGetValue(strKey, out dbdata.ab) || dbdata.ab == null)
                        {
                            dbdata.ByteData = Run("SELECT value FROM data WHERE key = $key", strKey, null) as byte[];
                            if (bAsset && dbdata.ByteData != null)
                                BundleList[strKey] = dbdata.ab = AssetBundle.LoadFromMemory(dbdata.ByteData);
                        }
                        dbdata.bSucces = dbdata.ByteData != null || dbdata.ab != null;
                        break;
                    case DBCtrlType.Type_Updata:
                        Run("INSERT OR REPLACE INTO data (key, value) VALUES ($key, $value)", strKey, data);
                        break;
                    case DBCtrlType.Type_Del:
                        Run("DELETE FROM data WHERE key = $key", strKey, null);
                        break;
                }
                if (type != DBCtrlType.Type_Get)
                    dbdata.bSucces = true;
            }
            catch (Exception e)
            {
                Util.Log("DB " + type + " " + strKey + " : " + e.Message);
            }
            if (act1 != null)
                act1(dbdata);
            if (act2 != null)
                act2(dbdata.ab);
        }

        private object Run(string strSql, string strKey, byte[] data)
        {
            using (SqliteCommand cmd = db.CreateCommand())
            {
                cmd.CommandText = strSql;
                if (strKey != null)
                    cmd.Parameters.AddWithValue("$key", strKey);
                if (data != null)
                    cmd.Parameters.AddWithValue("$value", data);
                return cmd.ExecuteScalar();
            }
        }

        private void Close()
        {
            if (db != null)
                db.Dispose();
            db = null;
        }

        void OnDestroy()
        {
            Close();
        }

        /// <summary>
        /// Drops the bundle; what was loaded from it stays.
        /// </summary>
        public void RemoveBundle(string strKey)
        {
            Unload(strKey, false);
        }

        /// <summary>
        /// Drops the bundle and destroys what was loaded from it (instances made from it stay).
        /// </summary>
        public void RemoveBundleData(string strKey)
        {
            Unload(strKey, true);
        }

        private void Unload(string strKey, bool bAll)
        {
            AssetBundle ab;
            if (!BundleList.TryGetValue(strKey, out ab))
                return;
            BundleList.Remove(strKey);
            if (ab != null)
                ab.Unload(bAll);
        }

        /// <summary>
        /// First start: copies the shipped DataFile.db from StreamingAssets into persistentDataPath,
        /// opens it, writes the version and starts Lua, as CheckDB does for a kept database.
        /// </summary>
        public IEnumerator LoadFormWWWForAndroid()
        {
            string path = Application.persistentDataPath + "/DataFile.db";
            WWW www = new WWW("file://" + Application.streamingAssetsPath + "/DataFile.db");
            yield return www;

            bool bOpen = false;
            if (string.IsNullOrEmpty(www.error))
            {
                File.WriteAllBytes(path, www.bytes);
                SetDBCtr(DBCtrlType.Type_Open, path, null, delegate(DBCtrData data) { bOpen = data.bSucces; });
            }
            if (!bOpen)
            {
                Util.LogError("DB copy failed " + www.error);
                gamemager.LocalBox.OPenMsg("DB Order is error \nPlease restart game.", MsgType.None);
                yield break;
            }
            gamemager.SetVersionNum();
            gamemager.DBOpenSuccessCallBack();
            gamemager.SetGameStartLog(GameStartTimeNode.Game_CheckDBOK);
            gamemager.StartBaseLua();
        }
    }
}
