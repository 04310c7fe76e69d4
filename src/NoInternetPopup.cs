/*
 * Close-button handler for the no-connection popup: plays the press sound, closes the popup and
 * reports the click.
 */
using UnityEngine;

public class NoInternetPopup : MonoBehaviour
{
    public void OnCloseButtonClicked()
    {
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        PopupManager.Instance.ClosePopup();
        UiEventDispatcher.NotifyButtonClick(new ClickInfo() { location = "noInternetPopup", buttonName = "closeButton" });
    }
}
