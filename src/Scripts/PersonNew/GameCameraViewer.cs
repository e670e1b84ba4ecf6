/*
 * Pans a camera within a box. Start fixes the box, pose and scale; drag updates move a target
 * position; Update clamps the target to the box and eases the camera toward it.
 */
using UnityEngine;

using RenreRia.GlobalCommon;

public class GameCameraViewer : MonoBehaviour
{
    public Transform target;
    public Vector3 minPosition;
    public Vector3 maxPosition;

    private Vector3 mTargetPosition;

	void Start () 
    {
        minPosition = new Vector3(-11, 3, 15);
        maxPosition = new Vector3(8, 8, 15);

        transform.localPosition = new Vector3(-0.5f, 6.0f, 10.0f);
        transform.localEulerAngles = new Vector3(15f, -180.0f, 0.0f);

        transform.localScale = Vector3.one;

        mTargetPosition = transform.localPosition;
	}
	
	void Update () 
    {
        // Clamping every frame keeps the target inside the box even if the bounds change. Since z
        // is pinned to 15 by both bounds, the camera eases from its starting z of 10 to 15.
        mTargetPosition.x = Mathf.Clamp(mTargetPosition.x, minPosition.x, maxPosition.x);
        mTargetPosition.y = Mathf.Clamp(mTargetPosition.y, minPosition.y, maxPosition.y);
        mTargetPosition.z = Mathf.Clamp(mTargetPosition.z, minPosition.z, maxPosition.z);
        // Covers deltaTime × 3 of the remaining gap each frame, about 5% per frame at 60 fps.
        transform.localPosition = Vector3.Lerp(transform.localPosition, mTargetPosition, Time.deltaTime * 3);
	}

    public void ProcessSceneDragUpdate(DragGesture pDragGesture)
    {
        if (pDragGesture.Phase == ContinuousGesturePhase.Updated)
        {
            mTargetPosition.x += pDragGesture.DeltaMove.x * 0.03f;
            // The y axis is inverted relative to x: a DeltaMove of (10, 10) shifts the target by
            // +0.3 in x and -0.2 in y.
            mTargetPosition.y -= pDragGesture.DeltaMove.y * 0.02f;
        }
    }

    public void ProcessScenePinch(PinchGesture pPinchGesture)
    {
        switch (pPinchGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
            {

            }break;

        }
    }
}
