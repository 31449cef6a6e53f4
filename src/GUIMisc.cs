/*
 * Tests whether any current touch falls inside a GUI rectangle, with variants for any phase,
 * active touches, touches just begun, and release.
 */
using System;
using UnityEngine;
/// <summary>
/// Miscelaneous helper functions dealing with GUI
/// </summary>
public class GUIMisc 
{
    public static bool HasFinger (Rect r)
    {
        foreach (Touch touch in Input.touches)
        {
            Vector2 finger = touch.position;
            // Touch positions count up from the screen's bottom and GUI rects from its top; with
            // height 480, touch y 100 becomes 380.
            finger.y = Screen.height - finger.y;

            // Ended and Canceled touches are skipped, so a finger lifting this frame no longer
            // counts.
            if (r.Contains(finger)  && touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended)
            {				
                return true;
            }
        }

        return false;
    }
	
	public static bool HasFingerSimple (Rect r)
    {
        foreach (Touch touch in Input.touches)
        {
            Vector2 finger = touch.position;
            finger.y = Screen.height - finger.y;

            if (r.Contains(finger))
            {
                return true;
            }
        }

        return false;
    }
	
	public static bool HasFingerDown (Rect r)
    {
        foreach (Touch touch in Input.touches)
        {
            Vector2 finger = touch.position;
            finger.y = Screen.height - finger.y;

            if (r.Contains(finger) && touch.phase == TouchPhase.Began)
            {
                return true;
            }
        }

        return false;
    }

	
	public static bool HasFingerReleased (Rect r)
    {
		// With no touch inside the rectangle at all, the area counts as released, so this returns
		// true while it is untouched.
		if (!HasFingerSimple(r))
		{
			return true;	
		}
        foreach (Touch touch in Input.touches)
        {
            Vector2 finger = touch.position;
            finger.y = Screen.height - finger.y;
            if (r.Contains(finger))
            {
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					return true;
				}
            }
        }

        return false;
    }
}
