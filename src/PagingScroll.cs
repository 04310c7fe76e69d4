/*
 * Turns a horizontal ScrollRect into pages, treating each child of its content as one page that is
 * as wide as the view. Start stretches the content to the page count times the view width, and
 * anchors each child to an equal slice of it. While dragging, CurrentPage follows the nearest
 * page. On release, the target page is chosen and adjusted for a flick, and Update eases the
 * scroll toward it until the next drag begins. OnPageChanged fires only when the index actually
 * changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class PagingScroll : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public event Action OnPageChanged;

    public int CurrentPage
    {
        get { return mCurrentPage; }
        private set
        {
            if (mCurrentPage == value)
            {
                return;
            }

            mCurrentPage = value;

            if (OnPageChanged != null)
            {
                OnPageChanged();
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Stops the snap so that Update does not pull against the finger, and starts timing for
        // flick detection.
        mIsSnapInProgress = false;
        mLastTouchEventTimeStamp = Time.realtimeSinceStartup;
    }

    public void OnDrag(PointerEventData eventData)
    {
        CurrentPage = GetPageIndexFromNormalizedPosition(GetNormalizedScrollPosition());

        // Refreshed on every drag event, so the flick check in OnEndDrag divides by the time since
        // the last move only.
        mLastTouchEventTimeStamp = Time.realtimeSinceStartup;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        mIsSnapInProgress = true;
        int pageIndex = GetPageIndexFromNormalizedPosition(GetNormalizedScrollPosition());

        // Detect flicks and automatically go to the next/previous page in the direction of the flick
        float dt = Time.realtimeSinceStartup - mLastTouchEventTimeStamp;
        // Speed of the last pointer movement in inches per second. For example, a delta of -20
        // pixels at 160 dpi over 0.05 s gives -2.5, which is past the threshold, so the next page
        // is chosen.
        float velocity = eventData.delta.x / Screen.dpi / dt;
        if (velocity < -FLING_THRESHOLD)
        {
            pageIndex = Mathf.Min(pageIndex + 1, GetPageCount() - 1);
        }
        if (velocity > FLING_THRESHOLD)
        {
            pageIndex = Mathf.Max(pageIndex - 1, 0);
        }

        // Normalized position of the target page: page 2 of 5 gives 2/4 = 0.5. A single page stays
        // at 0.
        mSnapTargetPosition = GetPageCount() > 1 ? pageIndex / (float)(GetPageCount() - 1) : 0f;
        CurrentPage = pageIndex;
    }

    private int GetPageIndexFromNormalizedPosition(float normalizedPosition)
    {
        // Rounds to the nearest page: with 4 pages, position 0.3 gives (int)(2.4)+1 = 3, then
        // 3/2 = 1.
        int pageIndex = ((int)(normalizedPosition * GetPageCount() * 2f) + 1) / 2;
        // Clamps positions beyond the last page to its index.
        return Mathf.Min(pageIndex, GetPageCount() - 1);
    }

    void Awake()
    {
        mScrollRect = GetComponent<ScrollRect>();
        mContents = mScrollRect.content;
    }

    void Start()
    {
        ResizeContentsNode();
        ResizeAndRepositionPages();
    }

    private void ResizeContentsNode()
    {
        var anchorMin = mContents.anchorMin;
        var anchorMax = mContents.anchorMax;
        // With both horizontal anchors at 0, sizeDelta.x is the absolute width, so the following
        // lines set the width to the page count times the view width.
        anchorMin.x = 0;
        anchorMax.x = 0;
        mContents.anchorMin = anchorMin;
        mContents.anchorMax = anchorMax;

        var delta = mContents.sizeDelta;
        delta.x = GetPageCount() * GetScrollViewWidth();
        mContents.sizeDelta = delta;
    }

    private void ResizeAndRepositionPages()
    {
        float pageWidth = 1f / GetPageCount();

        for (int i = 0; i < GetPageCount(); ++i)
        {
            var child = mContents.GetChild(i) as RectTransform;

            var anchorMin = child.anchorMin;
            var anchorMax = child.anchorMax;

            // With 4 pages, child 1 spans anchors 0.25 to 0.5. Every child up to the page count
            // must be a RectTransform.
            anchorMin.x = i * pageWidth;
            anchorMax.x = (i + 1) * pageWidth;

            child.anchorMin = anchorMin;
            child.anchorMax = anchorMax;
        }
    }

    private float GetScrollViewWidth()
    {
        var scrollViewCorners = new Vector3[4];
        mScrollRect.GetComponent<RectTransform>().GetLocalCorners(scrollViewCorners);

        // Width is right - left
        return scrollViewCorners[3].x - scrollViewCorners[0].x;
    }

    private float GetContentsWidth()
    {
        var cornerOffsets = new Vector3[4];
        mContents.GetLocalCorners(cornerOffsets);
        return cornerOffsets[3].x - cornerOffsets[0].x;
    }

    private int GetPageCount()
    {
        return mContents.transform.childCount;
    }

    private float GetNormalizedScrollPosition()
    {
        // The content moves toward negative x as the view scrolls right, hence the negation.
        return -(mContents.localPosition.x / GetContentsWidth());
    }

    void Update()
    {
        if (!mIsSnapInProgress)
        {
            return;
        }

        float position = mScrollRect.horizontalNormalizedPosition;
        // Lerping from the target by 2^(-10·deltaTime) leaves that fraction of the remaining
        // distance each frame, so the gap halves every 0.1 s whatever the frame rate.
        position = Mathf.Lerp(mSnapTargetPosition, position, Mathf.Pow(2f, -10f * Time.deltaTime));
        mScrollRect.horizontalNormalizedPosition = position;
    }

    private ScrollRect mScrollRect;
    private RectTransform mContents;
    private float mSnapTargetPosition;
    private bool mIsSnapInProgress;

    private float mLastTouchEventTimeStamp;
    private int mCurrentPage;

    private const float FLING_THRESHOLD = 0.3f;
}
