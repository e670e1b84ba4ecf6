// Stand-in for the Unity engine's rendering components (Renderer, Mesh, Material, Shader, Light, Gizmos): not Unity's code, holds what the game sets, draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	// Tells apart an original from a field-by-field copy (Instantiate), so copies get their own tables.
	internal sealed class CopyGuard
	{
		readonly object mOwner;
		public CopyGuard(object pOwner) { mOwner = pOwner; }
		public bool IsFor(object pSelf) { return ReferenceEquals(mOwner, pSelf); }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		Material[] mShared = new Material[0];
		CopyGuard mInstancedBy; // set when this renderer made its own copies (a clone of it has not)

		bool mInstanced
		{
			get { return mInstancedBy != null && mInstancedBy.IsFor(this); }
			set { mInstancedBy = value ? new CopyGuard(this) : null; }
		}

		public Material sharedMaterial
		{
			get { return mShared.Length > 0 ? mShared[0] : null; }
			set { sharedMaterials = new Material[] { value }; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])mShared.Clone(); }
			set { mShared = value != null ? (Material[])value.Clone() : new Material[0]; mInstanced = false; }
		}

		// As in Unity: the first read makes this renderer's own copies of its shared materials.
		public Material material
		{
			get
			{
				if (mShared.Length == 0)
				{
					mShared = new Material[] { new Material(Shader.Find("Standard")) };
					mInstanced = true;
				}
				MakeInstances();
				return mShared[0];
			}
			set { sharedMaterial = value; mInstanced = true; }
		}

		public Material[] materials
		{
			get { MakeInstances(); return (Material[])mShared.Clone(); }
			set { sharedMaterials = value; mInstanced = true; }
		}

		void MakeInstances()
		{
			if (mInstanced)
			{
				return;
			}
			for (int i = 0; i < mShared.Length; i++)
			{
				if (mShared[i] != null)
				{
					Material tCopy = new Material(mShared[i]);
					tCopy.name = mShared[i].name + " (Instance)";
					mShared[i] = tCopy;
				}
			}
			mInstanced = true;
		}

		protected virtual Mesh BoundsMesh { get { return null; } }

		public Bounds bounds
		{
			get
			{
				Vector3 tScale = transform.lossyScale;
				Mesh tMesh = BoundsMesh;
				if (tMesh == null)
				{
					return new Bounds(transform.position, new Vector3(Mathf.Abs(tScale.x), Mathf.Abs(tScale.y), Mathf.Abs(tScale.z)));
				}
				Bounds tLocal = tMesh.bounds;
				Vector3 tSize = Vector3.Scale(tLocal.size, tScale);
				// Rotation is ignored here: the mesh's local box is only scaled and moved, so a
				// rotated object keeps its unrotated size, where Unity gives the world
				// axis-aligned box around the rotated mesh.
				return new Bounds(transform.TransformPoint(tLocal.center), new Vector3(Mathf.Abs(tSize.x), Mathf.Abs(tSize.y), Mathf.Abs(tSize.z)));
			}
		}

		public bool isVisible
		{
			// Here visible only means enabled and active, where Unity's isVisible is true only
			// while some camera actually renders the renderer.
			get { return enabled && gameObject.activeInHierarchy; }
		}
	}

	public class MeshRenderer : Renderer
	{
		protected override Mesh BoundsMesh
		{
			get
			{
				MeshFilter tFilter = GetComponent<MeshFilter>();
				return tFilter != null ? tFilter.sharedMesh : null;
			}
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones = new Transform[0];
		public Transform rootBone;
		public Mesh sharedMesh;
		public bool updateWhenOffscreen;

		protected override Mesh BoundsMesh { get { return sharedMesh; } }

		public void BakeMesh(Mesh pMesh)
		{
			if (pMesh == null)
			{
				return;
			}
			// The baked mesh is the shared mesh unposed: vertices, uv and triangles are copied,
			// and bones play no part, where Unity bakes the current skinned pose.
			pMesh.Clear();
			if (sharedMesh != null)
			{
				pMesh.vertices = sharedMesh.vertices;
				pMesh.uv = sharedMesh.uv;
				pMesh.triangles = sharedMesh.triangles;
			}
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		public Mesh mesh
		{
			get
			{
				// The shared mesh itself is returned, so edits through it reach every filter that
				// shares it, where Unity's mesh getter first makes this filter its own copy.
				if (sharedMesh == null)
				{
					sharedMesh = new Mesh();
				}
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}

	public class Mesh : Object
	{
		Vector3[] mVertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		Bounds mBounds;

		public Vector3[] vertices
		{
			get { return (Vector3[])mVertices.Clone(); }
			set { mVertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; RecalculateBounds(); }
		}

		public Bounds bounds
		{
			get { return mBounds; }
			set { mBounds = value; }
		}

		public void RecalculateBounds()
		{
			if (mVertices.Length == 0)
			{
				mBounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 tMin = mVertices[0], tMax = mVertices[0];
			foreach (Vector3 tV in mVertices)
			{
				tMin = new Vector3(Mathf.Min(tMin.x, tV.x), Mathf.Min(tMin.y, tV.y), Mathf.Min(tMin.z, tV.z));
				tMax = new Vector3(Mathf.Max(tMax.x, tV.x), Mathf.Max(tMax.y, tV.y), Mathf.Max(tMax.z, tV.z));
			}
			mBounds = new Bounds((tMin + tMax) * 0.5f, tMax - tMin);
		}

		public void Clear()
		{
			mVertices = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
			mBounds = new Bounds(Vector3.zero, Vector3.zero);
		}
	}

	public sealed class Shader : Object
	{
		static Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();
		// properties a material with this shader has before anything is set
		public List<string> properties = new List<string> { "_Color", "_MainTex" };

		// Gives the same Shader for the same name, as Unity does for the shaders it has.
		public static Shader Find(string pName)
		{
			// Any non-null name gives a shader here, made on the first ask, where Unity returns
			// null for a shader it does not have.
			if (pName == null)
			{
				return null;
			}
			Shader tShader;
			if (!sShaders.TryGetValue(pName, out tShader) || tShader == null)
			{
				tShader = new Shader();
				tShader.name = pName;
				sShaders[pName] = tShader;
			}
			return tShader;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public int renderQueue = 2000;
		Dictionary<string, object> mProps = new Dictionary<string, object>();
		CopyGuard mGuard;

		// the blank placeholder Resources gives for a material nothing registered
		Material() : this(Shader.Find("Standard")) { }

		public Material(Shader pShader)
		{
			shader = pShader;
			mGuard = new CopyGuard(this);
		}

		public Material(Material pSource)
		{
			shader = pSource.shader;
			renderQueue = pSource.renderQueue;
			name = pSource.name;
			mProps = new Dictionary<string, object>(pSource.mProps);
			mGuard = new CopyGuard(this);
		}

		Dictionary<string, object> Props
		{
			get
			{
				if (mGuard == null || !mGuard.IsFor(this))
				{
					mProps = new Dictionary<string, object>(mProps);
					mGuard = new CopyGuard(this);
				}
				return mProps;
			}
		}

		T Get<T>(string pName, T pDefault)
		{
			object tValue;
			return Props.TryGetValue(pName, out tValue) && tValue is T ? (T)tValue : pDefault;
		}

		public bool HasProperty(string pName)
		{
			return Props.ContainsKey(pName) || (shader != null && shader.properties.Contains(pName));
		}

		public Color GetColor(string pName) { return Get(pName, Color.white); }
		public void SetColor(string pName, Color pValue) { Props[pName] = pValue; }
		public float GetFloat(string pName) { return Get(pName, 0f); }
		public void SetFloat(string pName, float pValue) { Props[pName] = pValue; }
		public int GetInt(string pName) { return (int)GetFloat(pName); }
		public void SetInt(string pName, int pValue) { Props[pName] = (float)pValue; }
		public Vector4 GetVector(string pName) { return Get(pName, new Vector4(0f, 0f, 0f, 0f)); }
		public void SetVector(string pName, Vector4 pValue) { Props[pName] = pValue; }
		public Texture GetTexture(string pName) { return Get<Texture>(pName, null); }
		public void SetTexture(string pName, Texture pValue) { Props[pName] = pValue; }
		public Vector2 GetTextureOffset(string pName) { return Get(pName + "_ST_Offset", Vector2.zero); }
		public void SetTextureOffset(string pName, Vector2 pValue) { Props[pName + "_ST_Offset"] = pValue; }
		public Vector2 GetTextureScale(string pName) { return Get(pName + "_ST_Scale", Vector2.one); }
		public void SetTextureScale(string pName, Vector2 pValue) { Props[pName + "_ST_Scale"] = pValue; }

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale("_MainTex"); }
			set { SetTextureScale("_MainTex", value); }
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
		public Color color = Color.white;
	}

	// Gizmos are only drawn in the editor's scene view: the last call is kept so a test can see it.
	public static class Gizmos
	{
		public static Color color = Color.white;
		public static Vector3 lastSphereCenter;
		public static float lastSphereRadius;

		public static void DrawSphere(Vector3 pCenter, float pRadius)
		{
			lastSphereCenter = pCenter;
			lastSphereRadius = pRadius;
		}
	}
}
