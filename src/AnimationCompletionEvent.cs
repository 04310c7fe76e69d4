using System;
using UnityEngine;

/// <summary>
/// Sits beside the player's animator; the death clip's event calls NotifyAnimationComplete at its
/// end.
/// </summary>
public class AnimationCompletionEvent : MonoBehaviour {
    public static event Action OnAnimationComplete;

    public void NotifyAnimationComplete() {
        if (OnAnimationComplete != null) {
            OnAnimationComplete();
        }
    }
}
