/*
 * Persists the current and best level in PlayerPrefs, both defaulting to 0, and raises an event
 * when either is set.
 */
using System;
using UnityEngine;

public static class ProfileState {
	const string CURRENT_LEVEL_KEY = "currentLevel";
	const string BEST_LEVEL_KEY = "bestLevel";
	const string INTRO_TUTORIAL_KEY = "introTutorial";

	public static event Action OnCurrentLevelChanged;
	public static event Action OnBestLevelChanged;

	public static int CurrentLevel {
		get {
			return PlayerPrefs.GetInt(CURRENT_LEVEL_KEY, 0);
		}
		set {
			// Setting the same current level writes and notifies nothing.
			if (CurrentLevel != value) {
				PlayerPrefs.SetInt(CURRENT_LEVEL_KEY, value);
				if (OnCurrentLevelChanged != null) {
					OnCurrentLevelChanged();
				}

				// The best level follows the current one upward; the BestLevel setter itself
				// writes and notifies even when the value is equal.
				if (value > BestLevel) {
					BestLevel = value;
				}
			}
		}
	}

	public static int BestLevel {
		get {
			return PlayerPrefs.GetInt(BEST_LEVEL_KEY, 0);
		}
		set {
			PlayerPrefs.SetInt(BEST_LEVEL_KEY, value);
			if (OnBestLevelChanged != null) {
				OnBestLevelChanged();
			}
		}
	}
}
