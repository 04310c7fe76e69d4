using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one object per Popup value, indexed by (int)Popup, and keeps the open ones as a stack:
/// ClosePopup hides the one opened last.
/// </summary>
public class PopupManager : MonoBehaviour {
    private static PopupManager smInstance;

    public event Action OnPopupOpened;
    public event Action OnAllPopupsClosed;

    [SerializeField]
    private GameObject[] mPopups;

    private readonly List<Popup> mOpenPopups = new List<Popup>();

    public static PopupManager Instance {
        get { return smInstance; }
    }

    private void Awake() {
        smInstance = this;
    }

    public void OpenPopup(Popup popup) {
        mOpenPopups.Add(popup);
        mPopups[(int)popup].SetActive(true);
        if (OnPopupOpened != null) {
            OnPopupOpened();
        }
    }

    public void ClosePopup() {
        if (mOpenPopups.Count == 0) {
            return;
        }

        var popup = mOpenPopups[mOpenPopups.Count - 1];
        mOpenPopups.RemoveAt(mOpenPopups.Count - 1);
        mPopups[(int)popup].SetActive(false);
        if (mOpenPopups.Count == 0 && OnAllPopupsClosed != null) {
            OnAllPopupsClosed();
        }
    }
}
