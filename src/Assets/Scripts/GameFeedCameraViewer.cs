/*
 * Each late frame, turns this object to look at a focus transform and clamps the resulting yaw to
 * a settable range. The look target uses the focus's x and z at its starting height, shifted by
 * offset. If no focus is assigned, the shared controller's character root is used.
 */
using UnityEngine;

public class GameFeedCameraViewer : MonoBehaviour
{
		public Transform focusTrans;
		public Vector3 offset;
		private float mMinEulerAngleY = -360;
		private float mMaxEulerAngleY = 360;
	
		/// <summary>
		/// Captured once in Start, so later vertical motion of the focus never tilts the view.
		/// </summary>
		private Vector3 focusOriginPos;
	
		// Use this for initialization
		void Start ()
		{
				if (focusTrans == null) {
					focusTrans = GameMainController.SharedController.SceneCharacterRootTrans;
				}
			
				focusOriginPos = focusTrans.position;
		}
	
		// Update is called once per frame
		void Update ()
		{
			
		}
	
		public void SetEulerAngleYRange (float pMinEulerAngleY, float pMaxEulerAngleY)
		{
				mMinEulerAngleY = pMinEulerAngleY;
				mMaxEulerAngleY = pMaxEulerAngleY;
		}
	
		void LateUpdate ()
		{
				if (focusTrans == null)
						return;

				// モデルの正面になるように補正を、
				// offsetの値で行う。

				var targetPos = new Vector3 (focusTrans.transform.position.x,
		                             focusOriginPos.y,
		                             focusTrans.transform.position.z);

				var targetRotation = Quaternion.LookRotation (targetPos + offset - transform.position);
		
				var euler = targetRotation.eulerAngles;
				// eulerAngles reports yaw in 0..360, so with a negative minimum a yaw of 350
				// becomes -10 and, clamped to -30..30, stays -10 instead of snapping to 30.
				if (mMinEulerAngleY < 0f && euler.y > 180f)
						euler.y -= 360f;
				euler.y = Mathf.Clamp (euler.y, mMinEulerAngleY, mMaxEulerAngleY);
				transform.localRotation = Quaternion.Euler (euler);
		}
}
