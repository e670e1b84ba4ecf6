// Stand-in for the Unity engine's immediate-mode GUI and NavMeshAgent: nothing is drawn; values pass through.
namespace UnityEngine
{
	/// <summary>Immediate-mode GUI (OnGUI runs once a frame, after LateUpdate): the stand-in draws nothing;
	/// a button is pressed in the frame the left mouse button comes up over it (GUI space: y from the top).</summary>
	public static class GUI
	{
		public static Color color = Color.white;

		public static void DrawTexture(Rect position, Texture image) { }
		public static void Box(Rect position, string text) { }
		public static void Label(Rect position, string text) { }
		public static bool Button(Rect position, string text)
		{
			Vector3 tMouse = Input.mousePosition;
			return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(tMouse.x, Screen.height - tMouse.y));
		}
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
