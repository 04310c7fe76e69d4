using System;

/// <summary>
/// Button clicks for whoever tracks them.
/// </summary>
public static class UiEventDispatcher {
    public static event Action<ClickInfo> OnButtonClick;

    public static void NotifyButtonClick(ClickInfo clickInfo) {
        if (OnButtonClick != null) {
            OnButtonClick(clickInfo);
        }
    }
}
