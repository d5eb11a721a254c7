/// <summary>
/// Carries a Google Play purchase: two user ids, the package, the product, the token and the
/// merchant order number. doJob removes the notification for that order number.
/// </summary>
public class PacketGooglePlayPurchase : Packet {
	public long userId;
	public long senderUserId;
	public string packageName;
	public string productId;
	public string token;
	public string merchantOrderNumber;
	
	public PacketGooglePlayPurchase(){}
	
	public PacketGooglePlayPurchase(long userId, long senderUserId,
		string packageName, string productId, string token, string merchantOrderNumber) {
		this.userId = userId;
		this.senderUserId = senderUserId;
		this.packageName = packageName;
		this.productId = productId;
		this.token = token;
		this.merchantOrderNumber = merchantOrderNumber;
	}
	
	public override void doJob (PacketContext context) {
		// The notification is looked up by merchantOrderNumber.
		GooglePurchaseNotificator.removeNotificaton(merchantOrderNumber);
	}
}
