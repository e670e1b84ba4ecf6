/*
 * ScriptableObject asset pairing a model GameObject with an array of bone name strings.
 */
using UnityEngine;

namespace RenreRia.DressOrganization
{
	public class TallenorDressModelHolder : ScriptableObject
	{
		public GameObject model;
		public string[] boneNames;
	}
}
