/*
 * Keeps the selected skin and the unlocked skin names, persisting both in PlayerPrefs, the names
 * as a JSON array. Unlocking a skin saves the list, marks it pending until ResetPendingSkin clears
 * it, sets the unseen flag and raises events; MarkAllSkinsSeen clears that flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
class SkinLockState {
	public string[] unlockedSkins;
}


public static class SkinState {
	private static Skin smCurrentSkin;
	private static List<string> smUnlockedSkins;
	private static Skin? smPendingSkin;

	const string CURRENT_SKIN_KEY = "currentSkin";
	const string UNLOCKED_SKINS_KEY = "unlockedSkins";
	const string HAS_UNSEEN_SKINS_KEY = "hasUnseenSkins";

	public static event Action OnCurrentSkinChanged;
	public static event Action<Skin> OnSkinUnlocked;
	public static event Action OnHasUnseenSkinsChanged;

	static SkinState() {
		smUnlockedSkins = new List<string>();

		// If converting the stored name throws, the default skin is used instead.
		try {
			var currentSkin = PlayerPrefs.GetString(CURRENT_SKIN_KEY, "Default");
			smCurrentSkin = SkinUtils.SkinFromSkinName(currentSkin);
		} catch (Exception) {
			smCurrentSkin = Skin.Default;
		}

		var state = PlayerPrefs.GetString(UNLOCKED_SKINS_KEY);
		if (state != null) {
			var lockState = JsonUtility.FromJson<SkinLockState>(state);
			// When the stored text parses to no object, the list starts with only the default
			// skin's name.
			if (lockState != null) {
				smUnlockedSkins = new List<string>(lockState.unlockedSkins);
			} else {
				smUnlockedSkins = new List<string> { "Default" };
			}
		}
	}

	public static Skin CurrentSkin {
		get {
			return smCurrentSkin;
		}
		set {
			if (smCurrentSkin == value) {
				return;
			}
			
			smCurrentSkin = value;
			// Saved as the skin's ToString text, the same form the static constructor reads back.
			PlayerPrefs.SetString(CURRENT_SKIN_KEY, value.ToString());
			
			if (OnCurrentSkinChanged != null) {
				OnCurrentSkinChanged();
			}
		}
	}

	public static Skin? PendingSkin {
		get {
			return smPendingSkin;
		}
	}

	public static void ResetPendingSkin() {
		smPendingSkin = null;
	}

	public static bool HasUnseenSkins {
		get {
			return PlayerPrefs.GetInt(HAS_UNSEEN_SKINS_KEY, 0) != 0;
		}
		private set {
			// Writes and notifies only when the flag actually changes.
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

	public static void UnlockSkin(Skin skin) {
		// A skin already unlocked returns here, so the list gets no duplicates and no events fire
		// again.
		if (IsSkinUnlocked(skin)) {
			return;
		}

		smUnlockedSkins.Add(skin.ToString());
		
		// The whole list is rewritten to PlayerPrefs on every unlock.
		var state = new SkinLockState { unlockedSkins = smUnlockedSkins.ToArray() };
		var json = JsonUtility.ToJson(state);
		PlayerPrefs.SetString(UNLOCKED_SKINS_KEY, json);

		smPendingSkin = skin;

		HasUnseenSkins = true;
		
		Debug.Log("Unlocked skin: " + skin.ToString());
		
		if (OnSkinUnlocked != null) {
			OnSkinUnlocked(skin);
		}
	}

	public static bool IsSkinUnlocked(Skin skin) {
		return smUnlockedSkins.Contains(skin.ToString());
	}
}
