using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The pause between a completed level and the next one; OnTransitionComplete fires when it ends.
/// </summary>
public class LevelTransition : MonoBehaviour {
    private const float TRANSITION_DURATION = 1.0f;

    public event Action OnTransitionComplete;

    public void RunTransition(Scene scene) {
        StartCoroutine(Transition());
    }

    public void StopTransition() {
        StopAllCoroutines();
    }

    private IEnumerator Transition() {
        yield return new WaitForSeconds(TRANSITION_DURATION);
        if (OnTransitionComplete != null) {
            OnTransitionComplete();
        }
    }
}
