// The Unity host's part: the objects that the scene and prefab files would hold for this area, registered with the engine stand-in.
using UnityEngine;

namespace PonyExample
{
	public static class ShowerScene
	{
		public static void Register()
		{
		}
	}
}
