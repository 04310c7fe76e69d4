/*
 * Allows the rate-us prompt only if no rating was recorded in PlayerPrefs, it was not shown this
 * session, best level is at least 6, and 180 real seconds have passed since startup.
 */
using UnityEngine;

public static class RateUsState {
	const string WAS_RATE_GIVEN_KEY = "wasRateGiven";

	static bool smWasRateUsShownThisSession = false;

	public static bool IsEligibleForRateUs() {
		return !WasRateGiven() && !smWasRateUsShownThisSession && 
				ProfileState.BestLevel >= 6 && Time.realtimeSinceStartup >= 180f;
	}

	public static void MarkRateUsShownThisSession() {
		smWasRateUsShownThisSession = true;
	}

	public static void MarkRateGiven() {
		PlayerPrefs.SetInt(WAS_RATE_GIVEN_KEY, 1);
	}

	private static bool WasRateGiven() {
		return PlayerPrefs.GetInt(WAS_RATE_GIVEN_KEY, 0) != 0;
	}
}
