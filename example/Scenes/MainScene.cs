// The Unity host's part: the objects that the scene and prefab files would hold for this area, registered with the engine stand-in.
using UnityEngine;

namespace PonyExample
{
	public static class MainScene
	{
		public static void Register()
		{
		}

		/// <summary>Scene 1: the objects that hold GameMainController and the tagged roots it looks up.</summary>
		public static void BuildSceneOne()
		{
		}
	}
}
