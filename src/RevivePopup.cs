/*
 * Runs a revive offer with a five-second countdown. Enabling resets the timer, and each frame
 * shrinks it and refreshes the fill, the number and the close button. Reaching zero closes the
 * popup with Stop. The revive button closes the popup and, if an Rv is available, reports Revive
 * or Stop from the playback outcome. The close button, the back button and an unavailable Rv all
 * report Stop. Every result goes out through the static OnReviveResult event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RevivePopup : MonoBehaviour
{
    public static event Action<ReviveResult> OnReviveResult;

    private const float INITIAL_TIMER_VALUE = 5.0f;
    private const float CLOSE_BUTTON_DELAY = 2.0f;
    /// <summary>
    /// Seconds left, from INITIAL_TIMER_VALUE down to zero.
    /// </summary>
    private float mRemainingTime;
    
    [SerializeField]
    private GameObject mCloseButton;
    [SerializeField]
    private Text mCountdownText;
    [SerializeField]
    private Image mCountdownFill;

    /// <summary>
    /// A ceiling of a nonnegative time is never -1, so the first UpdateView after creation always
    /// writes the text.
    /// </summary>
    private int mLastRemainingTimeShown = -1;

    public void OnHardwareBackButtonClicked()
    {
        PopupManager.Instance.ClosePopup();
        NotifyReviveResult(ReviveResult.Stop);
    }
    
    public void OnTapOutsideOfPopup()
    {
        // Flooring drops the fractional second, so 3.7 becomes 3.0. The displayed number then
        // falls from 4 to 3 at once, and the countdown skips ahead.
        mRemainingTime = Mathf.Floor(mRemainingTime);
    }
    
    public void OnCloseButtonClicked()
    {
        UiEventDispatcher.NotifyButtonClick(new ClickInfo
        {
           location = "revivePopup",
           buttonName = "closeButton"
        });        
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        PopupManager.Instance.ClosePopup();
        NotifyReviveResult(ReviveResult.Stop);
    }
    
    public void OnReviveButtonClicked()
    {
        AudioPlayer.Instance.PlaySound(AudioClips.Instance.ButtonPress);
        
        UiEventDispatcher.NotifyButtonClick(new ClickInfo
        {
            location = "revivePopup",
            buttonName = "continueButton"
        });
        
        // The watch event is sent before the availability check, so it is reported even when no Rv
        // can be shown.
        RvEventDispatcher.NotifyRvWatch(CreateRvInfo());
       
        PopupManager.Instance.ClosePopup();
        
        if (RvService.Instance.IsRvAvailable())
        {
            // The callback runs after the popup is already closed, so only the static event
            // carries the outcome back.
            RvService.Instance.ShowRv((isSuccess =>
            {
                ReviveResult result = isSuccess ? ReviveResult.Revive : ReviveResult.Stop;
                NotifyReviveResult(result);
            }));
        }
        else
        {
            NotifyReviveResult(ReviveResult.Stop);
        }
    }
    
    private void OnEnable()
    {
        ResetTimer();
        UpdateView();
        // An impression is reported on every enable and records availability at that moment.
        RvEventDispatcher.NotifyRvImpression(CreateRvInfo());
    }

    private RvInfo CreateRvInfo()
    {
        return new RvInfo
        {
            location = "revivePopup",
            origin = "gameScene",
            type = "revive",
            isRvAvailable = RvService.Instance.IsRvAvailable()
        };
    }

    private void Update()
    {
        // Clamping at zero lets the exact equality test below catch the end of the countdown.
        mRemainingTime = Mathf.Max(0.0f, mRemainingTime - Time.deltaTime);
        UpdateView();

        if (mRemainingTime == 0.0f)
        {
            PopupManager.Instance.ClosePopup();
            NotifyReviveResult(ReviveResult.Stop);
        }
    }

    private void UpdateView()
    {
        // With 5 and 2, the close button appears once 3 seconds or fewer remain, that is, 2
        // seconds after the start.
        mCloseButton.SetActive(mRemainingTime <= INITIAL_TIMER_VALUE - CLOSE_BUTTON_DELAY);
        
        mCountdownFill.fillAmount = mRemainingTime / INITIAL_TIMER_VALUE;
        // Ceil shows 5 while 4.2 seconds remain, and 1 until zero. The text is rewritten only when
        // this whole number changes.
        int remainingTimeRounded = (int) Mathf.Ceil(mRemainingTime);
        if (remainingTimeRounded != mLastRemainingTimeShown)
        {
            mLastRemainingTimeShown = remainingTimeRounded;
            mCountdownText.text = remainingTimeRounded.ToString();
        }
    }

    private void ResetTimer()
    {
        mRemainingTime = INITIAL_TIMER_VALUE;
    }

    private void NotifyReviveResult(ReviveResult reviveResult)
    {
        if (OnReviveResult != null)
        {
            OnReviveResult(reviveResult);
        }
    }
}
