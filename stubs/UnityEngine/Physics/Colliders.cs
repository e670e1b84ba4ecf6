// Stand-in for the Unity engine's colliders, Rigidbody and CharacterController: not Unity's code; shapes are tested as (oriented) boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	[Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		internal bool IsLive { get { return this != null && enabled && gameObject.activeInHierarchy; } }

		/// The shape as a box: local bounds and the matrix taking them to world space.
		internal virtual Bounds LocalBox(out Matrix4x4 pToWorld)
		{
			pToWorld = transform.localToWorldMatrix;
			return new Bounds(Vector3.zero, Vector3.one);
		}

		/// World-space axis-aligned bounds.
		public Bounds bounds
		{
			get
			{
				Matrix4x4 tM;
				Bounds tLocal = LocalBox(out tM);
				Vector3 c = tM.MultiplyPoint3x4(tLocal.center), e = tLocal.extents, r = Vector3.zero;
				for (int i = 0; i < 3; i++)
					r[i] = Math.Abs(tM[i, 0]) * e.x + Math.Abs(tM[i, 1]) * e.y + Math.Abs(tM[i, 2]) * e.z;
				return new Bounds(c, r * 2f);
			}
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Cast(ray, 0f, maxDistance, out hitInfo);
		}

		/// Slab test in the box's own space (the box grown by pRadius); a ray starting inside does not hit, as in Unity.
		internal bool Cast(Ray ray, float pRadius, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Matrix4x4 tM;
			Bounds tBox = LocalBox(out tM);
			Matrix4x4 inv = tM.inverse;
			if (pRadius > 0f)
			{
				Vector3 s = tM.lossyScale;
				tBox.extents += new Vector3(pRadius / Math.Max(s.x, 1e-6f), pRadius / Math.Max(s.y, 1e-6f), pRadius / Math.Max(s.z, 1e-6f));
			}
			Vector3 o = inv.MultiplyPoint3x4(ray.origin), d = inv.MultiplyVector(ray.direction), a = tBox.min, b = tBox.max;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < a[i] || o[i] > b[i])
						return false;
					continue;
				}
				float t1 = (a[i] - o[i]) / d[i], t2 = (b[i] - o[i]) / d[i];
				if (Math.Min(t1, t2) > tmin)
				{
					tmin = Math.Min(t1, t2);
					axis = i;
				}
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			if (axis < 0 || tmin < 0f || tmin > tmax || tmin > maxDistance)
				return false;
			float sign = d[axis] > 0f ? -1f : 1f;
			Vector3 n = new Vector3(inv[axis, 0], inv[axis, 1], inv[axis, 2]) * sign;
			hit.mCollider = this;
			hit.distance = tmin;
			hit.point = ray.GetPoint(tmin);
			hit.normal = n.normalized;
			// Unity gives the mesh's UV at the hit point; this stub only tests the mesh's bounding
			// box and gives the hit's place across that box's face.
			if (this is MeshCollider)
			{
				Vector3 lp = o + d * tmin, sz = tBox.size;
				int u = axis == 0 ? 2 : 0, v = axis == 1 ? 2 : 1;
				hit.textureCoord = new Vector2(sz[u] > 0f ? (lp[u] - a[u]) / sz[u] : 0f, sz[v] > 0f ? (lp[v] - a[v]) / sz[v] : 0f);
			}
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Bounds LocalBox(out Matrix4x4 pToWorld)
		{
			pToWorld = transform.localToWorldMatrix;
			return new Bounds(center, size);
		}
	}

	/// <summary>
	/// This stub tests a sphere collider as the box around the sphere, so rays can hit near its
	/// corners where Unity, which tests the sphere itself, finds nothing.
	/// </summary>
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override Bounds LocalBox(out Matrix4x4 pToWorld)
		{
			pToWorld = transform.localToWorldMatrix;
			return new Bounds(center, Vector3.one * radius * 2f);
		}
	}

	/// <summary>
	/// This stub treats the capsule as its bounding box, square ends included, while Unity tests
	/// the rounded capsule shape.
	/// </summary>
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		/// Axis of the height: 0 x, 1 y, 2 z.
		public int direction = 1;

		internal override Bounds LocalBox(out Matrix4x4 pToWorld)
		{
			pToWorld = transform.localToWorldMatrix;
			Vector3 tSize = Vector3.one * radius * 2f;
			tSize[direction] = Math.Max(height, radius * 2f);
			return new Bounds(center, tSize);
		}
	}

	/// Its mesh's bounds, else the renderer's, else a unit box.
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override Bounds LocalBox(out Matrix4x4 pToWorld)
		{
			if (sharedMesh != null)
			{
				pToWorld = transform.localToWorldMatrix;
				return sharedMesh.bounds;
			}
			Renderer tRenderer = GetComponent<Renderer>();
			if (tRenderer != null)
			{
				pToWorld = Matrix4x4.identity;
				return tRenderer.bounds;
			}
			return base.LocalBox(out pToWorld);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic;
		Vector3 mAccel;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: mAccel += force / mass; break;
				case ForceMode.Acceleration: mAccel += force; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}

		/// One physics step: forces and gravity, then the move.
		internal void Step(float dt)
		{
			if (!isKinematic)
			{
				velocity += (mAccel + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
				if (velocity != Vector3.zero)
					transform.position += velocity * dt;
			}
			mAccel = Vector3.zero;
		}
	}

	public class ControllerColliderHit
	{
		public CharacterController controller { get; internal set; }
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
		public float moveLength { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	/// An upright capsule (as a box) that moves axis by axis and stops at solid colliders.
	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		/// <summary>
		/// Move never reads this in this stub, so the controller does not climb steps the way
		/// Unity's does.
		/// </summary>
		public float stepOffset = 0.3f;

		public Vector3 velocity { get; private set; }
		public bool isGrounded { get; private set; }
		public CollisionFlags collisionFlags { get; private set; }

		internal override Bounds LocalBox(out Matrix4x4 pToWorld)
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
			pToWorld = Matrix4x4.Translate(transform.TransformPoint(center));
			return new Bounds(Vector3.zero, new Vector3(r * 2f, Math.Max(height * Math.Abs(s.y), r * 2f), r * 2f));
		}

		public CollisionFlags Move(Vector3 motion)
		{
			Bounds tBox = bounds;
			List<Collider> tSolids = new List<Collider>();
			foreach (Collider c in FindObjectsOfType<Collider>())
			{
				if (c != this && c.IsLive && !c.isTrigger && !c.transform.IsChildOf(transform) && !Overlap(c.bounds, tBox))
					tSolids.Add(c);
			}
			List<ControllerColliderHit> tHits = new List<ControllerColliderHit>();
			CollisionFlags tFlags = CollisionFlags.None;
			Vector3 tDone = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				float dv = motion[i];
				if (dv == 0f)
					continue;
				Collider tBlock = null;
				foreach (Collider c in tSolids)
				{
					Bounds tMoved = tBox;
					tMoved.center += Axis(i) * dv;
					if (!Overlap(tMoved, c.bounds))
						continue;
					Bounds cb = c.bounds;
					dv = dv > 0f ? Math.Max(0f, cb.min[i] - tBox.max[i]) : Math.Min(0f, cb.max[i] - tBox.min[i]);
					tBlock = c;
				}
				tBox.center += Axis(i) * dv;
				tDone[i] = dv;
				if (tBlock != null)
				{
					tFlags |= i != 1 ? CollisionFlags.Sides : motion.y < 0f ? CollisionFlags.Below : CollisionFlags.Above;
					Vector3 tNormal = Axis(i) * (motion[i] > 0f ? -1f : 1f);
					tHits.Add(new ControllerColliderHit
					{
						controller = this, collider = tBlock, normal = tNormal,
						point = tBlock.bounds.ClosestPoint(tBox.center - tNormal * tBox.extents[i]),
						moveDirection = motion.normalized, moveLength = motion.magnitude
					});
				}
			}
			transform.position += tDone;
			float dt = Time.deltaTime;
			velocity = dt > 0f ? tDone / dt : Vector3.zero;
			isGrounded = (tFlags & CollisionFlags.Below) != 0;
			collisionFlags = tFlags;
			foreach (ControllerColliderHit h in tHits)
				gameObject.SendMessage("OnControllerColliderHit", h, SendMessageOptions.DontRequireReceiver);
			return tFlags;
		}

		static Vector3 Axis(int i)
		{
			Vector3 v = Vector3.zero;
			v[i] = 1f;
			return v;
		}

		// strict overlap: touching faces do not block
		static bool Overlap(Bounds a, Bounds b)
		{
			for (int i = 0; i < 3; i++)
				if (a.max[i] <= b.min[i] + 1e-5f || a.min[i] >= b.max[i] - 1e-5f)
					return false;
			return true;
		}
	}
}
