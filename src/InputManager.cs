using Rewind;
using UnityEngine;
using UnityEngine.EventSystems;

public class InputManager : MonoBehaviour
{
	const float DRAG_THRESHOLD_INCHES = 1.5f;
	static InputManager smInstance;


	bool mIsClick = false;
	bool mIsTouchBegin = false;
	bool mIsTouchEnd = false;
	bool mIsTouch = false;
	Vector3 mTouchBeginPosition;


	public static InputManager Instance
	{
		get { return smInstance; }
	}

	public bool IsClick()
	{
		return mIsClick;
	}

	public bool IsTouchBegin()
	{
		return mIsTouchBegin;
	}

	public bool IsTouchEnd()
	{
		return mIsTouchEnd;
	}

	public bool IsTouch()
	{
		return mIsTouch;
	}

	void Awake()
	{
		smInstance = this;
	}

	void Update()
	{
		// Begin, end and click flags last one frame only. mIsTouch persists until the touch ends.
		mIsTouchBegin = false;
		mIsTouchEnd = false;
		mIsClick = false;

		if (IsInputBegin())
		{
			mTouchBeginPosition = Input.mousePosition;
			mIsTouchBegin = true;
			mIsTouch = true;
		}

		// An end only counts if a begin was accepted, so touches that started over UI never
		// produce a click.
		if (IsInputEnd() && mIsTouch)
		{
			mIsTouchEnd = true;
			mIsTouch = false;

			float touchMagnitude = (Input.mousePosition - mTouchBeginPosition).sqrMagnitude;

			// The squared movement is compared against the squared threshold in pixels. For
			// example, at 400 dpi the limit is 600 px of travel, 360000 px².
			float thresholdPixels = DRAG_THRESHOLD_INCHES * Screen.dpi;
			if (touchMagnitude <= thresholdPixels * thresholdPixels)
			{
				mIsClick = true;
			}
		}
	}

	bool IsInputBegin()
	{
		// Whether a click or touch began this frame, not over UI.
		return Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began &&
				!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
	}

	bool IsInputEnd()
	{
		return Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended;
	}
}
