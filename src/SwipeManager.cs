/*
 * Turns mouse or first-touch drags into one-frame swipe flags that are read through the
 * properties. Start reads the swipe mode and resistance from PlayerPrefs. Update clears the flags,
 * tracks the drag and calls Direction, which sets one flag and resets the drag. PS fires during
 * the drag once the distance exceeds resistance, while PSR fires only on release.
 */
using UnityEngine;

public class SwipeManager : MonoBehaviour
{

	bool swipeLeft;
	bool swipeRight;
	bool swipeUp; 
	bool swipeDown;
	bool isDragging = false;

	Vector2 startTouch, swipeDelta;
	bool PS, PSR;
	int resistance;
	// Use this for initialization
	void Start () 
	{
		PS = PSR = false;
		if (PlayerPrefs.GetString("SwipeType") == "PSR")
		{
			PSR = true;
		}
		else
		{
			PS = true;
		}
		resistance = PlayerPrefs.GetInt("SwipeResistance", 60);
	}

	// Update is called once per frame
	void Update () 
	{
		// A flag is true only during the frame its swipe is detected, so readers must poll every
		// frame.
		swipeUp = swipeRight = swipeLeft = swipeDown = false;
		if (Input.GetMouseButtonDown(0)) 
		{
			isDragging = true;
			startTouch = Input.mousePosition;
		} else if (Input.GetMouseButtonUp(0)) 
		{
			// On release, swipeDelta still holds the previous frame's drag, because it is
			// recomputed only further down.
			if (PSR && swipeDelta.magnitude > resistance)
			{
				Direction();
			}
			else
			{
				Reset();
			}
			isDragging = false;
		}
		if (Input.touches.Length > 0) 
		{
			if (Input.touches[0].phase == TouchPhase.Began) 
			{
				isDragging = true;
				startTouch = Input.touches[0].position;
			} 
			else if (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled) 
			{
				if (PSR && swipeDelta.magnitude > resistance)
				{
					Direction();
				}
				else
				{
					Reset();
				}
				isDragging = false;
			}
		}
		swipeDelta = Vector2.zero;
		if (isDragging) 
		{
			if (Input.touches.Length > 0) 
			{
				swipeDelta = Input.touches[0].position - startTouch;
			} 
			else if (Input.GetMouseButton(0)) 
			{
				swipeDelta = (Vector2)Input.mousePosition - startTouch;
			}
		}
		if (PS && swipeDelta.magnitude > resistance)
		{
			Direction();
		}
	}
	void Direction()
	{
		float x = swipeDelta.x;
		float y = swipeDelta.y;
		// The larger axis decides the direction. A drag of (-80, 50) is a left swipe, and a tie
		// counts as vertical.
		if (Mathf.Abs(x) > Mathf.Abs(y)) 
		{
			if (x < 0f) 
			{
				swipeLeft = true;
			} 
			else 
			{
				swipeRight = true;
			}
		} 
		else 
		{
			if (y < 0f) 
			{
				swipeDown = true;
			} 
			else 
			{
				swipeUp = true;
			}
		}
		Reset();
	}
	void Reset()
	{
		startTouch = swipeDelta = Vector2.zero;
		isDragging = false;
	}
	
	public Vector2 SwipeDelta { get { return swipeDelta; } }
	public bool SwipeLeft { get { return swipeLeft; } }
	public bool SwipeRight { get { return swipeRight; } }
	public bool SwipeDown { get { return swipeDown; } }
	public bool SwipeUp { get { return swipeUp; } }
}
