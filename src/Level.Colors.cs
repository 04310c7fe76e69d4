/*
 * Holds a level's palette and raises a single change event whenever any setter runs, even if the
 * value is unchanged; line color starts white, background starts fully transparent, and the other
 * three start at Color's default of all zeros.
 */
using System;
using UnityEngine;

public class LevelColors {
    public event Action OnColorsChanged;

    public Color Color1 { get; private set; }
    public Color Color2 { get; private set; }
    public Color ShadowColor { get; private set; }
    public Color LineColor { get; private set; }
    public Color BackgroundColor { get; private set; }

    public LevelColors() {
        LineColor = Color.white;
        BackgroundColor = new Color(0f, 0f, 0f, 0f);
    }

    /// <summary>
    /// The three colors are set together so listeners are notified once for the whole set.
    /// </summary>
    public void SetColors(Color color1, Color color2, Color shadowColor) {
        Color1 = color1;
        Color2 = color2;
        ShadowColor = shadowColor;
        NotifyColorsChanged();
    }

    public void SetLineColor(Color color) {
        LineColor = color;
        NotifyColorsChanged();
    }

    public void SetBackgroundColor(Color color) {
        BackgroundColor = color;
        NotifyColorsChanged();
    }

    private void NotifyColorsChanged() {
        if (OnColorsChanged != null) {
            OnColorsChanged();
        }
    }
}
