// Stand-in for NGUI (EventDelegate, UIEventListener, UICamera): not the maker's code, written from the game's calls.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	protected MonoBehaviour mTarget;
	protected string mMethodName;
	public bool oneShot = false;
	protected Callback mCachedCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target { get { return mTarget; } set { mTarget = value; mCachedCallback = null; } }
	public string methodName { get { return mMethodName; } set { mMethodName = value; mCachedCallback = null; } }

	/// <summary> False once the callback's object has been destroyed, as a Unity object compares to null then. </summary>
	public bool isValid
	{
		get
		{
			if (mCachedCallback != null)
			{
				Object tOwner = mCachedCallback.Target as Object;
				return !(mCachedCallback.Target is Object) || tOwner != null;
			}
			return mTarget != null && !string.IsNullOrEmpty(mMethodName);
		}
	}

	public void Set(Callback call)
	{
		mCachedCallback = call;
		mTarget = call != null ? call.Target as MonoBehaviour : null;
		mMethodName = call != null ? call.Method.Name : null;
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		mCachedCallback = null;
		mTarget = target;
		mMethodName = methodName;
	}

	public bool Execute()
	{
		if (!isValid) return false;
		if (mCachedCallback == null)
		{
			MethodInfo tMethod = null;
			for (System.Type t = mTarget.GetType(); t != null && tMethod == null; t = t.BaseType)
			{
				// Only methods with no parameters are found here, so a method that needs arguments
				// makes Execute return false; NGUI's EventDelegate also binds methods that take
				// parameters.
				tMethod = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
			}
			if (tMethod == null) return false;
			mCachedCallback = (Callback)System.Delegate.CreateDelegate(typeof(Callback), mTarget, tMethod);
		}
		mCachedCallback();
		return true;
	}

	public bool Matches(Callback call)
	{
		if (mCachedCallback != null) return mCachedCallback == call;
		return call != null && (object)call.Target == (object)mTarget && call.Method.Name == mMethodName;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate tDel = list[i];
			if (tDel == null)
			{
				++i;
				continue;
			}
			try
			{
				tDel.Execute();
			}
			catch (System.Exception e)
			{
				Debug.LogError(e.ToString());
			}
			if (i >= list.Count) break;
			if (list[i] != tDel) continue;
			if (tDel.oneShot) list.RemoveAt(i);
			else ++i;
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list == null) return false;
		foreach (EventDelegate tDel in list)
		{
			if (tDel != null && tDel.isValid) return true;
		}
		return false;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate tDel = new EventDelegate(callback);
		list.Clear();
		list.Add(tDel);
		return tDel;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate tOld in list)
		{
			if (tOld != null && tOld.Matches(callback)) return tOld;
		}
		EventDelegate tDel = new EventDelegate(callback);
		tDel.oneShot = oneShot;
		list.Add(tDel);
		return tDel;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		// Contains compares references here, since this stub does not override Equals, so a
		// separate EventDelegate for the same target and method is added again; NGUI's
		// EventDelegate compares by target and method and skips it.
		if (list == null || ev == null || list.Contains(ev)) return;
		EventDelegate tDel = new EventDelegate();
		tDel.mTarget = ev.mTarget;
		tDel.mMethodName = ev.mMethodName;
		tDel.mCachedCallback = ev.mCachedCallback;
		tDel.oneShot = oneShot;
		list.Add(tDel);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].Matches(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		// Removes only this very instance; NGUI's Remove also removes delegates that are equal by
		// target and method.
		return list != null && list.Remove(ev);
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);
	public delegate void ObjectDelegate(GameObject go, GameObject obj);

	public object parameter;

	public VoidDelegate onClick;
	public BoolDelegate onHover;
	public BoolDelegate onPress;
	public BoolDelegate onSelect;
	public VoidDelegate onDragStart;
	public VectorDelegate onDrag;
	public VoidDelegate onDragEnd;
	/// <summary>
	/// Only these eight events are relayed; NGUI's listener also has others, such as onDoubleClick,
	/// onScroll, onKey and onSubmit.
	/// </summary>
	public ObjectDelegate onDrop;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
	void OnDragStart() { if (onDragStart != null) onDragStart(gameObject); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
	void OnDragEnd() { if (onDragEnd != null) onDragEnd(gameObject); }
	void OnDrop(GameObject go) { if (onDrop != null) onDrop(gameObject, go); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener tListener = go.GetComponent<UIEventListener>();
		if (tListener == null) tListener = go.AddComponent<UIEventListener>();
		return tListener;
	}
}

/// <summary> Reads the stand-in's Input each frame, raycasts from its camera and sends NGUI's messages to what the touch hits. </summary>
public class UICamera : MonoBehaviour
{
	public enum ClickNotification { None, Always, BasedOnDelta }

	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 lastPos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public Camera pressedCam;
		public GameObject last;
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
		public float clickTime = 0f;
		public ClickNotification clickNotification = ClickNotification.Always;
		public bool touchBegan = true;
		public bool pressStarted = false;
		public bool dragStarted = false;
	}

	public static List<UICamera> list = new List<UICamera>();
	public static UICamera current;
	public static Camera currentCamera;
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static int currentTouchID = -100;
	public static RaycastHit lastHit;
	public static Vector2 lastTouchPosition = Vector2.zero;
	public static GameObject hoveredObject;
	public static bool isDragging = false;

	static GameObject mSelected;
	static GameObject mHover;
	static MouseOrTouch mMouse = new MouseOrTouch();
	static Dictionary<int, MouseOrTouch> mTouches = new Dictionary<int, MouseOrTouch>();
	static int mNotifying = 0;

	public bool useMouse = true;
	public bool useTouch = true;
	public bool allowMultiTouch = true;
	public LayerMask eventReceiverMask = -1;
	public float mouseDragThreshold = 4f;
	public float mouseClickThreshold = 10f;
	public float touchDragThreshold = 40f;
	public float touchClickThreshold = 40f;
	public float rangeDistance = -1f;

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	public static Vector2 lastEventPosition { get { return lastTouchPosition; } set { lastTouchPosition = value; } }

	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject tOld = mSelected;
			mSelected = value;
			Notify(tOld, "OnSelect", false);
			Notify(mSelected, "OnSelect", true);
		}
	}

	public static int touchCount
	{
		get
		{
			int tCount = mMouse.pressed != null ? 1 : 0;
			foreach (MouseOrTouch tTouch in mTouches.Values)
			{
				if (tTouch.pressed != null) ++tCount;
			}
			return tCount;
		}
	}

	/// <summary> The UI camera that handles the events: the first enabled one, deepest camera first. </summary>
	public static UICamera eventHandler
	{
		get
		{
			list.RemoveAll(c => c == null);
			UICamera tBest = null;
			foreach (UICamera tCam in list)
			{
				if (!tCam.enabled || !tCam.gameObject.activeInHierarchy || tCam.cachedCamera == null) continue;
				if (tBest == null || tCam.cachedCamera.depth > tBest.cachedCamera.depth) tBest = tCam;
			}
			return tBest;
		}
	}

	protected virtual void OnEnable()
	{
		if (!list.Contains(this)) list.Add(this);
	}

	protected virtual void OnDisable()
	{
		list.Remove(this);
	}

	protected virtual void Update()
	{
		if (eventHandler != this) return;
		current = this;
		// Only touches and the left mouse button are read here; NGUI's UICamera also handles the
		// right and middle buttons, keyboard and controller input, and tooltips.
		if (useTouch && Input.touchCount > 0) ProcessTouches();
		else if (useMouse) ProcessMouse();
		current = null;
	}

	/// <summary> Raycasts through every UI camera, deepest first, and keeps the hit with the highest widget depth. </summary>
	public static bool Raycast(Vector3 inPos)
	{
		list.RemoveAll(c => c == null);
		List<UICamera> tCams = list.FindAll(c => c.cachedCamera != null);
		tCams.Sort((a, b) => b.cachedCamera.depth.CompareTo(a.cachedCamera.depth));
		foreach (UICamera tUICam in tCams)
		{
			Camera tCam = tUICam.cachedCamera;
			if (!tUICam.enabled || !tUICam.gameObject.activeInHierarchy) continue;
			Ray tRay = tCam.ScreenPointToRay(inPos);
			int tMask = tCam.cullingMask & (int)tUICam.eventReceiverMask;
			float tDist = tUICam.rangeDistance > 0f ? tUICam.rangeDistance : tCam.farClipPlane - tCam.nearClipPlane;
			// Only 3D colliders are hit here; NGUI's UICamera can also raycast 2D colliders.
			RaycastHit[] tHits = Physics.RaycastAll(tRay, tDist, tMask);
			bool tFound = false;
			int tBestDepth = int.MinValue;
			foreach (RaycastHit tHit in tHits)
			{
				if (tHit.collider == null || !tHit.collider.gameObject.activeInHierarchy) continue;
				int tDepth = RaycastDepth(tHit.collider.gameObject);
				if (!tFound || tDepth > tBestDepth || (tDepth == tBestDepth && tHit.distance < lastHit.distance))
				{
					tFound = true;
					tBestDepth = tDepth;
					lastHit = tHit;
				}
			}
			if (tFound)
			{
				currentCamera = tCam;
				hoveredObject = lastHit.collider.gameObject;
				return true;
			}
		}
		lastHit = new RaycastHit();
		hoveredObject = null;
		return false;
	}

	static int RaycastDepth(GameObject go)
	{
		UIWidget tWidget = go.GetComponent<UIWidget>();
		if (tWidget != null) return tWidget.raycastDepth;
		int tDepth = int.MinValue;
		foreach (UIWidget tChild in go.GetComponentsInChildren<UIWidget>())
		{
			tDepth = Mathf.Max(tDepth, tChild.raycastDepth);
		}
		return tDepth == int.MinValue ? 0 : tDepth;
	}

	/// <summary> True for the object under the mouse (touches highlight nothing). </summary>
	public static bool IsHighlighted(GameObject go)
	{
		return currentTouchID == -1 && go != null && mHover == go;
	}

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (mNotifying > 10 || go == null || !go.activeInHierarchy) return;
		++mNotifying;
		if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		--mNotifying;
	}

	void ProcessMouse()
	{
		Vector3 tMousePos = Input.mousePosition;
		Vector2 tPos = new Vector2(tMousePos.x, tMousePos.y);
		bool tPressed = Input.GetMouseButtonDown(0);
		bool tUnpressed = Input.GetMouseButtonUp(0);
		if (!tPressed && !tUnpressed && mMouse.pressed == null && tPos == mMouse.pos && !Input.GetMouseButton(0)) return;

		currentTouchID = -1;
		currentTouch = mMouse;
		mMouse.delta = tPressed ? Vector2.zero : tPos - mMouse.pos;
		mMouse.lastPos = mMouse.pos;
		mMouse.pos = tPos;
		lastTouchPosition = tPos;
		Raycast(tPos);
		mMouse.last = mMouse.current;
		mMouse.current = hoveredObject;
		if (tPressed) mMouse.pressedCam = currentCamera;
		else if (mMouse.pressed != null) currentCamera = mMouse.pressedCam;

		if (mMouse.pressed == null && !tPressed && mHover != mMouse.current)
		{
			Notify(mHover, "OnHover", false);
			mHover = mMouse.current;
			Notify(mHover, "OnHover", true);
		}
		ProcessTouch(tPressed, tUnpressed, true);
	}

	void ProcessTouches()
	{
		for (int i = 0; i < Input.touchCount; ++i)
		{
			Touch tTouch = Input.GetTouch(i);
			currentTouchID = allowMultiTouch ? tTouch.fingerId : 1;
			MouseOrTouch tMt;
			if (!mTouches.TryGetValue(currentTouchID, out tMt))
			{
				tMt = new MouseOrTouch();
				mTouches[currentTouchID] = tMt;
			}
			currentTouch = tMt;
			bool tPressed = tTouch.phase == TouchPhase.Began || tMt.touchBegan;
			bool tUnpressed = tTouch.phase == TouchPhase.Canceled || tTouch.phase == TouchPhase.Ended;
			tMt.touchBegan = false;
			tMt.delta = tPressed ? Vector2.zero : tTouch.position - tMt.pos;
			tMt.lastPos = tMt.pos;
			tMt.pos = tTouch.position;
			lastTouchPosition = tMt.pos;
			Raycast(tMt.pos);
			tMt.last = tMt.current;
			tMt.current = hoveredObject;
			if (tPressed) tMt.pressedCam = currentCamera;
			else if (tMt.pressed != null) currentCamera = tMt.pressedCam;
			ProcessTouch(tPressed, tUnpressed, false);
			if (tUnpressed) mTouches.Remove(currentTouchID);
			if (!allowMultiTouch) break;
		}
	}

	void ProcessTouch(bool pressed, bool unpressed, bool isMouse)
	{
		MouseOrTouch tMt = currentTouch;
		float tDrag = isMouse ? mouseDragThreshold : touchDragThreshold;
		float tClick = isMouse ? mouseClickThreshold : touchClickThreshold;
		tDrag *= tDrag;
		tClick *= tClick;

		if (pressed)
		{
			tMt.pressStarted = true;
			Notify(tMt.pressed, "OnPress", false);
			tMt.pressed = tMt.current;
			tMt.dragged = tMt.current;
			tMt.clickNotification = ClickNotification.BasedOnDelta;
			tMt.totalDelta = Vector2.zero;
			tMt.dragStarted = false;
			Notify(tMt.pressed, "OnPress", true);
			selectedObject = tMt.pressed;
		}
		else if (tMt.pressed != null && (tMt.delta.sqrMagnitude != 0f || tMt.current != tMt.last))
		{
			tMt.totalDelta += tMt.delta;
			float tMag = tMt.totalDelta.sqrMagnitude;
			bool tJustStarted = false;
			if (!tMt.dragStarted && (tMt.last != tMt.current || tDrag < tMag))
			{
				tJustStarted = true;
				tMt.dragStarted = true;
				tMt.delta = tMt.totalDelta;
			}
			if (tMt.dragStarted)
			{
				isDragging = true;
				if (tJustStarted) Notify(tMt.dragged, "OnDragStart", null);
				// OnDragOver and OnDragOut are not sent by this stub; NGUI sends them as the drag
				// crosses objects.
				Notify(tMt.dragged, "OnDrag", tMt.delta);
				isDragging = false;
				if (tMt.clickNotification == ClickNotification.BasedOnDelta && tClick < tMag) tMt.clickNotification = ClickNotification.None;
			}
		}

		if (unpressed)
		{
			tMt.pressStarted = false;
			if (tMt.pressed != null)
			{
				if (tMt.dragStarted) Notify(tMt.dragged, "OnDragEnd", null);
				Notify(tMt.pressed, "OnPress", false);
				if (isMouse)
				{
					mHover = tMt.current;
					Notify(mHover, "OnHover", true);
				}
				if (tMt.dragged == tMt.current || (tMt.clickNotification != ClickNotification.None && tMt.totalDelta.sqrMagnitude < tDrag))
				{
					if (tMt.clickNotification != ClickNotification.None && tMt.pressed == tMt.current)
					{
						tMt.clickTime = RealTime.time;
						// Only OnClick is sent; clickTime is stored but never produces
						// OnDoubleClick, which NGUI sends for a second click soon after the first.
						Notify(tMt.pressed, "OnClick", null);
					}
				}
				else if (tMt.dragStarted)
				{
					Notify(tMt.current, "OnDrop", tMt.dragged);
				}
			}
			tMt.dragStarted = false;
			tMt.pressed = null;
			tMt.dragged = null;
		}
	}
}
