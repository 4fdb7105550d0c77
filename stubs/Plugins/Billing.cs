// Stand-in for the Google in-app billing plug-in (AndroidInAppPurchaseManager, BillingResult,
// GooglePurchaseTemplate, AndroidInventory) and the iOS purchase type IAPiOS. There is no store:
// setup and product retrieval succeed with the purchases owned and not yet consumed (kept across
// starts, as the store keeps them), a purchase of an owned SKU answers 7 (already owned), and any
// other purchase answers as cancelled by the user (-1005), so nothing is ever paid. Only a test may
// make the next purchase succeed, through TestNextPurchase. Answers come on the next frame, as the
// store's would come later.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchaseTemplate
{
    public string OrderId;
    public string OriginalJson;
    public string SKU;
    public int State;
    public string DeveloperPayload;
    public string Signature;
    public string Token;
}

public class AndroidInventory
{
    public List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();
}

public class BillingResult
{
    public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
    {
        Response = response;
        Message = message;
        Purchase = purchase;
    }

    public bool IsSuccess { get { return Response == 0; } }
    public int Response { get; private set; }
    public string Message { get; private set; }
    public GooglePurchaseTemplate Purchase { get; private set; }
}

public class IAPiOS
{
}

public class AndroidInAppPurchaseManager : MonoBehaviour
{
    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionProductConsumed;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;

    private static AndroidInAppPurchaseManager client;
    private static GooglePurchaseTemplate nextPurchase;
    private List<Action> answers = new List<Action>();

    public static AndroidInAppPurchaseManager Client
    {
        get
        {
            if (client == null)
                client = new GameObject("AndroidInAppPurchaseManager").AddComponent<AndroidInAppPurchaseManager>();
            return client;
        }
    }

    public bool IsConnected { get; private set; }
    public bool IsInventoryLoaded { get; private set; }
    public bool IsProductRetrievingInProcess { get; private set; }
    public AndroidInventory Inventory { get { return inventory; } }
    private static AndroidInventory inventory = new AndroidInventory();

    // For tests only: the next Purchase succeeds with this purchase, which joins the inventory.
    public static void TestNextPurchase(GooglePurchaseTemplate purchase)
    {
        nextPurchase = purchase;
    }

    public void Connect()
    {
        SdkCalls.Add("AndroidInAppPurchaseManager.Connect");
        answers.Add(() =>
        {
            IsConnected = true;
            ActionBillingSetupFinished?.Invoke(new BillingResult(0, "Setup successful."));
        });
    }

    public void RetrieveProducDetails()
    {
        SdkCalls.Add("AndroidInAppPurchaseManager.RetrieveProducDetails");
        IsProductRetrievingInProcess = true;
        answers.Add(() =>
        {
            IsProductRetrievingInProcess = false;
            IsInventoryLoaded = true;
            ActionRetrieveProducsFinished?.Invoke(new BillingResult(0, "Inventory refresh successful."));
        });
    }

    public void Purchase(string sku, string developerPayload)
    {
        SdkCalls.Add("AndroidInAppPurchaseManager.Purchase", sku, developerPayload);
        GooglePurchaseTemplate purchase = nextPurchase;
        nextPurchase = null;
        answers.Add(() =>
        {
            if (Inventory.Purchases.Exists(p => p.SKU == sku))
            {
                ActionProductPurchased?.Invoke(new BillingResult(7, "Item Already Owned."));
                return;
            }
            if (purchase == null)
            {
                ActionProductPurchased?.Invoke(new BillingResult(-1005, "User cancelled."));
                return;
            }
            Inventory.Purchases.Add(purchase);
            ActionProductPurchased?.Invoke(new BillingResult(0, "Purchase successful.", purchase));
        });
    }

    // Consumes the owned purchase the argument names (by token, order id or SKU, as callers pass);
    // when none is owned the result fails and carries only the name asked for.
    public void Consume(string token)
    {
        SdkCalls.Add("AndroidInAppPurchaseManager.Consume", token);
        answers.Add(() =>
        {
            GooglePurchaseTemplate purchase = Inventory.Purchases.Find(p => p.Token == token || p.OrderId == token || p.SKU == token);
            if (purchase == null)
            {
                ActionProductConsumed?.Invoke(new BillingResult(8, "Item not owned.", new GooglePurchaseTemplate { OrderId = token, SKU = token, Token = token }));
                return;
            }
            Inventory.Purchases.Remove(purchase);
            ActionProductConsumed?.Invoke(new BillingResult(0, "Consume successful.", purchase));
        });
    }

    void Update()
    {
        Action[] due = answers.ToArray();
        answers.Clear();
        foreach (Action answer in due)
            answer();
    }
}
