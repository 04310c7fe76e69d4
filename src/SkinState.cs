using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
class SkinLockState {
	public string[] unlockedSkins;
}


/// <summary>
/// Unlocked skins are stored as names in JSON under one key; comparisons use the enum's name.
/// </summary>
public static class SkinState {
	private static Skin mCurrentSkin;
	private static List<string> mUnlockedSkins;
	private static Skin? mPendingSkin;

	const string CURRENT_SKIN_KEY = "currentSkin";
	const string UNLOCKED_SKINS_KEY = "unlockedSkins";
	const string HAS_UNSEEN_SKINS_KEY = "hasUnseenSkins";

	public static event Action OnCurrentSkinChanged;
	public static event Action<Skin> OnSkinUnlocked;
	public static event Action OnHasUnseenSkinsChanged;

	static SkinState() {
		mUnlockedSkins = new List<string>();

		try {
			var currentSkin = PlayerPrefs.GetString(CURRENT_SKIN_KEY, "Default");
			// An unknown stored name falls back to Default through the exception.
			mCurrentSkin = SkinUtils.SkinFromSkinName(currentSkin);
		} catch (Exception) {
			mCurrentSkin = Skin.Default;
		}

		var state = PlayerPrefs.GetString(UNLOCKED_SKINS_KEY);
		// Reached when no unlocked list has been stored yet; the fallback list then holds only
		// Default.
		if (state != null) {
			var lockState = JsonUtility.FromJson<SkinLockState>(state);
			if (lockState != null) {
				mUnlockedSkins = new List<string>(lockState.unlockedSkins);
			} else {
				mUnlockedSkins = new List<string> { "Default" };
			}
		}
	}

	public static Skin CurrentSkin {
		get {
			return mCurrentSkin;
		}
		set {
			if (mCurrentSkin == value) {
				return;
			}
			
			mCurrentSkin = value;
			PlayerPrefs.SetString(CURRENT_SKIN_KEY, value.ToString());
			
			if (OnCurrentSkinChanged != null) {
				OnCurrentSkinChanged();
			}
		}
	}

	public static Skin? PendingSkin {
		get {
			return mPendingSkin;
		}
	}

	public static void ResetPendingSkin() {
		mPendingSkin = null;
	}

	public static bool HasUnseenSkins {
		get {
			return PlayerPrefs.GetInt(HAS_UNSEEN_SKINS_KEY, 0) != 0;
		}
		private set {
			if (HasUnseenSkins == value) {
				return;
			}

			PlayerPrefs.SetInt(HAS_UNSEEN_SKINS_KEY, value ? 1 : 0);
			if (OnHasUnseenSkinsChanged != null) {
				OnHasUnseenSkinsChanged();
			}
		}
	}

	public static void MarkAllSkinsSeen() {
		HasUnseenSkins = false;
	}

	/// <summary>
	/// Saves the full list at once, then records the skin as pending and flags unseen skins before
	/// notifying listeners.
	/// </summary>
	public static void UnlockSkin(Skin skin) {
		if (IsSkinUnlocked(skin)) {
			return;
		}

		mUnlockedSkins.Add(skin.ToString());
		
		var state = new SkinLockState { unlockedSkins = mUnlockedSkins.ToArray() };
		var json = JsonUtility.ToJson(state);
		PlayerPrefs.SetString(UNLOCKED_SKINS_KEY, json);

		// Only the latest unlock is kept as pending; an earlier one not yet shown is replaced.
		mPendingSkin = skin;

		HasUnseenSkins = true;
		
		Debug.Log("Unlocked skin: " + skin.ToString());
		
		if (OnSkinUnlocked != null) {
			OnSkinUnlocked(skin);
		}
	}

	public static bool IsSkinUnlocked(Skin skin) {
		return mUnlockedSkins.Contains(skin.ToString());
	}
}
