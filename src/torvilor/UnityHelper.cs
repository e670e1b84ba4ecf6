using UnityEngine;

namespace TORVILOR
{
	/// <summary>
	/// Helpers on the scene hierarchy.
	/// </summary>
	public static class UnityHelper
	{
		/// <summary>
		/// The first object named pName below pRoot (depth first, inactive ones included); null when there is none.
		/// </summary>
		public static GameObject FindGameObjectByName(GameObject pRoot, string pName)
		{
			if (pRoot == null)
			{
				return null;
			}
			foreach (Transform tChild in pRoot.transform)
			{
				if (tChild.name == pName)
				{
					return tChild.gameObject;
				}
				GameObject tFound = FindGameObjectByName(tChild.gameObject, pName);
				if (tFound != null)
				{
					return tFound;
				}
			}
			return null;
		}
	}
}
