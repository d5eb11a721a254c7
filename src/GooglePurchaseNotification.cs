using System;
using System.Text;

[Serializable]
public class GooglePurchaseNotification : SavedData
{
	public long UserId {
		get;
		set;
	}

	public long SenderUserId {
		get;
		set;
	}

	public string PackageName {
		get;
		set;
	}

	public string ProductId {
		get;
		set;
	}

	public string Token {
		get;
		set;
	}

	public string MerchantOrderNumber {
		get;
		set;
	}
	
	public override string ToString() {
		StringBuilder buf = new StringBuilder(7 * 111);
		buf.Append(UserId);
		buf.Append('\u0001').Append(SenderUserId);
		buf.Append('\u0001').Append(PackageName);
		buf.Append('\u0001').Append(ProductId);
		buf.Append('\u0001').Append(Token);
		buf.Append('\u0001').Append(MerchantOrderNumber);
		return buf.ToString();
	}
	
	/// <summary>
	/// Values are taken by position in ToString's order, and the first two must parse as long.
	/// </summary>
	public override void setFromString(string str) {
		string[] values = stringToArray(str);
		int i = -1;
		UserId = long.Parse(values[++i]);
		SenderUserId = long.Parse(values[++i]);
		PackageName = values[++i];
		ProductId = values[++i];
		Token = values[++i];
		MerchantOrderNumber = values[++i];
	}
}
