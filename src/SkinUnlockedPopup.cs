using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the skin unlocked last. Closing it clears the pending skin and lets the level flow go on.
/// </summary>
public class SkinUnlockedPopup : MonoBehaviour {
    public static event Action OnSkinUnlockedPopupClosed;

    [SerializeField]
    private Text mSkinName;

    private void OnEnable() {
        mSkinName.text = SkinState.PendingSkin.ToString();
    }

    public void OnCloseButtonClicked() {
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        SkinState.ResetPendingSkin();
        PopupManager.Instance.ClosePopup();
        UiEventDispatcher.NotifyButtonClick(new ClickInfo {
            location = "skinUnlockedPopup",
            buttonName = "closeButton"
        });
        if (OnSkinUnlockedPopupClosed != null) {
            OnSkinUnlockedPopupClosed();
        }
    }
}
