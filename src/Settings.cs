/*
 * Stores sound, music and vibration toggles in PlayerPrefs as 1 or 0, each reading as on when
 * nothing is stored, and raises one shared change event after any setter runs, even if the value
 * did not change.
 */
using System;
using UnityEngine;

public static class Settings {
	const string SOUND_KEY = "sound";
	const string MUSIC_KEY = "music";
	const string VIBRATION_KEY = "vibration";

	public static event Action OnSettingsChanged;


	public static bool IsSoundEnabled {
		get {
			return PlayerPrefs.GetInt(SOUND_KEY, 1) != 0;
		}
		set {
			PlayerPrefs.SetInt(SOUND_KEY, value ? 1 : 0);
			NotifySettingsChanged();
		}
	}

	public static bool IsMusicEnabled {
		get {
			return PlayerPrefs.GetInt(MUSIC_KEY, 1) != 0;
		}
		set {
			PlayerPrefs.SetInt(MUSIC_KEY, value ? 1 : 0);
			NotifySettingsChanged();
		}
	}

	public static bool IsVibrationEnabled {
		get {
			return PlayerPrefs.GetInt(VIBRATION_KEY, 1) != 0;
		}
		set {
			PlayerPrefs.SetInt(VIBRATION_KEY, value ? 1 : 0);
			NotifySettingsChanged();
		}
	}

	private static void NotifySettingsChanged() {
		if (OnSettingsChanged != null) {
			OnSettingsChanged();
		}
	}
}
