/*
 * Acts as a floating on-screen joystick. A touch shows the border at the touch point, and dragging
 * moves the knob, clamped to a square of half the border's width. The knob offset, scaled to -1..1
 * per axis, is written to the player's externalForce until release sets it back to zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OnScreenStick : MonoBehaviour {
    public RectTransform borderT, stickT;
    
    Vector3 restPos, stickPos;

    float halfBorderWidth;
    float borderWidth;

    private void Awake()
    {
        // The border is made square from its width, so one halfBorderWidth limit works for both
        // axes.
        borderWidth = borderT.sizeDelta.x ;
        halfBorderWidth = borderWidth / 2;
        borderT.sizeDelta = new Vector2(borderWidth,borderWidth);
    }

    public void onTouchDown(BaseEventData _data)
    {
        PointerEventData eventData = (PointerEventData)_data;
        restPos = eventData.position;
        borderT.position = restPos;
        borderT.gameObject.SetActive(true);
        stickT.localPosition = Vector3.zero;
    }
    public void onTouchMove(BaseEventData _data)
    {
        PointerEventData eventData = (PointerEventData)_data;
        stickPos = eventData.position;

        Vector2 tempPos = stickPos;
        stickT.position = tempPos;
  
        // Each axis is clamped on its own, so the knob stays within a square, not a circle; a
        // diagonal drag can reach (1,1).
        stickT.localPosition = new Vector3(Mathf.Clamp(stickT.localPosition.x, -halfBorderWidth, halfBorderWidth), Mathf.Clamp(stickT.localPosition.y, -halfBorderWidth, halfBorderWidth), 0);

        // Each axis ends in -1..1, e.g. 50 at radius 50 gives 1.
        Vector3 dir = stickT.localPosition / (borderT.sizeDelta.x / 2);
        print(dir + "\t" + stickT.localPosition + "\t" + borderT.sizeDelta);

        MissionController.GetPlayer().externalForce = dir;
    }
    public void onToucnUp(BaseEventData _data)
    {
        borderT.gameObject.SetActive(false);

        MissionController.GetPlayer().externalForce = Vector2.zero;
    }
}
