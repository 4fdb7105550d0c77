/*
 * Connects the game to payment channels on Android. ProcessBuy records the chosen gift pack, picks
 * Google Play or Alipay by language, starts payment and opens an analytics event. Google purchases
 * return through static billing callbacks, which queue them in ConsumeList, check the
 * comma-separated payload made at purchase time and pass the Base64-encoded receipt to the Lua
 * function sendPorductToServer. The game then calls BuyOK or BuyFail to close the event and
 * BuyFinished to consume the purchase, whose callback handles the next queued one. The static
 * instance must be set by InitSDK before any billing callback arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class channelSDK : Base
{
    /// <summary>
    /// Set by InitSDK. The static billing callbacks route completed purchases through it, so it
    /// must be assigned before Google billing reports anything.
    /// </summary>
    public static channelSDK instance = null;
    protected UnityEngine.AndroidJavaObject curActivity = null;
    protected UnityEngine.AndroidJavaClass curclass = null;
    protected bool bLogout = false;
    protected bool bLogining = false;
    protected bool bChangeAccount=false;
    protected bool bChangeAccount1 = false;

    public static bool bLogined=false;

    /// <summary>
    /// Reads the user data entry "id" once, converts it to a long and caches its text. If the entry
    /// is missing, the empty string is returned and the lookup is retried on the next access.
    /// </summary>
    public string curUserID
    {
        get
        {
            if (strUserID == string.Empty)
            {
                object obj = gamemager.GetUserDataByKey("id");
                if (obj != null)
                {
                    long id = System.Convert.ToInt64(obj);
                    strUserID = id.ToString();
                }
            }
            return strUserID;
        }
    }
    /// <summary>
    /// The values are bit flags so that supportPayType can hold several of them, while
    /// GetPayTypeStr only names single flags.
    /// </summary>
    public enum PayType { IOS=1,GOOGLE=2,ALIPAY=4 };
    /// <summary>
    /// Bit mask of enabled pay types. The default 3 is IOS|GOOGLE, and InitSDK widens it to 7 when
    /// AppConst.nLoginType is 0.
    /// </summary>
    protected int supportPayType = 3;
    protected string curOrderId = string.Empty;
    protected string curPriceID = string.Empty;

    /// <summary>
    /// These fields describe the single purchase in progress. ProcessBuy fills them,
    /// GooglePayCompleted overwrites them from a returned payload, and BuyOK and BuyFail read them
    /// for analytics.
    /// </summary>
    protected int curSid = 1;
    protected int curGiftPackageID = 0;
    protected int curCount = 0;
    protected long curToUserID = 0;
    protected double curPrice = 0;

    protected PayType curPayType = PayType.GOOGLE;
    private string strUserID = string.Empty;

    /// <summary>
    /// Analytics id created by BeginPay and cleared by PayOK or PayFail, linking the begin and end
    /// events of one purchase.
    /// </summary>
    protected string eventID = string.Empty;
    protected string curCurrencyType = "USD";

    protected string curGiftPackageName = string.Empty;
    /// <summary>
    /// Stores the Android activity and class and registers this object as the shared instance. The
    /// Alipay SDK is initialized only when nLoginType is 0, and that branch first enables all three
    /// pay types.
    /// </summary>
    public virtual void InitSDK(UnityEngine.AndroidJavaObject obj, UnityEngine.AndroidJavaClass cur)
    {
        this.curActivity = obj;
        this.curclass = cur;
        instance = this;
        if (AppConst.nLoginType == 0)
        {
            supportPayType = (int)(PayType.IOS | PayType.GOOGLE|PayType.ALIPAY);
            if (EnablePayment(PayType.ALIPAY))
            {
                AlipaySdk.Init(
                    "YOUR_ALIPAY_APP_ID",
                    string.Empty,
                    "YOUR_ALIPAY_PRIVATE_KEY"
                    );
            }
        }
    }
    public virtual void LoginSuccess()
    {
    }
    public virtual void RegisterSucces(string strID)
    {
    }
    /// <summary>
    /// Asks the Lua side for the gold granted by the current gift pack, using 0 when nothing is
    /// returned. It then opens a charge request and a begin-pay event under a fresh eventID; the
    /// strorder argument is not used here.
    /// </summary>
    public virtual void BeginPay(string strorder, string paytype, string Cy, string priceID, float fPrice)
    {
        eventID = GeneratorEventID();

        object[] retobj = Util.CallGlobalMethod("GetGoldByGiftPack", curGiftPackageID);
        int Gold = 0;
        if (retobj != null && retobj.Length > 0)
        {
            Gold = Convert.ToInt32(retobj[0]);
        }
        TDGAVirtualCurrency.OnChargeRequest(eventID,priceID,fPrice, Cy, Gold, paytype);
        SELDATEC.TSEventTracker.trackBeginPay(eventID, priceID, fPrice, 1);
    }
    /// <summary>
    /// When the purchase was flagged as sandbox, the flag is reset and the event is reported as
    /// cancelled instead of completed. Both paths use curPriceID and curPrice rather than the
    /// arguments, and both clear eventID afterwards.
    /// </summary>
    public virtual void PayOK(string strorder, string paytype, string Cy, float fPrice)
    {
        
        if (bSandboxTest)
        {
            bSandboxTest = false;

            SELDATEC.TSEventTracker.trackCancelPay(eventID, curPriceID, curPrice, 1);
            eventID = string.Empty;
            return;
        }
        TDGAVirtualCurrency.OnChargeSuccess(eventID);
        SELDATEC.TSEventTracker.trackEndPay(eventID, curPriceID, curPrice, 1,"1",true);
        eventID = string.Empty;
    }
    /// <summary>
    /// Uses the same sandbox handling as PayOK; otherwise the pay event is ended with the success
    /// flag set to false.
    /// </summary>
    public virtual void PayFail(string strorder, string paytype, string Cy, float fPrice)
    {

        if (bSandboxTest)
        {
            bSandboxTest = false;

            SELDATEC.TSEventTracker.trackCancelPay(eventID, curPriceID, curPrice, 1);
            eventID = string.Empty;
            return;
        }
        SELDATEC.TSEventTracker.trackEndPay(eventID, curPriceID, curPrice, 1, "1", false);
        eventID = string.Empty;

    }
    public virtual void SetEvent(string strEvent)
    {
    }
    public virtual void LoginToServer()
    {

    }
    public virtual void LoginOut()
    {

    }

    public virtual void ExitGame()
    {
        Application.Quit();
    }
    /// <summary>
    /// Returns the empty string for any value that is not exactly one flag, such as a combined
    /// mask.
    /// </summary>
    public virtual string GetPayTypeStr(PayType pt)
    {

        switch (pt)
        {
            case PayType.IOS:
                {
                    return "IOS";
                }
            case PayType.GOOGLE:
                {
                    return "GOOGLE";
                }
            case PayType.ALIPAY:
                {
                    return "ALIPAY";
                }
        }
        return string.Empty;
    }
    /// <summary>
    /// Bit test against supportPayType. With the default 3, ALIPAY (4) gives 3 &amp; 4 = 0 and is
    /// reported as disabled, while GOOGLE (2) gives 2 and is enabled.
    /// </summary>
    public bool EnablePayment(PayType p)
    {
        if ((supportPayType & (int)p) != 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Appends the local year, month, day, hour, minute and second without zero padding, so
    /// single-digit parts take one character. The result is prefixed with the user id and a dash.
    /// </summary>
    public string GeneratorEventID()
    {
        System.DateTime dataTime = System.DateTime.Now;

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append(dataTime.Year.ToString());
        sb.Append(dataTime.Month.ToString());
        sb.Append(dataTime.Day.ToString());
        sb.Append(dataTime.Hour.ToString());
        sb.Append(dataTime.Minute.ToString());
        sb.Append(dataTime.Second.ToString());
        return curUserID + "-" + sb.ToString();
    }
    /// <summary>
    /// Rejects a new purchase while isPurchasing is set. Otherwise it stores the request and, for
    /// any language other than LT_TW, subtracts 0.01 from the SDK price, so "4.99" becomes about
    /// 4.98; a price that fails to parse becomes 0 before that subtraction. StartPay runs before
    /// BeginPay so that curPayType is already chosen when its name is reported.
    /// </summary>
    public void ProcessBuy(int sid,int giftPackageID,string giftPackageName, int count, string priceID,string priceBySDK,int nSDKPackID,long toUser)
    {
        if (isPurchasing == true)
        {
            Util.CallGlobalMethod("call_message_box", "normal", "You have an unprocessed order！");
            return;
        }
      
        curSid=sid;
        curPriceID = priceID;
        double.TryParse(priceBySDK, out curPrice);
        if(gamemager.nLang!=(int)LANG_TYPE.LT_TW)
        {
            curPrice = curPrice - 0.01;
        }
        curGiftPackageID = giftPackageID;
        curGiftPackageName = giftPackageName;
        curToUserID = toUser;
        curCount = count;
        StartPay();
        BeginPay(string.Empty, GetPayTypeStr(curPayType), this.curCurrencyType, curPriceID, (float)curPrice);
    }
    /// <summary>
    /// Chooses Alipay for the LT_TW language and Google Play for every other language, then starts
    /// payment. The supportPayType mask is not consulted here.
    /// </summary>
    public virtual void StartPay()
    {
        if (gamemager.nLang == (int)LANG_TYPE.LT_TW)
        {
            curPayType = PayType.ALIPAY;
        }
        else
        {
            curPayType = PayType.GOOGLE;
        }
       
        Pay();
    }

    /// <summary>
    /// Prefixes the user id to the local time formatted with the given pattern; Alipay uses this as
    /// its order id.
    /// </summary>
    public string GeneratTransactionId()
    {
        string timeID = System.DateTime.Now.ToString("yyyyMMddHHmmssms");
        return curUserID + timeID;
    }
    /// <summary>
    /// Google Play receives the price id as its product id. Alipay first gets a new transaction id,
    /// which is kept in curOrderId.
    /// </summary>
    public virtual void Pay()
    {
        if (curPayType == PayType.IOS)
        {
            
        }
        else if(curPayType == PayType.GOOGLE)
        {
            GooglePay(curPriceID);
        }
        else if(curPayType==PayType.ALIPAY)
        {
            curOrderId = GeneratTransactionId();
            Alipay(curOrderId);
        }
    }

    /// <summary>
    /// Requires a callback URL from gamemager. The extra parameters carry sid, gift pack id, user
    /// id and recipient id, separated by commas. The subject falls back to a text built from the
    /// transaction id when no pack name is set, and isPurchasing is cleared right after the request
    /// is sent.
    /// </summary>
    protected virtual void Alipay(string transID)
    {
        if (gamemager.strAlipayCallback == null || gamemager.strAlipayCallback == string.Empty)
        {
            Util.LogError("alipay callback url not exist", true);
            return;
        }
        Util.Log(gamemager.strAlipayCallback, true, false, "<color=#ffffff>");
        string exParams = curSid.ToString()+","+ curGiftPackageID.ToString()+ "," + curUserID + "," + curToUserID.ToString();
        AlipaySdk.Pay(transID, curGiftPackageName == null ? "礼包订单:" + transID : curGiftPackageName, "购买礼包", curPrice.ToString(), gamemager.strAlipayCallback, exParams);
        isPurchasing = false;

    }

#region GOOGLE
    /// <summary>
    /// Aborts with a message box when the billing client is not connected, without touching
    /// isPurchasing. The payload packs five comma-separated fields; for example, sid 1, pack 20,
    /// user 123, recipient 0 and price 4.98 give "1,20,123,0,4.98", which is the layout
    /// GooglePayCompleted splits and checks.
    /// </summary>
    protected virtual void GooglePay(string priceID)
    {
        if (AndroidInAppPurchaseManager.Client.IsConnected==false)
        {
            Util.CallGlobalMethod("call_message_box", "normal", "Please LAUNCH your goolge play store!");
            return;
        }
        string exParams = curSid.ToString() + "," + curGiftPackageID.ToString() + "," + curUserID + "," + curToUserID.ToString()+","+curPrice.ToString();
        AndroidInAppPurchaseManager.Client.Purchase(priceID, exParams);
        isPurchasing = true;
    }


    ///订单。

    protected class OrderInfo
    {
        /// <summary>
        /// All fields are kept as strings, in the order ParseOrderInfoListToByte writes them.
        /// </summary>
        public string userID;
        public string thirdOrderID;
        public string priceID;
        public string price;
        public string giftPackageId;
        public string count;
        public string toUser;
    }

    /// <summary>
    /// Creates the dictionary on first use and ignores a transaction id that is already stored, so
    /// each id is saved once. Every accepted order is written to the local store straight away. The
    /// Google receipt arguments are not stored.
    /// </summary>
    protected void AddOrderInfoToList(string transationIdentifier,string thirdOrderID,string userID,string priceID,string price,string giftPackageId,string count,string toUser,string gJson="",string gToken="",string gSignature="",string gSku="")
    {

        
        if (OrderInfoList == null)
        {
            OrderInfoList = new Dictionary<string, OrderInfo>();
        }
        else
        {
            if (OrderInfoList.ContainsKey(transationIdentifier))
            {
                return;
            }
        }

        OrderInfo order = new OrderInfo();
        order.userID = userID;
        order.thirdOrderID = thirdOrderID;
        order.priceID = priceID;
        order.price = price;
        order.giftPackageId = giftPackageId;
        order.count = count;
        order.toUser = toUser;
       
        OrderInfoList.Add(transationIdentifier, order);

        SaveOrderInfoToLocal();
    }

    /// <summary>
    /// 把数组存储到本地。
    /// 格式: "transactionIdentifier:userID,thirdOrderID,priceID,price,giftPackageId,count,toUser;"
    /// </summary>
    protected byte[] ParseOrderInfoListToByte()
    {
        // Each order becomes one record. For example, key T1 with user u, order o, price id p,
        // price 1.99, pack 5, count 1 and recipient 0 gives "T1:u,o,p,1.99,5,1,0;".
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (KeyValuePair<string, OrderInfo> pair in OrderInfoList)
        {
            sb.Append(pair.Key+":");
            sb.Append(pair.Value.userID + ",");
            sb.Append(pair.Value.thirdOrderID+",");
            sb.Append(pair.Value.priceID + ",");
            sb.Append(pair.Value.price + ",");
            sb.Append(pair.Value.giftPackageId + ",");
            sb.Append(pair.Value.count + ",");
            sb.Append(pair.Value.toUser + ";");
            
        }
        return System.Text.Encoding.UTF8.GetBytes(sb.ToString());
    }

    /// <summary>
    /// 将订单存储到本地。
    /// </summary>
    protected void SaveOrderInfoToLocal()
    {
        // An empty list deletes the userProduct record instead of writing an empty value.
        if (OrderInfoList.Count == 0)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Del, "userProduct");
        }
        else
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Updata, "userProduct", ParseOrderInfoListToByte());
        }

    }
    /// <summary>
    /// Only starts Google billing setup, and only when the GOOGLE bit is enabled; stored orders are
    /// not read here.
    /// </summary>
    public void LoadOrderInfoInLocal()
    {
        if(EnablePayment(PayType.GOOGLE)==false)
        {
            return;
        }
        InitGoogleIAP();
    }
    /// <summary>
    /// Returns null for an unknown id.
    /// </summary>
    private OrderInfo FindOrderInfo(string transactionIdentifier)
    {
        
        if (OrderInfoList.ContainsKey(transactionIdentifier))
        {
            return OrderInfoList[transactionIdentifier];
        }
        return null;
    }
    /// <summary>
    /// Persists right after removal, so removing the last order deletes the stored record.
    /// </summary>
    protected void RemoveOrderInfo(string transactionIdentifier)
    {
        OrderInfoList.Remove(transactionIdentifier);
        SaveOrderInfoToLocal();
    }

    /// <summary>
    /// Pending orders keyed by transaction id. The field is null until AddOrderInfoToList first
    /// runs.
    /// </summary>
    protected Dictionary<string, OrderInfo> OrderInfoList = null;

    /// <summary>
    /// Called once the server has delivered the item. Consuming triggers OnProductConsumed, which
    /// removes the purchase from ConsumeList and processes the next one.
    /// </summary>
    public void BuyFinished(string transactionID)
    {
        isPurchasing = false;
        AndroidInAppPurchaseManager.Client.Consume(transactionID);
    }

    /// <summary>
    /// Google purchases that are still unconsumed, keyed by order id. Add throws on a repeated
    /// order id.
    /// </summary>
    public static Dictionary<string, GooglePurchaseTemplate> ConsumeList = new Dictionary<string, GooglePurchaseTemplate>();

    protected static IAPiOS iapiOS = null;
    /// <summary>
    /// Static, so it blocks ProcessBuy across instances. GooglePay sets it, and it is cleared on
    /// user cancel, payload rejection, an Alipay request and BuyFinished.
    /// </summary>
    protected static bool isPurchasing = false;


    /// <summary>
    /// Set for each purchase from its order id and used up by the next PayOK or PayFail, which then
    /// report a cancel instead.
    /// </summary>
    private static bool bSandboxTest = false;
    public void SetSandboxTest(bool b)
    {
        bSandboxTest = b;
    }
    /// <summary>
    /// Each handler is removed before it is added, so repeated calls leave exactly one subscription
    /// each. Connect then reports through OnBillingConnected.
    /// </summary>
    public static void InitGoogleIAP()
    {
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
        AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumed;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
        AndroidInAppPurchaseManager.Client.Connect();
       
    }

    /// <summary>
    /// Reconnects only when the client reports no connection, reusing the subscription setup in
    /// InitGoogleIAP.
    /// </summary>
    protected static void CheckGoogleConnect()
    {
        if(AndroidInAppPurchaseManager.Client.IsConnected==false)
        {
            Util.Log("Google is not Connected ,ReConnect", true, false, "<color=#ffffff>");
            AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
            AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
            AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumed;
            InitGoogleIAP();
        }
    }
    /// <summary>
    /// A null result is treated as a finished setup, and the handler stays subscribed. A real
    /// result unsubscribes this handler so it runs once per connection, and only a successful
    /// result goes on to load products.
    /// </summary>
    private static void OnBillingConnected(BillingResult result)
    {
        if(result == null)
        {
            Util.Log("***********************OnBillingConnected result is null**************************", true, false, "<color=#ffffff>");
            OnBillingConnectFinished();
            return;
        }
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
        if (result.IsSuccess)
        {
            OnBillingConnectFinished();
        }
        else
        {
            Util.Log("OnBillingConnected Failed", true, false, "<color=#ffffff>");
        }
    }

    /// <summary>
    /// When the inventory is not loaded yet, it subscribes to the retrieval callback and starts
    /// retrieval unless one is already running. That callback then picks up any unconsumed
    /// purchases.
    /// </summary>
    private static void OnBillingConnectFinished()
    {
        Util.Log("OnBillingConnected COMPLETE", true, false, "<color=#ffffff>");
        if (AndroidInAppPurchaseManager.Client.IsInventoryLoaded)
        {
            Util.Log("IsInventoryLoaded COMPLETE", true, false, "<color=#ffffff>");
        }
        else
        {
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
            if (AndroidInAppPurchaseManager.Client.IsProductRetrievingInProcess == false)
            {
                AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
            }
        }
    }
    /// <summary>
    /// Unsubscribes itself first, so each subscription fires only once. On success ConsumeList is
    /// rebuilt from the inventory's purchases; in either case the first entry is then processed.
    /// </summary>
    public static void OnRetrieveProductsFinised(BillingResult result)
    {

        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
       
        if (result.IsSuccess)
        {
            ConsumeList.Clear();
            for (int i = 0; i < AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count; ++i)
            {
                GooglePurchaseTemplate item = AndroidInAppPurchaseManager.Client.Inventory.Purchases[i];
                ConsumeList.Add(item.OrderId, item);

                Util.Log("****************************Purchase data****************************************", true, false, "<color=#ffffff>");
                Util.Log("json:" + item.OriginalJson, true, false, "<color=#ffffff>");
                Util.Log("SKU:" + item.SKU, true, false, "<color=#ffffff>");
                Util.Log("state:" + item.State, true, false, "<color=#ffffff>");
                Util.Log("OrderId:" + item.OrderId, true, false, "<color=#ffffff>");
                Util.Log("*********************************************************************************", true, false, "<color=#ffffff>");

            }
        }
        else
        {

        }
        CheckConsumeList();
        Util.Log("Connection Response: " + result.Response.ToString() + " " + result.Message + result.IsSuccess + AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count, true, false, "<color=#ffffff>");
    }
    /// <summary>
    /// Handles only the first queued purchase and then breaks; the next one is handled when its
    /// consume callback calls back in here. An order id without "GPA." marks the purchase as
    /// sandbox. Parse errors in the payload are caught and logged here, which leaves that purchase
    /// queued.
    /// </summary>
    public static void CheckConsumeList()
    {
        try
        {
            foreach (KeyValuePair<string, GooglePurchaseTemplate> kv in ConsumeList)
            {
                GooglePurchaseTemplate pt = kv.Value;
                bSandboxTest = pt.OrderId.IndexOf("GPA.") == -1;
                string gDeveloperPayload = pt.DeveloperPayload;
                string gOrderId = pt.OrderId;
                string gJson = pt.OriginalJson;
                string gSignature = pt.Signature;
                string gToken = pt.Token;
                string gSku = pt.SKU;
                
                instance.GooglePayCompleted(gOrderId, gDeveloperPayload, gJson, gSku, gToken, gSignature);
                break;
            }
        }
        catch (System.Exception e)
        {
            Util.Log(e.ToString(), true, false, "<color=#ffffff>");
        }
        
    }
    /// <summary>
    /// On success the purchase is queued and passed straight to GooglePayCompleted, and exceptions
    /// there are not caught here. On failure, response -1005 clears isPurchasing, and response 7
    /// logs the purchase and requests product details so unconsumed purchases are queued again.
    /// Every failure reports BuyFail and checks the connection.
    /// </summary>
    public static void OnProductPurchased(BillingResult result)
    {
      
        if (result.IsSuccess)
        {
            ConsumeList.Add(result.Purchase.OrderId, result.Purchase);
            bSandboxTest = result.Purchase.OrderId.IndexOf("GPA.") == -1;
            string gDeveloperPayload = result.Purchase.DeveloperPayload;
            string gOrderId = result.Purchase.OrderId;
            string gJson = result.Purchase.OriginalJson;
            string gToken = result.Purchase.Token;
            string gSignature = result.Purchase.Signature;
            string gSku = result.Purchase.SKU;
            instance.GooglePayCompleted(gOrderId,gDeveloperPayload, gJson, gSku,gToken,gSignature);

        }
        else
        {
            
            Util.Log("google pay fail ", true, false, "<color=#ffffff>");

            switch (result.Response)
            {
                case -1005:
                    {
                        Util.Log(" -1005 usercancle", true, false, "<color=#ffffff>");
                        isPurchasing = false;
                        break;
                    }
                case 7:
                    {
                        Util.Log("****************************支付结果2**********************************************", true, false, "<color=#ffffff>");
                        if (result.Purchase != null)
                        {
                            Util.Log("sku:"+result.Purchase.SKU, true, false, "<color=#ffffff>");
                            Util.Log("json:" + result.Purchase.OriginalJson, true, false, "<color=#ffffff>");
                            Util.Log("Token:" + result.Purchase.Token, true, false, "<color=#ffffff>");
                            Util.Log("Signature:" + result.Purchase.Signature, true, false, "<color=#ffffff>");
                        }
                        else
                        {
                            Util.Log("Purchase is null.", true, false, "<color=#ffffff>");
                        }

                        Util.Log("Responese:" +result.Response+" Message:"+result.Message, true, false, "<color=#ffffff>");
                      
                        if (AndroidInAppPurchaseManager.Client.IsProductRetrievingInProcess==false)
                        {
                            Util.Log("****************************************************************************", true, false, "<color=#ffffff>");
                            Util.Log("RetrieveProducDetails", true, false, "<color=#ffffff>");
                            Util.Log("****************************************************************************", true, false, "<color=#ffffff>");
                          
                            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
                            AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
                        }
                       
                    }
                    break;
            }
            instance.BuyFail();
            CheckGoogleConnect();
        }
       
        Util.Log("Purchased Responce: " + result.Response.ToString() + " " + result.Message, true, false, "<color=#ffffff>");
    }
    /// <summary>
    /// The purchase is removed from ConsumeList whether or not consumption succeeded, and then the
    /// next queued purchase is processed.
    /// </summary>
    public static void OnProductConsumed(BillingResult result)
    {
        if (result.IsSuccess)
        {
            Util.Log("Consumed ok " + result.Purchase.SKU, true, false, "<color=#ffffff>");
        }else{
            Util.Log("Consumed false", true, false, "<color=#ffffff>");
        }
          
        ConsumeList.Remove(result.Purchase.OrderId);
        CheckConsumeList();
        Util.Log("Purchased Responce: " + result.Response.ToString() + " " + result.Message, true, false, "<color=#ffffff>");
    }

    /// <summary>
    /// Rejects any payload without exactly five fields by consuming the product and clearing
    /// isPurchasing. Fields 0, 1, 3 and 4 are parsed as sid, pack id, recipient and price, and
    /// Parse throws on non-numeric text. A purchase made under another user id is consumed without
    /// delivery. Otherwise the receipt JSON, token and signature are Base64-encoded from UTF-8 and
    /// passed, with the sku, pack id, count 1 and recipient, to the Lua function
    /// sendPorductToServer.
    /// </summary>
    protected virtual void GooglePayCompleted(string orderId,string gDeveloperPayload, string gJson, string gSku, string gToken, string gSignature)
    {
        string[] exParams = gDeveloperPayload.Split(',');
        if (exParams == null)
        {
            Util.Log("google error payload*********************payload=" + gDeveloperPayload + " sku=" + gSku, true, false, "<color=#ffffff>");
            AndroidInAppPurchaseManager.Client.Consume(gSku);
            isPurchasing = false;
            return;
        }
        if (exParams.Length != 5)
        {
            Util.Log("google error payload*********************len=" + exParams.Length + " sku=" + gSku, true, false, "<color=#ffffff>");
            AndroidInAppPurchaseManager.Client.Consume(gSku);
            isPurchasing = false;
            return;
        }
        curSid = System.Int32.Parse(exParams[0]);
        curGiftPackageID = System.Int32.Parse(exParams[1]);
        string tempUserID = exParams[2];
        curToUserID =long.Parse(exParams[3]);
        curCount = 1;
        curPriceID = gSku;
        curPrice = double.Parse(exParams[4]);
        if (tempUserID != curUserID)
        {
            AndroidInAppPurchaseManager.Client.Consume(gSku);
            isPurchasing = false;
            return;
        }

        gJson = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(gJson));
        gToken = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(gToken));
        gSignature = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(gSignature));
        Util.CallGlobalMethod("sendPorductToServer", gJson,gSku,gToken,gSignature, curGiftPackageID,curCount,curToUserID);
    }
#endregion
   /// <summary>
   /// Called after the server grants the item; it closes the analytics event using the current
   /// purchase fields.
   /// </summary>
   public void BuyOK()
   {
        Util.Log("Buy ok ,Get Item Form Server!", true, false, "<color=#ffffff>");
        PayOK(curOrderId, GetPayTypeStr(curPayType), curCurrencyType, (float)curPrice);
   }
   /// <summary>
   /// Closes the analytics event as failed. OnProductPurchased also calls it on every billing
   /// failure.
   /// </summary>
   public void BuyFail()
   {
        PayFail(curOrderId, GetPayTypeStr(curPayType), curCurrencyType, (float)curPrice);
   }
}
