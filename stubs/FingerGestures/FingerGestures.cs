// Stand-in for FingerGestures (FingerGestures component, gestures, finger events): not the maker's code, written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	/// <summary>
	/// Only None and the four straight directions exist in this stub, one bit each; the
	/// FingerGestures enum also has the four diagonal directions and combined masks such as
	/// Horizontal, Vertical and All.
	/// </summary>
	public enum SwipeDirection
	{
		None = 0,
		Right = 1,
		Left = 2,
		Up = 4,
		Down = 8
	}

	public static FingerGestures Instance { get; private set; }

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	#region Finger tracker (shared by every recognizer and detector; Input read once per frame)
	internal class Finger
	{
		public bool IsDown;
		public bool WasDown;
		public Vector2 Position;
		public Vector2 PreviousPosition;
		public Vector2 StartPosition;
		public float StartTime;
	}

	const int MaxFingers = 10;
	static readonly Finger[] sFingers = NewFingers();
	static readonly List<Finger> sDown = new List<Finger>();
	static int sFrame = -1;

	static Finger[] NewFingers()
	{
		Finger[] tmpFingers = new Finger[MaxFingers];
		for (int i = 0; i < MaxFingers; i++)
		{
			tmpFingers[i] = new Finger();
		}
		return tmpFingers;
	}

	internal static Finger[] AllFingers
	{
		get
		{
			Refresh();
			return sFingers;
		}
	}

	/// <summary>Fingers touching the screen this frame, in finger order.</summary>
	internal static List<Finger> DownFingers
	{
		get
		{
			Refresh();
			return sDown;
		}
	}

	static void Refresh()
	{
		if (sFrame == Time.frameCount)
		{
			return;
		}
		if (Time.frameCount < sFrame)
		{
			// the host started a fresh world: no finger is down any more
			foreach (Finger tmpFinger in sFingers)
			{
				tmpFinger.IsDown = false;
			}
		}
		sFrame = Time.frameCount;
		bool[] tmpDown = new bool[MaxFingers];
		Vector2[] tmpPos = new Vector2[MaxFingers];
		if (Input.touchCount > 0)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch tmpTouch = Input.GetTouch(i);
				if (tmpTouch.fingerId < 0 || tmpTouch.fingerId >= MaxFingers)
				{
					continue;
				}
				tmpPos[tmpTouch.fingerId] = tmpTouch.position;
				tmpDown[tmpTouch.fingerId] = tmpTouch.phase != TouchPhase.Ended && tmpTouch.phase != TouchPhase.Canceled;
			}
		}
		else if (Input.GetMouseButton(0))
		{
			tmpDown[0] = true;
			tmpPos[0] = Input.mousePosition;
		}
		sDown.Clear();
		for (int i = 0; i < MaxFingers; i++)
		{
			Finger tmpFinger = sFingers[i];
			tmpFinger.WasDown = tmpFinger.IsDown;
			tmpFinger.PreviousPosition = tmpFinger.Position;
			tmpFinger.IsDown = tmpDown[i];
			if (!tmpDown[i])
			{
				continue;
			}
			tmpFinger.Position = tmpPos[i];
			if (!tmpFinger.WasDown)
			{
				tmpFinger.StartPosition = tmpPos[i];
				tmpFinger.PreviousPosition = tmpPos[i];
				tmpFinger.StartTime = Time.time;
			}
			sDown.Add(tmpFinger);
		}
	}
	#endregion
}

#region Gestures
public enum ContinuousGesturePhase
{
	None,
	Started,
	Updated,
	Ended
}

public struct ScreenRaycastData
{
	public RaycastHit Hit3D;
}

public abstract class Gesture
{
	public Vector2 Position;
	public Vector2 StartPosition;
	public ScreenRaycastData Raycast;
}

public abstract class ContinuousGesture : Gesture
{
	public ContinuousGesturePhase Phase;
}

public class TapGesture : Gesture
{
}

public class DragGesture : ContinuousGesture
{
	public Vector2 DeltaMove;
}

public class PinchGesture : ContinuousGesture
{
	public float Delta;
}

public class SwipeGesture : Gesture
{
	public FingerGestures.SwipeDirection Direction;
}

public class LongPressGesture : Gesture
{
}
#endregion

#region Finger events
public enum FingerMotionPhase
{
	None,
	Started,
	Updated,
	Ended
}

public abstract class FingerEvent
{
	public Vector2 Position;
}

public class FingerDownEvent : FingerEvent
{
}

public class FingerUpEvent : FingerEvent
{
}

public class FingerMotionEvent : FingerEvent
{
	public FingerMotionPhase Phase;
}
#endregion
