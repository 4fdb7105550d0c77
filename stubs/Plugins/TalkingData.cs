// Stand-in for the TalkingData Game Analytics SDK (TalkingDataGA, TDGAAccount, TDGAItem,
// TDGAMission, TDGAVirtualCurrency): nothing is sent; each call is recorded in SdkCalls.
using System.Collections.Generic;

/// <summary>
/// TDGAAccount keeps only the id given to SetAccount and adds it as the first argument of each
/// setter's recorded call.
/// </summary>
public static class TalkingDataGA
{
    public static void OnStart(string appId, string channelId)
    {
        SdkCalls.Add("TalkingDataGA.OnStart", appId, channelId);
    }

    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        // The parameters are ignored and only the action id is recorded, unlike the real SDK,
        // which reports the event with them.
        SdkCalls.Add("TalkingDataGA.OnEvent", actionId);
    }
}

public class TDGAAccount
{
    private string accountId;

    public static TDGAAccount SetAccount(string accountId)
    {
        SdkCalls.Add("TDGAAccount.SetAccount", accountId);
        return new TDGAAccount { accountId = accountId };
    }

    public void SetLevel(int level)
    {
        SdkCalls.Add("TDGAAccount.SetLevel", accountId, level);
    }

    public void SetAccountName(string accountName)
    {
        SdkCalls.Add("TDGAAccount.SetAccountName", accountId, accountName);
    }

    public void SetGameServer(string gameServer)
    {
        SdkCalls.Add("TDGAAccount.SetGameServer", accountId, gameServer);
    }
}

public static class TDGAItem
{
    public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
    {
        SdkCalls.Add("TDGAItem.OnPurchase", item, itemNumber, priceInVirtualCurrency);
    }

    public static void OnUse(string item, int itemNumber)
    {
        SdkCalls.Add("TDGAItem.OnUse", item, itemNumber);
    }
}

public static class TDGAMission
{
    public static void OnBegin(string missionId)
    {
        SdkCalls.Add("TDGAMission.OnBegin", missionId);
    }

    public static void OnCompleted(string missionId)
    {
        SdkCalls.Add("TDGAMission.OnCompleted", missionId);
    }

    public static void OnFailed(string missionId, string cause)
    {
        SdkCalls.Add("TDGAMission.OnFailed", missionId, cause);
    }
}

public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
    {
        SdkCalls.Add("TDGAVirtualCurrency.OnChargeRequest", orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount, paymentType);
    }

    public static void OnChargeSuccess(string orderId)
    {
        SdkCalls.Add("TDGAVirtualCurrency.OnChargeSuccess", orderId);
    }
}
