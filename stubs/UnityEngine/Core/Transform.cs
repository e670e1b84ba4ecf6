// Stand-in for the Unity engine (Transform): not Unity's code, a plain host for the game's scripts.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public partial class Transform : IEnumerable
	{
		internal Transform mParent;
		internal List<Transform> mChildren = new List<Transform>();
		internal Vector3 mLocalPosition;
		internal Quaternion mLocalRotation = Quaternion.identity;
		internal Vector3 mLocalScale = Vector3.one;

		#region hierarchy

		public Transform parent
		{
			get { return mParent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p == (object)mParent) return;
			for (Transform t = p; (object)t != null; t = t.mParent)
			{
				if ((object)t == this) return;
			}
			Vector3 tmpPos = position;
			Quaternion tmpRot = rotation;
			Vector3 tmpScale = lossyScale;
			bool tmpWasActive = mGameObject.activeInHierarchy;
			if ((object)mParent != null) mParent.mChildren.Remove(this);
			mParent = p;
			if ((object)p != null)
			{
				p.mChildren.Add(this);
				if (p.mGameObject.mIsTemplate && !mGameObject.mIsTemplate) Host.MakeTemplate(mGameObject);
			}
			if (worldPositionStays)
			{
				position = tmpPos;
				rotation = tmpRot;
				Vector3 tmpParentScale = (object)p == null ? Vector3.one : p.lossyScale;
				mLocalScale = new Vector3(Div(tmpScale.x, tmpParentScale.x), Div(tmpScale.y, tmpParentScale.y), Div(tmpScale.z, tmpParentScale.z));
			}
			bool tmpNowActive = mGameObject.activeInHierarchy;
			if (tmpWasActive != tmpNowActive) Host.ActiveChanged(mGameObject, tmpNowActive);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.mParent != null) t = t.mParent;
				return t;
			}
		}

		public int childCount { get { return mChildren.Count; } }

		public Transform GetChild(int index)
		{
			return mChildren[index];
		}

		/// <summary>Finds a child by name or by a path "a/b/c", inactive children included.</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string tmpPart in name.Split('/'))
			{
				if (tmpPart.Length == 0) continue;
				Transform tmpFound = null;
				foreach (Transform tmpChild in t.mChildren)
				{
					if (tmpChild.mGameObject.mName == tmpPart)
					{
						tmpFound = tmpChild;
						break;
					}
				}
				if ((object)tmpFound == null) return null;
				t = tmpFound;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; (object)t != null; t = t.mParent)
			{
				if ((object)t == (object)parent) return true;
			}
			return false;
		}

		public int GetSiblingIndex()
		{
			return (object)mParent == null ? Host.RootIndex(this) : mParent.mChildren.IndexOf(this);
		}

		/// <summary>
		/// On a transform without a parent this returns and changes nothing, while Unity reorders
		/// the root objects of the scene.
		/// </summary>
		public void SetSiblingIndex(int index)
		{
			if ((object)mParent == null) return;
			mParent.mChildren.Remove(this);
			mParent.mChildren.Insert(System.Math.Max(0, System.Math.Min(index, mParent.mChildren.Count)), this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public void DetachChildren()
		{
			foreach (Transform tmpChild in mChildren.ToArray()) tmpChild.SetParent(null, true);
		}

		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < mChildren.Count; i++) yield return mChildren[i];
		}

		#endregion

		#region local values

		public Vector3 localPosition
		{
			get { return mLocalPosition; }
			set { mLocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return mLocalRotation; }
			set { mLocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return mLocalScale; }
			set { mLocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return mLocalRotation.eulerAngles; }
			set { mLocalRotation = Quaternion.Euler(value); }
		}

		#endregion

		#region world values

		public Vector3 position
		{
			get { return (object)mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = (object)mParent == null ? value : mParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = (object)mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// Multiplies parent and local scales axis by axis and ignores rotation; Unity derives
		/// lossyScale from the world matrix, so under a rotated parent with non-uniform scale the
		/// two results differ.
		/// </summary>
		public Vector3 lossyScale
		{
			get { return (object)mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		#endregion

		#region conversions

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(mLocalPosition, mLocalRotation, mLocalScale);
				return (object)mParent == null ? m : mParent.localToWorldMatrix * m;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = mLocalPosition + mLocalRotation * Vector3.Scale(mLocalScale, position);
			return (object)mParent == null ? p : mParent.TransformPoint(p);
		}

		public Vector3 TransformPoint(float x, float y, float z)
		{
			return TransformPoint(new Vector3(x, y, z));
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = (object)mParent == null ? position : mParent.InverseTransformPoint(position);
			p = Quaternion.Inverse(mLocalRotation) * (p - mLocalPosition);
			return new Vector3(Div(p.x, mLocalScale.x), Div(p.y, mLocalScale.y), Div(p.z, mLocalScale.z));
		}

		public Vector3 InverseTransformPoint(float x, float y, float z)
		{
			return InverseTransformPoint(new Vector3(x, y, z));
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Quaternion.Inverse(rotation) * direction;
		}

		public Vector3 TransformVector(Vector3 vector)
		{
			Vector3 v = mLocalRotation * Vector3.Scale(mLocalScale, vector);
			return (object)mParent == null ? v : mParent.TransformVector(v);
		}

		public Vector3 InverseTransformVector(Vector3 vector)
		{
			Vector3 v = (object)mParent == null ? vector : mParent.InverseTransformVector(vector);
			v = Quaternion.Inverse(mLocalRotation) * v;
			return new Vector3(Div(v.x, mLocalScale.x), Div(v.y, mLocalScale.y), Div(v.z, mLocalScale.z));
		}

		#endregion

		#region moving

		public void Translate(Vector3 translation)
		{
			Translate(translation, Space.Self);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z), Space.Self);
		}

		public void Translate(float x, float y, float z, Space relativeTo)
		{
			Translate(new Vector3(x, y, z), relativeTo);
		}

		public void Rotate(Vector3 eulerAngles)
		{
			Rotate(eulerAngles, Space.Self);
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion tmpRot = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) mLocalRotation = mLocalRotation * tmpRot;
			else rotation = tmpRot * rotation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
		}

		public void Rotate(Vector3 axis, float angle)
		{
			Rotate(axis, angle, Space.Self);
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self) mLocalRotation = mLocalRotation * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion tmpRot = Quaternion.AngleAxis(angle, axis);
			position = point + tmpRot * (position - point);
			rotation = tmpRot * rotation;
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position, Vector3.up);
		}

		public void LookAt(Transform target, Vector3 worldUp)
		{
			LookAt(target.position, worldUp);
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 tmpDir = worldPosition - position;
			if (tmpDir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(tmpDir, worldUp);
		}

		#endregion
	}
}
