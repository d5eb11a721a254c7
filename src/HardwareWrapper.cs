// Stand-in for the device layer (phone info, SMS, analytics) on a desktop: a phone whose SMS are only logged.
using System;
using System.Globalization;

using UnityEngine;

public class HardwareWrapper {
	private const string UNIQUE_ID_PREF = "HardwareWrapper.uniqueId";

	private static readonly HardwareWrapper instance = new HardwareWrapper();

	public static HardwareWrapper Instance {
		get { return instance; }
	}

	public string getUserAgent() {
		return "Desktop (" + Environment.OSVersion + ")";
	}

	public string getLocale() {
		string name = CultureInfo.CurrentCulture.Name;
		return string.IsNullOrEmpty(name) ? "en_US" : name.Replace('-', '_');
	}

	// Made once and kept in PlayerPrefs, so it stays the same for one data folder.
	public string getUniqueId() {
		string id = PlayerPrefs.GetString(UNIQUE_ID_PREF);
		if (string.IsNullOrEmpty(id)) {
			id = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(UNIQUE_ID_PREF, id);
			PlayerPrefs.Save();
		}
		return id;
	}

	public string getEmail() {
		return "";
	}

	public string getPushToken() {
		return "";
	}

	public string getReferrer() {
		return "";
	}

	public bool isTelephonyAvailable() {
		return true;
	}

	public void sendSms(string number, string text) {
		Debug.Log(string.Format("HardwareWrapper.sendSms: sent to {0}: {1}", number, text));
	}

	public static void sendGAEvent(string category, string action, string label) {
		Debug.Log(string.Format("GA event: {0} / {1} / {2}", category, action, label));
	}

	public static void sendGATiming(string category, long interval, string name, string label) {
		Debug.Log(string.Format("GA timing: {0} / {1} / {2} = {3} ms", category, name, label, interval));
	}
}
