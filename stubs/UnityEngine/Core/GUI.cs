// Stand-in for the Unity engine's immediate-mode GUI and NavMeshAgent: nothing is drawn; values pass through.
namespace UnityEngine
{
	/// <summary>Immediate-mode GUI: the stand-in draws nothing and no button is ever pressed.</summary>
	public static class GUI
	{
		public static Color color = Color.white;

		public static void DrawTexture(Rect position, Texture image) { }
		public static void Box(Rect position, string text) { }
		public static void Label(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return false; }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			return Mathf.Clamp(value, Mathf.Min(leftValue, rightValue), Mathf.Max(leftValue, rightValue));
		}
	}
}

namespace UnityEngine.AI
{
	/// <summary>A navigation agent: only its enabled state is kept.</summary>
	public class NavMeshAgent : Behaviour { }
}
