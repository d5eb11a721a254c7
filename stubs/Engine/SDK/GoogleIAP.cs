// Stand-in for the store's billing (Google Play in-app purchases, not rebuilt): every purchase answers unpaid;
// only a test's own call to setPaidForTest marks a product as paid.
using System.Collections.Generic;

public class GoogleIAP
{
    public static readonly GoogleIAP Instance = new GoogleIAP();

    private readonly HashSet<string> paidForTest = new HashSet<string>();

    public string LastProductId { get; private set; }
    public bool LastPurchasePaid { get; private set; }

    public void purchaseProduct(string productId)
    {
        LastProductId = productId;
        LastPurchasePaid = paidForTest.Contains(productId);
        System.Console.WriteLine("GoogleIAP: purchase of " + productId + (LastPurchasePaid ? " paid" : " not paid"));
    }

    public void setPaidForTest(string productId)
    {
        paidForTest.Add(productId);
    }
}
