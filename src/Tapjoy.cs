/*
 * On start, turns off TapjoyPlugin logging and requests a Tapjoy connection on Android or iOS,
 * picking one of two identifier pairs per platform by ConnectUrl.URL.isEnglish; iOS also passes a
 * flag dictionary, and other platforms make no connection request.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tapjoy : MonoBehaviour {
	// Use this for initialization
	void Start () {
		if (Application.platform == RuntimePlatform.Android) {
			// Attaches the current thread to the Java VM before the Android plugin calls below.
			AndroidJNI.AttachCurrentThread();
		}
		
		// Turn off logging
		TapjoyPlugin.EnableLogging(false);

		// Connect to the Tapjoy service
		if (Application.platform == RuntimePlatform.Android) {
			if (!ConnectUrl.URL.isEnglish) {
				TapjoyPlugin.RequestTapjoyConnect("TAPJOY_ANDROID_APP_ID", "TAPJOY_ANDROID_SECRET_KEY");
			} else {
				TapjoyPlugin.RequestTapjoyConnect("TAPJOY_ANDROID_EN_APP_ID", "TAPJOY_ANDROID_EN_SECRET_KEY");
			}
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Dictionary<string, string> connectFlags = new Dictionary<string, string>();
			connectFlags.Add("TJC_OPTION_COLLECT_MAC_ADDRESS", "1");
			
			if (!ConnectUrl.URL.isEnglish) {
				TapjoyPlugin.RequestTapjoyConnect("TAPJOY_IOS_APP_ID", "TAPJOY_IOS_SECRET_KEY", connectFlags);
			} else {
				TapjoyPlugin.RequestTapjoyConnect("TAPJOY_IOS_EN_APP_ID", "TAPJOY_IOS_EN_SECRET_KEY", connectFlags);
			}
		}
	}
}
