/*
 * Holds one narrative message, an icon plus a main text and a subtext, and notifies listeners
 * whenever it is replaced. SetContents overwrites all three values together, so a caller that
 * omits the subtext clears any earlier one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Narrative
{
    public event Action OnNarrativeChanged;

    public NarrativeIcon Icon
    {
        get { return mNarrativeIcon; }
    }

    public string Text
    {
        get { return mText; }
    }

    public string Subtext
    {
        get { return mSubtext; }
    }

    public void SetContents(NarrativeIcon icon, string text, string subtext = "")
    {
        mNarrativeIcon = icon;
        mText = text;
        mSubtext = subtext;

        FireNarrativeChangedEvent();
    }

    private void FireNarrativeChangedEvent()
    {
        if (OnNarrativeChanged != null)
        {
            OnNarrativeChanged();
        }
    }

    private NarrativeIcon mNarrativeIcon;
    private string mText;
    private string mSubtext;
}
