using System;

// Server clock: the offset between the server's clock and this device's, and the server's time zone
// (hours from UTC), both set at login. Times are given as the server's wall clock.
public static class TimeConverter {
	private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	private static long offsetMs = 0;
	private static int timeZoneHours = 0;

	// serverTime: ms since the epoch on the server's clock.
	public static void setServerTime(long serverTime, int timeZone) {
		offsetMs = serverTime - (long)(DateTime.UtcNow - epoch).TotalMilliseconds;
		timeZoneHours = timeZone;
	}

	// A Java timestamp (ms since the epoch, UTC) as the server's wall clock time.
	public static DateTime fromJavaTimestamp(long timestamp) {
		return DateTime.SpecifyKind(epoch.AddMilliseconds(timestamp).AddHours(timeZoneHours), DateTimeKind.Unspecified);
	}

	public static DateTime currentServerTime() {
		return fromJavaTimestamp((long)(DateTime.UtcNow - epoch).TotalMilliseconds + offsetMs);
	}
}
