// Stand-in for the store's billing (Google Play in-app purchases, not rebuilt): every purchase answers unpaid;
// only a test's own call to setPaidForTest makes the next purchase of a product paid, with the receipt the test gives.
using System;
using System.Collections.Generic;

public class GoogleIAP
{
    // The store's answer to a purchase; a paid one carries the receipt: package name, token and order number.
    public class Purchase
    {
        public string productId, packageName, token, orderId;
        public bool paid;
    }

    public static readonly GoogleIAP Instance = new GoogleIAP();

    // Called with the store's answer to each purchase.
    public event Action<Purchase> purchaseAnswered;

    private readonly Dictionary<string, Purchase> paidForTest = new Dictionary<string, Purchase>();

    public void purchaseProduct(string productId)
    {
        if (!paidForTest.Remove(productId, out Purchase answer))
            answer = new Purchase { productId = productId };
        Console.WriteLine("GoogleIAP: purchase of " + productId + (answer.paid ? " paid" : " not paid"));
        purchaseAnswered?.Invoke(answer);
    }

    public void setPaidForTest(string productId, string packageName, string token, string orderId)
    {
        paidForTest[productId] = new Purchase { productId = productId, packageName = packageName, token = token, orderId = orderId, paid = true };
    }
}
