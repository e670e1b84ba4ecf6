/*
 * Shifts a root transform across the screen by evadedOffset, given in viewport units and measured
 * from where the root stood when it was assigned. Assigning EvadedRootTrans caches the root's
 * world position, the camera that renders its layer, and its viewport point. Update then works
 * only from those cached values. It runs only when the offset has changed: it adds the offset to
 * the cached viewport point and converts it back to world space at the original depth. An axis
 * that is not enabled keeps the root's current coordinate, and an enabled axis with a zero offset
 * returns to the cached origin exactly.
 */
using UnityEngine;
using RenreRia.GlobalCommon;

[AddComponentMenu("Game/Common/Scene Content Auto-Evade")]
public class GameSceneContentAutoEvade : MonoBehaviour {
	public Transform evadedRootTrans;

	public bool evadedHorizontally;

	public bool evadedVertically;

	public Vector2 evadedOffset = Vector2.zero;
	
	private Vector3 mEvadedRootOriginPos;
	private Vector3 mEvadedRootOriginViewportPoint;

	private Camera mEvadedRootInCamera;

	private Vector2 mLastOffset = Vector2.zero;

	void Start() {
		if (evadedRootTrans == null) {
			EvadedRootTrans = transform;
		}
		else {
			EvadedRootTrans = evadedRootTrans;
		}
	}

	public Transform EvadedRootTrans
	{
		set {
			// Each assignment rebases the origin on the root's current position. Update needs
			// these cached values, so the setter must run first, as Start does.
			evadedRootTrans = value;
			if (evadedRootTrans != null) {
				mEvadedRootOriginPos = evadedRootTrans.position;
				mEvadedRootInCamera = NGUITools.FindCameraForLayer(evadedRootTrans.gameObject.layer);
				mEvadedRootOriginViewportPoint = mEvadedRootInCamera.WorldToViewportPoint(mEvadedRootOriginPos);
			}
		}
	}

	void Update() {
		if (evadedRootTrans == null) {
			return;
		}

		// mLastOffset starts at zero, so a zero offset moves nothing until it first changes.
		if (evadedOffset == mLastOffset) {
			return;
		}

		Vector3 viewportPoint = (mEvadedRootOriginViewportPoint + (Vector3)evadedOffset);
		Vector3 evadedWorldPos = TallenorGlobalDefs.GetWorldPosFromViewport(mEvadedRootInCamera, viewportPoint, mEvadedRootOriginPos.z);
		if (evadedHorizontally) {
			if (evadedOffset.x == 0) {
				evadedWorldPos.x = mEvadedRootOriginPos.x;
			}
		}
		else {
			evadedWorldPos.x = evadedRootTrans.position.x;
		}

		if (evadedVertically) {
			if (evadedOffset.y == 0) {
				evadedWorldPos.y = mEvadedRootOriginPos.y;
			}
		}
		else {
			evadedWorldPos.y = evadedRootTrans.position.y;
		}

		evadedRootTrans.position = evadedWorldPos;

		mLastOffset = evadedOffset;
	}
}
