/*
 * Plays the button sound, closes the top popup, then reports a click on the credits popup's close
 * button.
 */
using UnityEngine;

public class CreditsPopup : MonoBehaviour {
    public void OnCloseButtonClicked() {
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        PopupManager.Instance.ClosePopup();
        UiEventDispatcher.NotifyButtonClick(new ClickInfo() {
            location = "creditsPopup",
            buttonName = "closeButton"
        });
    }
}
