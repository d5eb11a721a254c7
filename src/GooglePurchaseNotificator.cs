/*
 * Keeps a file-backed list of Google Play purchases to report to the game server. Each paid
 * purchase from GoogleIAP is added, saved to gpn.dat and sent through NetworkManagerAsync. An
 * entry stays on disk until removeNotificaton drops it by merchant order number, and
 * sendAllNotifications resends every entry still listed. The static methods all go through the
 * instance set in Awake, so that component must have awoken before they run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using UnityEngine;

public class GooglePurchaseNotificator : MonoBehaviour {

	/// <summary>
	/// Wraps the list for SavedData file storage; each string read back becomes one notification.
	/// </summary>
	[Serializable]
	private class GPNData : SavedData {

		public List<GooglePurchaseNotification> Notifications {
			get;
			set;
		}

		public void serialize(String shortFileName) {
			saveToFile(ToString(), shortFileName);
		}

		public void deserialize(string shortFileName) {
			string[] strs = readFromFile(shortFileName);
			if (strs != null) {
				List<GooglePurchaseNotification> sources = new List<GooglePurchaseNotification>(7);
				foreach(string source in strs) {
					GooglePurchaseNotification n = new GooglePurchaseNotification();
					n.setFromString(source);
					sources.Add(n);
				}
				Notifications = sources;
			} else {
				// On a failed read Notifications stays null, and loadNotifications then starts
				// with an empty list.
				Debug.LogError("Can't read file: " + shortFileName);
			}
		}

		public override string ToString() {
			StringBuilder buf = new StringBuilder(7 * 111);
			if (Notifications != null) {
				buf.Append(SavedData.listToString(Notifications));
			}
			return buf.ToString();
		}
	}


	private const string fileName = "gpn.dat";

	private static GooglePurchaseNotificator instance;
	
	/// <summary>
	/// Pending notifications in the order they were added; after each add or remove, the whole list
	/// is saved.
	/// </summary>
	private List<GooglePurchaseNotification> notifications = new List<GooglePurchaseNotification>();

	// The store's answers are taken once for the program, by whichever instance is the singleton then.
	static GooglePurchaseNotificator() {
		GoogleIAP.Instance.purchaseAnswered += onPurchaseAnswered;
	}
	
	/// <summary>
	/// The first instance becomes the singleton and loads the file. Any later one destroys only
	/// this component, not its GameObject.
	/// </summary>
	private void Awake() {
		if (instance == null) {
			instance = this;
			notifications = new List<GooglePurchaseNotification>();
			loadNotifications();
		} else {
			UnityEngine.Object.Destroy(this);
		}
	}
	
	private void loadNotifications() {
		Debug.Log("GooglePurchaseNotificator.loadNotifications");
		GPNData data = null; 
		if (File.Exists(SavedData.getFullFileName(fileName))) {
			data = new GPNData();
			data.deserialize(fileName);
		}
		if (data != null && data.Notifications != null) {
			notifications = data.Notifications;
			Debug.Log("GooglePurchaseNotificator deserialized");
		} else {
			notifications = new List<GooglePurchaseNotification>();
		}
		Debug.Log("GooglePurchaseNotificator loaded " + notifications.Count);
	}

	private  void saveNotifications() {
		Debug.Log("GooglePurchaseNotificator saveNotifications " + notifications.Count);
		GPNData data = new GPNData();
		data.Notifications = notifications;
		data.serialize(fileName);
	}
	
	/// <summary>
	/// The entry is written to disk before the send starts, so it is already stored while the send
	/// is under way.
	/// </summary>
	public static void addNotification(long userId, long senderUserId, string packageName, string productId, string token, string merchantOrderNumber) {
		Debug.Log("GooglePurchaseNotificator.addNotification " + merchantOrderNumber);
		GooglePurchaseNotification n = new GooglePurchaseNotification();
		n.UserId = userId;
		n.SenderUserId = senderUserId;
		n.PackageName = packageName;
		n.ProductId = productId;
		n.Token = token;
		n.MerchantOrderNumber = merchantOrderNumber;

		instance.notifications.Add(n);
		instance.saveNotifications();
		send(n);
	}

	/// <summary>
	/// The store's answer to a purchase: a paid one is kept and sent, with the user as its sender too.
	/// </summary>
	private static void onPurchaseAnswered(GoogleIAP.Purchase purchase) {
		if (purchase.paid) {
			addNotification(UserState.Instance.Id, UserState.Instance.Id, purchase.packageName, purchase.productId, purchase.token, purchase.orderId);
		}
	}

	/// <summary>
	/// Removes only the first entry with a matching order number, and saves only when one was
	/// found; otherwise only a log line results.
	/// </summary>
	public static void removeNotificaton(string merchantOrderNumber) {
		Debug.Log("GooglePurchaseNotificator.removeNotificaton " + merchantOrderNumber);
		GooglePurchaseNotification toRemove = null;
		foreach (GooglePurchaseNotification n in instance.notifications) {
			if (n.MerchantOrderNumber == merchantOrderNumber) {
				toRemove = n;
				break;
			}
		}
		if (toRemove != null) {
			Debug.Log("GooglePurchaseNotificator.removeNotificaton+ " + merchantOrderNumber);
			instance.notifications.Remove(toRemove);
			instance.saveNotifications();
		}
	}

	/// <summary>
	/// Sends every entry without removing any; entries leave the list only through
	/// removeNotificaton.
	/// </summary>
	public static void sendAllNotifications() {
		if (instance.notifications != null && instance.notifications.Count > 0) {
			foreach (GooglePurchaseNotification n in instance.notifications) {
				send(n);
			}
		}
	}

	private static void send(GooglePurchaseNotification notification) {
		Debug.Log("GooglePurchaseNotificator.sendAllNotifications notification.MerchantOrderNumber" + notification.MerchantOrderNumber);
		NetworkManagerAsync.instance.sendGooglePlayPurchase( 
		                                                    notification.UserId,
		                                                    notification.SenderUserId,
		                                                    notification.PackageName,
		                                                    notification.ProductId,
		                                                    notification.Token,
		                                                    notification.MerchantOrderNumber);
	}
}
