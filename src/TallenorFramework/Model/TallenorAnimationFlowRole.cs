using UnityEngine;

namespace RenreRia.GlobalCommon
{
	/// <summary>
	/// A role that takes part in an animation flow: its object and its root bone (the follow target of the flow's camera).
	/// </summary>
	public class TallenorAnimationFlowRole
	{
		private GameObject mRoleObject;
		private Transform mRootBoneTrans;

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="pRoleObject">The role's object.</param>
		/// <param name="pRootBoneName">Name of the role's root bone, searched in its children.</param>
		public TallenorAnimationFlowRole(GameObject pRoleObject, string pRootBoneName)
		{
			mRoleObject = pRoleObject;
			mRootBoneTrans = FindChild(pRoleObject.transform, pRootBoneName) ?? pRoleObject.transform;
		}

		/// <summary>
		/// The role's object.
		/// </summary>
		public GameObject RoleObject
		{
			get
			{
				return mRoleObject;
			}
		}

		/// <summary>
		/// The role's root bone (the role's own transform when it has no such bone).
		/// </summary>
		public Transform RootBoneTrans
		{
			get
			{
				return mRootBoneTrans;
			}
		}

		private static Transform FindChild(Transform pParent, string pName)
		{
			if (string.IsNullOrEmpty(pName))
			{
				return null;
			}
			foreach (Transform tChild in pParent)
			{
				if (tChild.name == pName)
				{
					return tChild;
				}
				Transform tFound = FindChild(tChild, pName);
				if (tFound != null)
				{
					return tFound;
				}
			}
			return null;
		}
	}
}
