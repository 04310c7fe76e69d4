using System;

/// <summary>
/// Reports, at each death, whether a revive was offered and why not, for whoever tracks it.
/// </summary>
public static class ReviveEventDispatcher {
    public static event Action<ReviveState> OnRevivePointReached;

    public static void NotifyRevivePointReached(ReviveState reviveState) {
        if (OnRevivePointReached != null) {
            OnRevivePointReached(reviveState);
        }
    }
}
