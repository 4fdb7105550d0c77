/*
 * Keeps one TCP connection to a game server and moves bytes between it and Lua script functions,
 * from a Unity component. ConnectSever resolves the endpoint and calls Reconnect. Socket callbacks
 * on other threads only set flags or enqueue an eReconennectMsgType. Update on the main thread
 * drains that queue, reads any ready bytes into pooled MemBlocks in MsgList, calls the script
 * function gs_recv while data is flagged, and starts at most one queued send. Scripts take framed
 * bytes back with GetMsg, and a heartbeat every 10 seconds estimates ping and starts
 * StartReconnect when replies stop.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net.Sockets;
using System;
using System.Text;
using System.Net;
using System.Collections;
using Assets.LuaFramework.Scripts.Game.Manager;

namespace LuaFramework
{
    public class NetworkManager : Base
    {

        private class MsgBuf
        {
            public byte[] Msg;
            public int nLen;
        }

        /// <summary>
        /// Current TCP socket, replaced by Reconnect and StartReconnect and set to null by Closed,
        /// which is why the async callbacks use the socket carried in AsyncState instead of this
        /// field.
        /// </summary>
        private Socket ClientSock = null;

        /// <summary>
        ///  for send msg time out
        /// </summary>
        private float send_start_tm;

        /// <summary>
        /// Is Network Alive
        /// </summary>
        private bool bNetwork_valiable = false;

        /// <summary>
        /// Received bytes waiting for scripts, as pooled blocks in arrival order; Update appends,
        /// GetMsg consumes from the front, and InsertMsg and CoverMsgToList place blocks at a
        /// chosen index.
        /// </summary>
        private List<MemBlock> MsgList = new List<MemBlock>();
        /// <summary>
        /// Scratch list for Socket.Select, refilled with ClientSock every frame; Select removes the
        /// socket from it when nothing is readable.
        /// </summary>
        private ArrayList SocketList = new ArrayList();
        /// <summary>
        /// Outgoing packets in order: SendMessage fills it, MsgSend drains it one packet at a time,
        /// and StartReconnect clears it so packets for the old connection are dropped.
        /// </summary>
        private Queue<byte[]> SendQueue = new Queue<byte[]>();
        /// <summary>
        /// True while no BeginSend is outstanding; MsgSend only starts a send when it is true, so
        /// packets never interleave on the stream.
        /// </summary>
        private bool bSendComplated = true;
        private string strSever = string.Empty;
        private IPEndPoint SeverIP;
        private AddressFamily IPType;

        private int nPort = 0;
        private bool bReconnect = false;
        private int nReconnectTime = 0;
        /// <summary>
        /// Attempts allowed in one reconnect round before reconnectCallback reports ReconnectFail;
        /// Reset lowers it to 3.
        /// </summary>
        private int nMaxReconnectTime = 5;

        private float fHeartTime = 0;
        /// <summary>
        /// Seconds without a heartbeat reply before SendHeartMsg starts the grace check; Reset
        /// lowers it to 10.
        /// </summary>
        private float fHeartTimeout = 30f;
        /// <summary>
        /// Length in seconds of the grace check, run through TimerManager, before a reconnect is
        /// forced.
        /// </summary>
        private float fCheckReconnectTime = 2;
        private bool bCheckNoConnect = false;

        /// <summary>
        /// Source of the MemBlock buffers for received data; GetMsg hands blocks back with
        /// recycleMemBlock.
        /// </summary>
        private MemPool m_msgPool = null;
        private float fStartConnectTime = 0;
        private int nLoopCount = 0;
        public float send_time_out_set = 10;
        public bool bShowRecvMsg = false;

        /// <summary>
        /// Carries events from socket callback threads to the main thread; being concurrent, a
        /// callback can enqueue while Update dequeues with no lock.
        /// </summary>
        System.Collections.Concurrent.ConcurrentQueue<eReconennectMsgType> m_ReconnectAsyncMsg = new System.Collections.Concurrent.ConcurrentQueue<eReconennectMsgType>();

        /// <summary>
        /// Public, so other code can request the same steps; the message is only acted on at the
        /// next Update, not at once.
        /// </summary>
        public void PushReconnectAsyncMsg(eReconennectMsgType msg)
        {
            m_ReconnectAsyncMsg.Enqueue(msg);
        }

        /// <summary>
        /// call at main 
        /// </summary>
        private void DealNetWorkAsyncMsg()
        {
            // Socket callbacks run off the main thread and only enqueue a message type; the Unity
            // UI, Invoke and script calls happen here, inside Update on the main thread. Each message
            // is taken off the queue before it is handled, so one queued meanwhile is not lost.
            eReconennectMsgType msg;
            while (m_ReconnectAsyncMsg.TryDequeue(out msg))
            {
                switch (msg)
                {
                    // Another attempt after a failed one; StartReconnect increments the attempt
                    // count itself.
                    case eReconennectMsgType.DoReconnect: StartReconnect(); break;
                    // Restores the two flags that Update, SendMessage and MsgSend check before
                    // doing any I/O.
                    case eReconennectMsgType.ReconnectSuccess:
                        {
                            gamemager.WaitObj.HideReconectWait();
                            bNetwork_valiable = true;
                            bSendComplated = true;
                            Util.Log("connectSuccess", false, false, "<color=#ffffff>");
                        }
                        break;
                    // The round is used up: bReconnect is cleared so a later round can start, and
                    // the script message box is shown with code 10053.
                    case eReconennectMsgType.ReconnectFail:
                        bReconnect = false;
                        gamemager.WaitObj.HideReconectWait();
                        Util.CallGlobalMethod("call_message_box", new object[] { "net_work_error", 10053 });                        
                        break;
                    case eReconennectMsgType.ConnectServerFail:
                        gamemager.LocalBox.OPenMsg("Connect Server Fail", MsgType.Type_ConnectFail);
                        break;
                    // Runs the plain connect a tenth of a second later through Invoke instead of
                    // calling Reconnect in place.
                    case eReconennectMsgType.DoConnect: Invoke("Reconnect", 0.1f); break;
                }
            }
        }

        /// <summary>
        /// reconnecting or not
        /// </summary>
        public bool bReconnecting
        {
            get
            {
                // True from StartReconnect or a heartbeat timeout until ReconnectFail or
                // SetIsReconnect(false).
                return bReconnect;
            }
        }

        private void Awake()
        {
            // Creates the pool before any frame can receive data; Reset builds a new one with the
            // same arguments.
            m_msgPool = new MemPool(100, 4096);
        }

        /// <summary>
        /// start  
        /// </summary>
        public void StartHeartMsg()
        {
            // Repeats every 10 seconds; fHeartTime is set to now so the first timeout is measured
            // from here and not from zero.
            InvokeRepeating("SendHeartMsg", 0f, 10f);
            fHeartTime = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// parse url to ip
        /// </summary>
        /// <param name="strUrl"></param>
        /// <returns></returns>
        public string ParseUrlToIp(string strUrl)
        {
            try
            {
                float fStartPIngTime = Time.realtimeSinceStartup;
                // Dns.GetHostEntry blocks the calling thread until the lookup ends, so a slow
                // resolver on the main thread holds up the frame.
                System.Net.IPHostEntry hostInfo = System.Net.Dns.GetHostEntry(strUrl);
                System.Net.IPAddress[] ipAddr = hostInfo.AddressList;
                if (ipAddr != null && ipAddr.Length > 0)
                {
                    // The first address is returned whatever its family, IPv4 or IPv6.
                    return ipAddr[0].ToString();
                }

                // Reached only when the lookup returned no address; the elapsed time is logged and
                // null returned.
                Util.Log("time" + (Time.realtimeSinceStartup - fStartPIngTime).ToString(), true, false, "<color=#ffffff>");
            }
            catch (Exception e)
            {
                Util.Log(e.Message, true, false, "<color=#ffffff>");
                return null;
            }
            return null;
        }

        /// <summary>
        /// for test not call
        /// </summary>
        public void TestReconnect()
        {
            // Takes the same path as a heartbeat timeout but leaves nReconnectTime as it is, so
            // attempts already counted shorten this round.
            bReconnect = true;
            CancelInvoke("SendHeartMsg");
            StartReconnect();
        }

        public void StopHeartMsg()
        {
            // Also marks the network unavailable, so Update reads and sends nothing until a
            // connect or reconnect succeeds again.
            CancelInvoke("SendHeartMsg");
            bNetwork_valiable = false;
        }


        /// <summary>
        /// ping
        /// </summary>
        private float fPing = 0;
        /// <summary>
        /// Computed in SendHeartMsg as half the gap between the last reply and the current send; a
        /// reply at 100.0 s and a send at 110.4 s give 5.2.
        /// </summary>
        public float PingValue
        {
            get { return fPing; }
        }

        /// <summary>
        /// Send a Heart msg ,check connect status 
        /// </summary>
        private void SendHeartMsg()
        {
            Util.Log("Heart Msg!", true, false, "<color=#ff0000>");
            // The heartbeat packet is built and sent by the script function SendHeart; its reply
            // resets the timer through ReciveHeartMsg.
            Util.CallGlobalMethod("SendHeart");
            fPing = (Time.realtimeSinceStartup - fHeartTime) / 2;
            // A reply resets fHeartTime through ReciveHeartMsg. If none came within
            // fHeartTimeout seconds, a grace check of fCheckReconnectTime seconds starts; a
            // reply inside that window clears bCheckNoConnect and cancels the reconnect. With the
            // heartbeat every 10 s and a 30 s limit, a dead link is found roughly 30 to 42 s after
            // the last reply.
            if (!bReconnect && Time.realtimeSinceStartup - fHeartTime > fHeartTimeout)
            {
                Util.Log("Check Is No Connect ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~", true, false, "<color=#ffffff>");             //  Do Check
                bCheckNoConnect = true;
                TimerManager.Add(fCheckReconnectTime, (p) =>
                {
                    if (bCheckNoConnect)
                    {
                        Util.Log("Check Connect False Reconnect ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~", true, false, "<color=#ffffff>");
                        bCheckNoConnect = false;
                        // Stops the heartbeat during the reconnect and sets the attempt count to
                        // zero so this round gets all nMaxReconnectTime tries.
                        bReconnect = true;
                        CancelInvoke("SendHeartMsg");
                        nReconnectTime = 0;
                        StartReconnect();
                    }
                    else
                    {
                        Util.Log("Check Connect OK ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~", true, false, "<color=#ffffff>");
                    }
                }, null);
            }
        }

        /// <summary>
        /// Recive Heart Message 
        /// </summary>
        public void ReciveHeartMsg()
        {
            // Also serves as the base for the next ping value computed in SendHeartMsg.
            fHeartTime = Time.realtimeSinceStartup;
            bCheckNoConnect = false;
        }

        /// <summary>
        /// IP picked by server selection; empty means none, and while it is set it overrides the
        /// address passed to ConnectSever.
        /// </summary>
        private string strSelIp = string.Empty;

        public string strNewIP
        {
            get { return strSelIp; }
        }


        /// <summary>
        /// get zhe server current ip connect
        /// </summary>
        /// <returns></returns>
        public string GetCurServerIP()
        {
            return strSever;
        }
        private bool bSelServer = false;

        public bool IsSelSever()
        {
            return bSelServer;
        }

        public void SetIsSelServer(bool bValue)
        {
            bSelServer = bValue;
        }

        public void SetNewSelIP(string strIP)
        {
            strSelIp = strIP;
            // Only in the connect, running, logout-failure and change-server states is the choice
            // checked against the current server at once; in the other states it waits until
            // ConnectSever applies it.
            switch (gamemager.CurState)
            {
                case GameState.Game_CheckDB:                       //   CheckDB
                    {

                    }
                    break;
                case GameState.Game_Update:                       //   Update
                    {

                    }
                    break;
                case GameState.Game_LoadLua:                      // load lua
                    {

                    }
                    break;
                case GameState.Game_ConnectSever:                  //   connect
                    {
                        CompareIP();
                    }
                    break;
                case GameState.Game_ReciveDataAndLoad:            //  load data and res
                    {

                    }
                    break;
                case GameState.Game_StartGame:                    //    run and load complate
                    {

                        CompareIP();
                    }
                    break;
                case GameState.Game_LogFail:                          //  logoutFail
                    {


                        CompareIP();
                    }
                    break;
                case GameState.Game_ChangeSever:                            //   Change Sever
                    {
                        CompareIP();
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns true when no IP is selected or it already equals strSever. Otherwise it points
        /// the game at the selected IP with the current port, resets the game and the script side,
        /// switches to Game_ChangeSever, and returns false.
        /// </summary>
        public bool CompareIP()
        {
            if (strSelIp == string.Empty)
            {
                return true;
            }
            if (strSever != strSelIp)
            {
                Util.Log("SelServer " + strSelIp, true, false, "<color=#ff0000>");
                gamemager.SetServerIp(strSelIp + "," + nPort);
                gamemager.ResetGame();
                Util.CallGlobalMethod("ReSetGame");
                gamemager.SetCurGameState((int)GameState.Game_ChangeSever);
                gamemager.SetServerIp(strSelIp + "," + nPort);
                return false;
            }
            return true;
        }


        private void Harvest()
        {
            Util.CallGlobalMethod("harvest_res");
        }

        /// <summary>
        /// Scheduled by Reconnect to run at once and every 15 s, but it cancels itself on its first
        /// run, so it acts once per Reconnect. When isconnectserver returns at least two values and
        /// the first is false, the SDK FAQ screen is shown; shorter results are ignored.
        /// </summary>
        private void CheckConnect()
        {
            object[] objValue = Util.CallGlobalMethod("isconnectserver");
            if (objValue != null && objValue.Length > 1)
            {
                bool bConnect = System.Convert.ToBoolean(objValue[0]);
                if (!bConnect)
                {
                    SDKMager.AutoShowFAQs();
                }
            }
            CancelInvoke("CheckConnect");
        }


        /// <summary>
        /// connect the sever
        /// </summary>
        /// <param name="strIP">sever ip</param>
        /// <param name="Port">sever port</param>
        public void ConnectSever(string strIP, int Port)
        {
            // A selected IP replaces the requested one and is stored as the game's server address;
            // in develop mode with a non-empty DevelopIp, that address and DevelopPort override
            // both.
            if (strSelIp != string.Empty && strSelIp != strIP)
            {
                strIP = strSelIp;
                gamemager.SetServerIp(strSelIp + "," + Port);
            }
            Logmager.AddDataToList("boot", "connectgameserver", "boot");
            if (gamemager.bDevelopMode && gamemager.DevelopIp != null && gamemager.DevelopIp != string.Empty)
            {
                strIP = gamemager.DevelopIp;
                Port = gamemager.DevelopPort;
            }
            string DesIP;
            // CompatibilityIP gives the address text and family for this IP and port; IPType is
            // kept and used for every later socket, reconnects included.
            CompatibilityIP.GetIpType(strIP, Convert.ToString(Port), out DesIP, out IPType);
            // IPAddress.Parse throws on text that is not an address, so DesIP must be a literal IP
            // and not a host name.
            IPAddress Ip = IPAddress.Parse(DesIP);
            SeverIP = new IPEndPoint(Ip, Port);
            // Reconnect can block for up to 2 seconds; strSever and nPort are only assigned after
            // it returns.
            Reconnect();
            strSever = strIP;
            nPort = Port;

            UpdateMager.RefreshProcess(84, 100);
        }

        /// <summary>
        /// True only when no local address is IPv6.
        /// </summary>
        public static bool IsLocalIPV4()
        {
            return (GetLocalIPType() == AddressFamily.InterNetwork);
        }
        /// <summary>
        /// Reports IPv6 as soon as any address of this host is IPv6, so a host with both families
        /// counts as IPv6.
        /// </summary>
        public static AddressFamily GetLocalIPType()
        {
            IPAddress[] host = Dns.GetHostAddresses(Dns.GetHostName());
            foreach (IPAddress ip in host)
            {
                if (ip.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    return AddressFamily.InterNetworkV6;
                }
            }
            return AddressFamily.InterNetwork;
        }
        /// <summary>
        /// Replaces any socket with a new one of family IPType and starts an async connect, then
        /// blocks the calling thread for up to 2000 ms. The return value only says whether the
        /// attempt finished within that time; whether it succeeded is decided in connectCallback.
        /// </summary>
        public bool Reconnect()
        {
            if (ClientSock != null)
                ClientSock.Close();
            ClientSock = null;
            InvokeRepeating("CheckConnect", 0f, 15f);
            ClientSock = new Socket(IPType, SocketType.Stream, ProtocolType.Tcp);
            IAsyncResult result = ClientSock.BeginConnect(SeverIP, new AsyncCallback(connectCallback), ClientSock);
            Util.Log("connectIP:" + SeverIP.ToString(), true, false, "<color=#ffffff>");
            gamemager.IpText.text = SeverIP.ToString();
            // The IP label text is set on every connect, but its parent object is only shown when
            // the endpoint text contains 192.
            if (SeverIP.ToString().IndexOf("192") != -1)
            {
                gamemager.IpText.transform.parent.gameObject.SetActive(true);
            }
            bool success;
            {
                success = result.AsyncWaitHandle.WaitOne(2000, true);
            }
            return success;
        }

        /// <summary>
        /// connect callback
        /// </summary>
        private void connectCallback(IAsyncResult asyncConnect)
        {
            try
            {
                ((Socket)asyncConnect.AsyncState).EndConnect(asyncConnect);
            }
            catch
            {
                PushReconnectAsyncMsg(eReconennectMsgType.ConnectServerFail);
                return;
            }
            bNetwork_valiable = true;
            bSendComplated = true;
            Util.Log("connectSuccess", false, false, "<color=#ffffff>");
        }

        public void SetIsReconnect(bool bValue)
        {
            bReconnect = bValue;
        }

        public void SetIsConnectServer(bool bValue)
        {
            IsConnentSucces = bValue;
        }

        //  Start reconnect
        public void StartReconnect()
        {
            // Touches UI and scripts, so it has to run on the main thread; socket callbacks reach
            // it through DoReconnect. It clears the chat data on the script side, drops queued
            // packets, replaces the socket and starts an async connect whose result arrives in
            // reconnectCallback, without waiting as Reconnect does.
            Util.CallMethod("chat_main", "RemoveAllData");
            bReconnect = true;
            gamemager.WaitObj.ShowReconnectWait();
            if (ClientSock != null)
                ClientSock.Close();
            ClientSock = null;
            SendQueue.Clear();
            IsConnentSucces = false;
            Util.Log("The " + nReconnectTime + "  time", true, false, "<color=#ffffff>");
            // Incremented before the attempt starts, so during attempt n the count is n.
            nReconnectTime++;
            ClientSock = new Socket(IPType, SocketType.Stream, ProtocolType.Tcp);
            ClientSock.BeginConnect(SeverIP, new AsyncCallback(reconnectCallback), ClientSock);
            Util.Log("connectIP:" + SeverIP.ToString(), true, false, "<color=#ffffff>");
            gamemager.IpText.text = SeverIP.ToString();
            fStartConnectTime = Time.time;
        }

        private bool IsConnentSucces = false;
        private float fConnetTime = 0;




        /// <summary>
        ///    ReconnectionCallback
        /// </summary>
        private void reconnectCallback(IAsyncResult asyncConnect)
        {
            // Runs on a socket thread and only queues a message. With nMaxReconnectTime at 5,
            // failures on attempts 1 to 4 queue DoReconnect and a failure on attempt 5 queues
            // ReconnectFail.
            try
            {
                ((Socket)asyncConnect.AsyncState).EndConnect(asyncConnect);
            }
            catch
            {
                if (nReconnectTime < nMaxReconnectTime)
                {
                    PushReconnectAsyncMsg(eReconennectMsgType.DoReconnect);
                }
                else
                {
                    PushReconnectAsyncMsg(eReconennectMsgType.ReconnectFail);
                }
                return;
            }
            PushReconnectAsyncMsg(eReconennectMsgType.ReconnectSuccess);
        }


        #region   Comunication



        /// <summary>
        /// Set by Update when data is stored and cleared only through SetReciveFlag; while it stays
        /// true, Update calls gs_recv every frame, whether or not new data arrived.
        /// </summary>
        private bool bReciveFlag = false;


        public void SetReciveFlag(bool bFlag)
        {

            bReciveFlag = bFlag;
        }

        /// <summary>
        /// Receive and send message
        /// </summary>
        void Update()
        {
            DealNetWorkAsyncMsg();                                  //   call some method in main  must syn opration
            // Stays false until a connect or reconnect succeeds, and StopHeartMsg sets it false
            // again.
            if (!bNetwork_valiable)
            {
                return;
            }
            // To determine the current connection status of network
            if (ClientSock == null || !ClientSock.Connected)
            {
                return;       //  Exception Or Disconnect!
            }
            // Receive msg queues from server  
            SocketList.Clear();
            SocketList.Add(ClientSock);
            // A zero timeout polls without blocking; with nothing readable, Select empties the
            // list and the loop body does not run.
            Socket.Select(SocketList, null, null, 0);
            for (int i = 0; i < SocketList.Count; ++i)
            {
                int nLen = -1;
                try
                {
                    // Reads at most the 4096 bytes of the bytes buffer per frame, and larger
                    // bursts wait in the socket for later frames. Message boundaries are not kept,
                    // so one block can hold part of a message or several.
                    nLen = ((Socket)SocketList[i]).Receive(bytes);
                }
                catch (SocketException e)
                {
                    Util.Log("Socket Exception:" + e, true, false, "<color=#ffffff>");
                    if (e.ErrorCode == 10054)                   //connect exception
                    {
                        Util.Log("server disconnected.", true, false, "<color=#ffffff>");
                    }
                    if (e.ErrorCode == 10053)
                    {
                        Util.Log("ConnectionAborted.", true, false, "<color=#ff0000>");
                    }
                    // Closed sets ClientSock to null, so later frames stop at the null check until
                    // a reconnect replaces it; bNetwork_valiable stays true.
                    Closed();
                }
                catch (Exception e1)
                {
                    Util.Log("Socket Exception:" + e1.Message, true, false, "<color=#ff0000>");
                }

                // Zero means the peer closed the connection in an orderly way, and -1 means
                // Receive threw. Neither adds data; on zero the socket is closed, as on a socket
                // error, so it is not read again every frame.
                if (nLen > 0)
                {
                  
                    // The data is copied out because the next Receive overwrites the shared bytes
                    // buffer.
                    MemBlock p = m_msgPool.getMemBlock();
                    p.setLength(nLen);
                    Array.Copy(bytes, 0, p.m_data, 0, nLen);
                    MsgList.Add(p);
                    bReciveFlag = true;
                }
                else
                {
                    Util.Log("ReciveData is null", true, false, "<color=#ffffff>");
                    if (nLen == 0)
                        Closed();
                }
            }
            if (bReciveFlag)
            {
                // Script entry point for received data; it runs before MsgSend in the same frame.
                CallMethod("gs_recv");
            }

            // At most one packet starts per frame, and only after the previous send completed, so
            // a backlog of three packets needs at least three frames.
            MsgSend();
        }

        System.Text.StringBuilder sendoutinfo = new StringBuilder();  

        byte[] bytes = new byte[4096];
        /// <summary>
        /// Hex text of the first nlen bytes, two upper-case digits per byte: 0x0A and 0xFF with
        /// nlen 2 give 0AFF. An nlen past the array end is clipped, and null gives an empty string.
        /// </summary>
        public string byteToHexStr(byte[] bytes,int nlen)
        {
            sendoutinfo.Length = 0;
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length &&i<nlen; i++)
                {
                    sendoutinfo.Append(bytes[i].ToString("X2"));
                }
            }
            return sendoutinfo.ToString();
        }
      
        /// <summary>
        /// Asynchronous transmission data
        /// </summary>
        byte[] msg = null;
        /// <summary>
        /// Takes the head of SendQueue when no send is outstanding and keeps it in msg for the hex
        /// log in sendCallback; bSendComplated only becomes true again in sendCallback or on an
        /// immediate error.
        /// </summary>
        private void MsgSend()
        {
            if (SendQueue.Count <= 0)
            {
                return;
            }
            try
            {
                // With ClientSock null the packet stays queued until StartReconnect or Reset
                // discards the queue.
                if (bSendComplated && ClientSock != null)
                {
                    byte[] sendMsg = SendQueue.Dequeue();
                    msg = sendMsg;
                    bSendComplated = false;
                    send_start_tm = Time.time;
                    SocketError errorCode;
                    ClientSock.BeginSend(sendMsg, 0, sendMsg.Length, SocketFlags.None, out errorCode, new AsyncCallback(sendCallback), ClientSock);
                    // A send that fails at once is reported in errorCode, and no callback follows.
                    if (errorCode != SocketError.Success)
                    {
                        Util.Log("send message error", true, false, "<color=#ffffff>");
                        bSendComplated = true;
                    }
                }
            }
            catch (SocketException)
            {
                Util.Log("send message error", true, false, "<color=#ffffff>");
            }
        }

        /// <summary>
        ///  Send the message queue
        /// </summary>
        public void SendMessage(byte[] SendMsg)
        {
            // Packets offered while the socket is missing or not connected, or while the network
            // flag is false, are dropped with a log and not kept for later.
            if (ClientSock == null || !ClientSock.Connected || !bNetwork_valiable)
            {
                Util.Log("Socket Not Connected", true, false, "<color=#ffffff>");
                return;
            }

            // The packet is sent later, from Update on the main thread.
            SendQueue.Enqueue(SendMsg);
        }

        private void sendCallback(IAsyncResult asyncSend)
        {
            try
            {
                // The socket the send began on: ClientSock may be closed or replaced meanwhile.
                ((Socket)asyncSend.AsyncState).EndSend(asyncSend);
            }
            catch
            {
                Util.Log("send message error", true, false, "<color=#ffffff>");
            }
            // Set from the socket callback thread while MsgSend reads it on the main thread; also
            // after a failed send, so the next packet still goes out.
            bSendComplated = true;    //might be cross-threading issue here
            // The hex dump of the last sent packet is built and logged only when
            // AppConst.bPostInfoToServer is set.
            if (!AppConst.bPostInfoToServer)
            {
                return;
            }
            sendoutinfo.Length = 0;
            if (msg != null && msg.Length != 0)
            {
                foreach (byte btemp in msg)
                {
                    sendoutinfo.Append(string.Format("{0:X2}", btemp));
                }

            }

            Debuger.Log("Send:" + sendoutinfo.ToString());

        }

        /// <summary>
        /// Closes and drops the socket but leaves flags and queues alone; afterwards Update stops
        /// at its null check and SendMessage rejects packets.
        /// </summary>
        public void Closed()
        {
            if (ClientSock != null)
            {
                ClientSock.Close();
                ClientSock = null;
            }
        }



        /// <summary>
        /// Bytes buffered across all blocks; GetMsg calls it while holding its lock.
        /// </summary>
        private int GetTotalLen()
        {
            int nLen = 0;
            for (int i = 0; i < MsgList.Count; i++)
            {
                nLen += MsgList[i].getLength();
            }
            return nLen;
        }

        /// <summary>
        /// Removes exactly nLen bytes from the front of MsgList, or returns null and leaves the
        /// list as it is when fewer are buffered. Blocks smaller than the remaining need are copied
        /// whole and recycled; the block that covers the rest is split and its tail copied into a
        /// new pooled block in its place. With blocks of 3 and 5 bytes and nLen 6, the first block
        /// is used up and the second becomes a 2-byte block.
        /// </summary>
        public byte[] GetMsg(int nLen)
        {
            lock (MsgList)
            {
                int nTotalLen = GetTotalLen();
                if (nTotalLen < nLen)
                {
                    return null;
                }

                byte[] sbResult = new byte[nLen];

                nTotalLen = 0;
                for (int i = 0; i < MsgList.Count; i++)
                {
                    MemBlock p = MsgList[i];
                    // Null entries are removed; the i-- keeps the index on the element that moved
                    // into this slot.
                    if (p == null)
                    {
                        MsgList.RemoveAt(i--);
                        continue;
                    }
                    int nRemain = nLen - nTotalLen;
                    if (p.getLength() < nRemain)
                    {
                        Array.Copy(p.m_data, 0, sbResult, nTotalLen, p.getLength());
                        nTotalLen += p.getLength();
                        m_msgPool.recycleMemBlock(p);
                        MsgList.RemoveAt(i--);
                    }
                    else
                    {
                        // A block that exactly fills the request also takes this branch, leaving a
                        // zero-length block in its place.
                        Array.Copy(p.m_data, 0, sbResult, nTotalLen, nRemain);
                        MemBlock pnew = m_msgPool.getMemBlock();
                        Array.Copy(p.m_data, nRemain, pnew.m_data, 0, p.getLength() - nRemain);
                        pnew.setLength(p.getLength() - nRemain);
                        m_msgPool.recycleMemBlock(p);
                        MsgList[i] = pnew;
                        break;
                    }

                }
                return sbResult;
            }
        }


        /// <summary>
        /// put message to list Zero
        /// </summary>
        /// <param name="msg">message</param>
        public void CoverMsgToList(byte[] msg, int nIndex = 0)
        {
            // Replaces the block at nIndex or appends when there is no such index, so index 5 on a
            // 2-block list adds a third block; a null msg throws on msg.Length.
            if (MsgList.Count > nIndex)
            {
                MsgList[nIndex] = new MemBlock(m_msgPool, msg, msg.Length);
            }
            else
            {
                MsgList.Add(new MemBlock(m_msgPool, msg, msg.Length));
            }
        }

        /// <summary>
        /// put message to list 
        /// </summary>
        /// <param name="Msg">message</param>
        public void InsertMsg(byte[] Msg, int nInddex = 0)
        {
            // Null is ignored; otherwise the bytes go in at nInddex, by default the front, so
            // GetMsg returns them before anything already buffered, and an index past the count
            // throws from List.Insert.
            if (Msg == null)
            {
                return;
            }
            MsgList.Insert(nInddex, new MemBlock(m_msgPool, Msg, Msg.Length));
        }
        #endregion
        #region HelperFunc
        /// <summary>
        /// Call the current view Method
        /// </summary>
        /// <param name="func">Lua Function</param>
        /// <param name="args">parameter</param>
        public object[] CallMethod(string func, params object[] args)
        {
            // Forwards to the script global of that name and returns its results.
            return Util.CallGlobalMethod(func, args);
        }
        #endregion

        void OnDestroy()
        {
            // Closes the socket when the component is destroyed; Reset calls it as its first step.
            Closed();
        }

        /// <summary>
        /// Close the channel and delete the socket
        /// </summary>
        public override void Reset()
        {
            // Returns the fields to a fresh state with new collections and pool, and CancelInvoke
            // with no name stops every pending Invoke on this component, the heartbeat and
            // CheckConnect included. Some limits differ from the field initialisers:
            // send_time_out_set 5, nMaxReconnectTime 3 and fHeartTimeout 10. strSelIp, bSelServer,
            // bReciveFlag and the reconnect message queue keep their values.
            OnDestroy();
            CancelInvoke();
            ClientSock = null;
            MsgList = new List<MemBlock>();
            SocketList = new ArrayList();
            SendQueue = new Queue<byte[]>();
            bSendComplated = true;
            send_start_tm = 0;
            send_time_out_set = 5;
            bNetwork_valiable = false;
            SeverIP = null;
            strSever = string.Empty;
            nPort = 0;
            bReconnect = false;
            nReconnectTime = 0;
            nMaxReconnectTime = 3;
            fHeartTime = 0;
            fHeartTimeout = 10;
            fCheckReconnectTime = 2;
            bCheckNoConnect = false;
            m_msgPool = new MemPool(100, 4096);
            fStartConnectTime = 0;
            nLoopCount = 0;
            bShowRecvMsg = false;
            msg = null;
            this.sendoutinfo = new StringBuilder();
        }


    }
}
