/*
 * Drives an on-screen joystick. A press records the offset between the finger or mouse and the
 * stick, drags move the stick by that offset, clamped to a screen-scaled rectangle, and a release
 * lets FixedUpdate ease the stick back to rest. On every physics step, the stick's displacement
 * from rest is written to the player's externalForce. Android reads touches by finger id, and
 * other platforms use the mouse.
 */
using UnityEngine;
using UnityEngine.UI;



public class StickController : MonoBehaviour
{
	public RectTransform stick;

	private Vector3 restPos;
	private Vector3 curPos;
	private RectTransform rect;
	private Rect stickArea;
	private Vector3 stickRestPos;
	private bool stickStay = false;
	public float resetSpeed = 2f;

	private int touchIndex;
	private int fingerId;
	// Use this for initialization
	void Start ()
	{	
		rect = GetComponent<RectTransform> ();
		stickRestPos = stick.position;
		stickArea = new Rect (stickRestPos.x - rect.rect.width / 2.0f + stick.rect.width,
			stickRestPos.y - rect.rect.height / 2.0f + stick.rect.height,
			rect.rect.width - stick.rect.width * 2,
			rect.rect.height - stick.rect.height * 2);
		float w = Screen.width;
		float h = Screen.height;
		// The rectangle is in screen pixels and both of its sides come from the width: on
		// 1920x1080, x runs from 115.2 to 364.8 and y from 97.2 to 346.8.
		stickArea = new Rect (w * 0.06f, h * 0.09f, w * 0.13f, w * 0.13f);
	}

	void FixedUpdate ()
	{
		// if not staying, stick gradually goes to rest
		if (!stickStay) {
			// Lerp closes a fixed share of the remaining gap each step: with a 0.02 step and a
			// resetSpeed of 2, that share is 4%, so the stick nears rest without landing exactly
			// on it.
			stick.position = Vector3.Lerp(stick.position, stickRestPos, Time.fixedDeltaTime * resetSpeed);
		}
		MissionController.GetPlayer ().externalForce = stick.position - stickRestPos;

	}

	/// <summary>
	/// Picks the first touch inside stickArea. If none is inside, touchIndex and fingerId keep
	/// their earlier values: -1 after a release, or 0 before any press.
	/// </summary>
	private void getTouchIndex() {
		if (Input.touchCount == 0) {
			return;
		}
		for (int i = 0; i < Input.touchCount; i++) {
			
			if (stickArea.Contains(Input.GetTouch(i).position)) {
				touchIndex = i;
				fingerId = Input.GetTouch(i).fingerId;
				break;
			}
		}
	}

	public void pointerDown()
	{
		if (Application.platform == RuntimePlatform.Android) {
			getTouchIndex ();
			// The range check rejects a leftover index that no longer matches a current touch.
			if (touchIndex >= 0 && touchIndex <= Input.touchCount - 1) {
				restPos = Input.GetTouch (touchIndex).position;
				restPos -= stick.position;
			}
		} else {
			restPos = Input.mousePosition;
			restPos -= stick.position;
		}
		stickStay = true;
	}

	public void pointerUp()
	{
		touchIndex = -1;
		stickStay = false;
	}

	public void drag()
	{
		if (Application.platform == RuntimePlatform.Android) {
			// Indices shift when another finger lifts, so the steering finger is found again by its id.
			for (int i = 0; touchIndex >= 0 && i < Input.touchCount; i++) {
				if (Input.GetTouch(i).fingerId == fingerId) touchIndex = i;
			}
			if (touchIndex >= 0 && touchIndex <= Input.touchCount - 1) {
				Vector2 vect2 = Input.GetTouch (touchIndex).position;
				// Subtracting the press offset keeps the stick at the same distance from the
				// finger, instead of letting it jump under the finger.
				Vector3 newPos = new Vector3(vect2.x, vect2.y, 0) - restPos;
				// Clamps the stick position, not the finger position, into stickArea, one axis at
				// a time.
				newPos.x = newPos.x > stickArea.max.x ? stickArea.max.x : newPos.x;
				newPos.x = newPos.x < stickArea.min.x ? stickArea.min.x : newPos.x;
				newPos.y = newPos.y > stickArea.max.y ? stickArea.max.y : newPos.y;
				newPos.y = newPos.y < stickArea.min.y ? stickArea.min.y : newPos.y;
				stick.position = newPos;
			}
		} else {
			Vector3 newPos = Input.mousePosition - restPos;
			newPos.x = newPos.x > stickArea.max.x ? stickArea.max.x : newPos.x;
			newPos.x = newPos.x < stickArea.min.x ? stickArea.min.x : newPos.x;
			newPos.y = newPos.y > stickArea.max.y ? stickArea.max.y : newPos.y;
			newPos.y = newPos.y < stickArea.min.y ? stickArea.min.y : newPos.y;
			stick.position = newPos;
		}
	}



}
