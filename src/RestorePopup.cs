/*
 * Close handler for the restore popup: plays the press sound, closes the current popup, then
 * reports the click through UiEventDispatcher.
 */
using UnityEngine;

public class RestorePopup : MonoBehaviour
{
   public void OnCloseButtonClicked()
   {
     AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
     PopupManager.Instance.ClosePopup();
     UiEventDispatcher.NotifyButtonClick(new ClickInfo
     {
        location = "restorePopup",
        buttonName = "closeButton"
     });
   }
}
