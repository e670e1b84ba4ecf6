// Stand-in for the Unity engine's Physics queries, trigger messages and mouse messages: not Unity's code; ray tests against collider boxes.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Collider mCollider;

		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		/// Where a mesh collider's box was hit, 0..1 across the hit face; zero for other colliders.
		public Vector2 textureCoord { get; internal set; }
		public Collider collider { get { return mCollider; } }
		public Transform transform { get { return mCollider != null ? mCollider.transform : null; } }
		public Rigidbody rigidbody { get { return mCollider != null ? mCollider.attachedRigidbody : null; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = -1;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		/// Every live collider on a layer in the mask.
		internal static List<Collider> Colliders(int layerMask)
		{
			List<Collider> tList = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (c.IsLive && ((1 << c.gameObject.layer) & layerMask) != 0)
					tList.Add(c);
			}
			return tList;
		}

		static List<RaycastHit> Cast(Ray ray, float radius, float maxDistance, int layerMask)
		{
			List<RaycastHit> tHits = new List<RaycastHit>();
			foreach (Collider c in Colliders(layerMask))
			{
				RaycastHit h;
				if (c.Cast(ray, radius, maxDistance, out h))
					tHits.Add(h);
			}
			tHits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return tHits;
		}

		static bool Nearest(List<RaycastHit> pHits, out RaycastHit hitInfo)
		{
			hitInfo = pHits.Count > 0 ? pHits[0] : new RaycastHit();
			return pHits.Count > 0;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Nearest(Cast(ray, 0f, maxDistance, layerMask), out hitInfo);
		}

		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray, 0f, maxDistance, layerMask).Count > 0;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray, 0f, maxDistance, layerMask).ToArray();
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(start, end - start), out hitInfo, Vector3.Distance(start, end), layerMask);
		}

		/// The ray against every box grown by the radius.
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Nearest(Cast(ray, radius, maxDistance, layerMask), out hitInfo);
		}
	}

	/// Stand-in-only: the per-frame physics step the host runs after FixedUpdate (rigidbodies move, trigger messages are sent),
	/// and the mouse messages it sends before Update.
	public static class PhysicsHost
	{
		static Dictionary<long, Collider[]> sTouching = new Dictionary<long, Collider[]>();
		static GameObject sMouseDown;

		public static void Reset()
		{
			sTouching.Clear();
			sMouseDown = null;
		}

		/// As Unity sends them from the mouse, which the first finger moves: OnMouseDown to the collider under the touch as it begins;
		/// OnMouseUp to that one as it ends, and OnMouseUpAsButton when it ends over it.
		public static void SendMouseEvents()
		{
			if (Input.touchCount == 0)
				return;
			Touch tTouch = Input.GetTouch(0);
			if (tTouch.phase == TouchPhase.Began)
			{
				sMouseDown = MouseHit(tTouch.position);
				if (sMouseDown != null)
					sMouseDown.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			}
			else if ((tTouch.phase == TouchPhase.Ended || tTouch.phase == TouchPhase.Canceled) && sMouseDown != null)
			{
				GameObject tDown = sMouseDown;
				sMouseDown = null;
				tDown.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
				if (MouseHit(tTouch.position) == tDown)
					tDown.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
			}
		}

		// the collider each camera's ray meets first (within its culling mask); the deepest camera's hit counts
		static GameObject MouseHit(Vector2 pPos)
		{
			GameObject tHit = null;
			float tDepth = float.MinValue;
			foreach (Camera c in Object.FindObjectsOfType<Camera>())
			{
				RaycastHit h;
				if (c.enabled && c.depth >= tDepth && c.pixelRect.Contains(pPos)
					&& Physics.Raycast(c.ScreenPointToRay(pPos), out h, c.farClipPlane - c.nearClipPlane, c.cullingMask & Physics.DefaultRaycastLayers))
				{
					tHit = h.collider.gameObject;
					tDepth = c.depth;
				}
			}
			return tHit;
		}

		public static void Step()
		{
			float dt = Time.deltaTime;
			foreach (Rigidbody r in Object.FindObjectsOfType<Rigidbody>())
			{
				if (r != null && r.gameObject.activeInHierarchy)
					r.Step(dt);
			}
			List<Collider> tAll = Physics.Colliders(Physics.AllLayers);
			int n = tAll.Count;
			Bounds[] tBounds = new Bounds[n];
			Rigidbody[] tBodies = new Rigidbody[n];
			for (int i = 0; i < n; i++)
			{
				tBounds[i] = tAll[i].bounds;
				tBodies[i] = tAll[i].attachedRigidbody;
			}
			Dictionary<long, Collider[]> tNow = new Dictionary<long, Collider[]>();
			for (int i = 0; i < n; i++)
			{
				for (int j = i + 1; j < n; j++)
				{
					Collider a = tAll[i], b = tAll[j];
					if (!(a.isTrigger || b.isTrigger) || !tBounds[i].Intersects(tBounds[j]) || a.gameObject == b.gameObject)
						continue;
					// one must move (a rigidbody or a character controller), and not both on the same body
					if (tBodies[i] == null && tBodies[j] == null && !(a is CharacterController) && !(b is CharacterController))
						continue;
					if (tBodies[i] != null && tBodies[i] == tBodies[j])
						continue;
					int ia = a.GetInstanceID(), ib = b.GetInstanceID();
					long tKey = ia < ib ? ((long)ia << 32) ^ (uint)ib : ((long)ib << 32) ^ (uint)ia;
					tNow[tKey] = new Collider[] { a, b };
				}
			}
			Dictionary<long, Collider[]> tBefore = sTouching;
			sTouching = tNow;
			foreach (KeyValuePair<long, Collider[]> p in tNow)
				Send(tBefore.ContainsKey(p.Key) ? "OnTriggerStay" : "OnTriggerEnter", p.Value[0], p.Value[1]);
			foreach (KeyValuePair<long, Collider[]> p in tBefore)
			{
				// a collider destroyed or switched off leaves without a message, as in Unity
				if (!tNow.ContainsKey(p.Key) && p.Value[0].IsLive && p.Value[1].IsLive)
					Send("OnTriggerExit", p.Value[0], p.Value[1]);
			}
		}

		static void Send(string pMessage, Collider a, Collider b)
		{
			To(a, pMessage, b);
			To(b, pMessage, a);
		}

		// to the collider's object, and to its rigidbody's object when that is another one
		static void To(Collider c, string pMessage, Collider pOther)
		{
			if (!c.IsLive || !pOther.IsLive)
				return;
			c.gameObject.SendMessage(pMessage, pOther, SendMessageOptions.DontRequireReceiver);
			Rigidbody r = c.attachedRigidbody;
			if (r != null && r.gameObject != c.gameObject)
				r.gameObject.SendMessage(pMessage, pOther, SendMessageOptions.DontRequireReceiver);
		}
	}
}
