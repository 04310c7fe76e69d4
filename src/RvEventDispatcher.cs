using System;

/// <summary>
/// Rewarded video offers shown and videos asked for, for whoever tracks them.
/// </summary>
public static class RvEventDispatcher {
    public static event Action<RvInfo> OnRvImpression;
    public static event Action<RvInfo> OnRvWatch;

    public static void NotifyRvImpression(RvInfo rvInfo) {
        if (OnRvImpression != null) {
            OnRvImpression(rvInfo);
        }
    }

    public static void NotifyRvWatch(RvInfo rvInfo) {
        if (OnRvWatch != null) {
            OnRvWatch(rvInfo);
        }
    }
}
