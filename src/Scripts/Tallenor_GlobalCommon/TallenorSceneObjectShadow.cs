using UnityEngine;

namespace RenreRia.GlobalCommon
{
	/// <summary>
	/// Ground shadow of a scene object (the pony's blob shadow, a child of the character root).
	/// Where the scene puts and scales it is up to the scene; the shadow keeps lying on the ground as it lay at start,
	/// turning with its parent around the vertical axis only (not when the pony leans, jumps or rolls).
	/// </summary>
	[AddComponentMenu("RenreRia/Global Common/Scene Object Shadow")]
	public class TallenorSceneObjectShadow : MonoBehaviour
	{
		// rotation at start, without the parent's heading
		private Quaternion mGroundRotation;

		void Awake()
		{
			mGroundRotation = Quaternion.Inverse(ParentHeading) * transform.rotation;
		}

		void LateUpdate()
		{
			transform.rotation = ParentHeading * mGroundRotation;
		}

		private Quaternion ParentHeading
		{
			get
			{
				return Quaternion.Euler(0f, transform.parent != null ? transform.parent.eulerAngles.y : 0f, 0f);
			}
		}
	}
}
