// Stand-in for the Alipay payment plug-in (AlipaySdk): each call is recorded in SdkCalls; a
// payment is never completed.
public static class AlipaySdk
{
    public static void Init(string appId, string publicKey, string privateKey)
    {
        SdkCalls.Add("AlipaySdk.Init", appId, publicKey, privateKey);
    }

    public static void Pay(string orderId, string subject, string body, string totalAmount, string notifyUrl, string extraParams)
    {
        SdkCalls.Add("AlipaySdk.Pay", orderId, subject, body, totalAmount, notifyUrl, extraParams);
    }
}
