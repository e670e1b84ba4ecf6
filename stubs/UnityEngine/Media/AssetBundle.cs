// Stand-in for the Unity engine's AssetBundle: not Unity's code. A bundle here is a plain JSON data file (UTF-8):
//
// {
//   "mainAsset": "global_info",                 (optional; the first asset when left out)
//   "assets": [
//     { "name": "global_info", "type": "RenreRia.DressOrganization.TallenorDressGlobalInfo",
//       "fields": { "stylePackBaseUrl": "", "stylePackInfos": [ { "id": 1, "name": "style_a", "version": -1, "path": "style_a", "embedded": true } ] } },
//     { "name": "hair_a", "type": "UnityEngine.GameObject", "resource": "Models/hair_a" },
//     { "name": "atlas", "type": "UnityEngine.GameObject", "components": [ { "type": "UIAtlas", "fields": { "spriteMaterial": "atlas_mat" } } ] },
//     { "name": "atlas_mat", "type": "UnityEngine.Material", "fields": { "shader": "Unlit/Transparent Colored", "mainTexture": "atlas_tex", "color": [1, 1, 1, 1] } },
//     { "name": "atlas_tex", "type": "UnityEngine.Texture2D", "fields": { "width": 256, "height": 256, "image": "atlas.png" } }
//   ]
// }
//
// "type" is a full type name (a UnityEngine type may be named without its namespace). ScriptableObjects come from
// ScriptableObject.CreateInstance and get their fields by name: numbers, strings, booleans, enums by name or number,
// nested [Serializable] classes as objects, arrays and List<T> as arrays, byte[] also as base64, vectors/colors/rects
// as [x, y, ...] or { "x": ... }. A field of an engine object type holds the name of another asset of the same bundle
// (else a Shader is found by name and anything else is looked up with Resources.Load). A GameObject asset is the prefab
// registered with Resources under "resource", or a prefab template carrying the listed "components". A Texture2D has
// "width"/"height" and may read a PNG "image" file beside the bundle. A Material has "shader", "color", "mainTexture",
// "renderQueue" and any other key as a float, color or texture property.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		List<Object> mAssets = new List<Object>();
		List<string> mNames = new List<string>();
		List<Object> mOwned = new List<Object>(); // made by this bundle (not prefabs borrowed from Resources)
		Object mMainAsset;

		public Object mainAsset { get { return mMainAsset; } }

		internal static AssetBundle Parse(byte[] pBytes, string pUrl)
		{
			try
			{
				string tText = Encoding.UTF8.GetString(pBytes).TrimStart('\uFEFF');
				string tFile = pUrl.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(pUrl.Substring(7)) : pUrl;
				AssetBundle tBundle = new AssetBundle();
				tBundle.name = Path.GetFileName(tFile);
				new Reader(tBundle, Path.GetDirectoryName(tFile)).Read(JObject.Parse(tText));
				return tBundle;
			}
			catch (Exception e)
			{
				Debug.LogError("AssetBundle: can not read " + pUrl + ": " + e.Message);
				return null;
			}
		}

		public bool Contains(string pName)
		{
			return Find(pName, typeof(Object)) != null;
		}

		Object Find(string pName, Type pType)
		{
			for (int i = 0; i < mAssets.Count; i++)
			{
				if (mAssets[i] != null && pType.IsInstanceOfType(mAssets[i]) && string.Equals(mNames[i], pName, StringComparison.OrdinalIgnoreCase))
				{
					return mAssets[i];
				}
			}
			return null;
		}

		public Object Load(string pName) { return Find(pName, typeof(Object)); }
		public Object Load(string pName, Type pType) { return Find(pName, pType); }
		public Object LoadAsset(string pName) { return Find(pName, typeof(Object)); }
		public Object LoadAsset(string pName, Type pType) { return Find(pName, pType); }
		public T LoadAsset<T>(string pName) where T : Object { return Find(pName, typeof(T)) as T; }

		public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }

		public Object[] LoadAllAssets(Type pType)
		{
			return mAssets.FindAll(a => a != null && pType.IsInstanceOfType(a)).ToArray();
		}

		// With true, what was loaded from the bundle is destroyed as well.
		public void Unload(bool pUnloadAllLoadedObjects)
		{
			// Prefabs taken from Resources (a "resource" entry) are not in mOwned, so Unload(true)
			// leaves them alive here. Unity destroys every object loaded from the bundle.
			if (pUnloadAllLoadedObjects)
			{
				foreach (Object tAsset in mOwned)
				{
					if (tAsset != null)
					{
						Destroy(tAsset);
					}
				}
			}
			mAssets.Clear();
			mNames.Clear();
			mOwned.Clear();
			mMainAsset = null;
		}

		class Reader
		{
			AssetBundle mBundle;
			string mDirectory;
			Dictionary<string, Object> mByName = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

			public Reader(AssetBundle pBundle, string pDirectory)
			{
				mBundle = pBundle;
				mDirectory = pDirectory ?? "";
			}

			public void Read(JObject pRoot)
			{
				List<KeyValuePair<Object, JObject>> tPending = new List<KeyValuePair<Object, JObject>>();
				foreach (JObject tEntry in (JArray)pRoot["assets"])
				{
					Object tAsset = Create(tEntry);
					string tName = (string)tEntry["name"];
					if (tEntry["resource"] == null)
					{
						tAsset.name = tName;
						mBundle.mOwned.Add(tAsset);
					}
					mByName[tName] = tAsset;
					mBundle.mAssets.Add(tAsset);
					mBundle.mNames.Add(tName);
					tPending.Add(new KeyValuePair<Object, JObject>(tAsset, tEntry));
				}
				// fields last, so assets can name each other whatever their order
				foreach (KeyValuePair<Object, JObject> tItem in tPending)
				{
					Fill(tItem.Key, tItem.Value);
				}
				string tMain = (string)pRoot["mainAsset"];
				mBundle.mMainAsset = tMain != null ? mBundle.Find(tMain, typeof(Object)) : (mBundle.mAssets.Count > 0 ? mBundle.mAssets[0] : null);
			}

			static Type FindType(string pName)
			{
				foreach (Assembly tAssembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type tType = tAssembly.GetType(pName) ?? tAssembly.GetType("UnityEngine." + pName);
					if (tType != null)
					{
						return tType;
					}
				}
				throw new Exception("unknown type " + pName);
			}

			Object Create(JObject pEntry)
			{
				Type tType = FindType((string)pEntry["type"]);
				JObject tFields = pEntry["fields"] as JObject ?? new JObject();
				if (tType == typeof(GameObject))
				{
					string tResource = (string)pEntry["resource"];
					if (tResource != null)
					{
						Object tPrefab = Resources.Load(tResource, typeof(GameObject));
						if (tPrefab == null)
						{
							throw new Exception("no prefab registered at " + tResource);
						}
						return tPrefab;
					}
					// made as a prefab template: out of the scene, no Awake, copied live by Instantiate
					bool tWasBuilding = Host.BuildingPrefabs;
					Host.BuildingPrefabs = true;
					GameObject tGo = new GameObject((string)pEntry["name"]);
					Host.BuildingPrefabs = tWasBuilding;
					return tGo;
				}
				if (typeof(ScriptableObject).IsAssignableFrom(tType))
				{
					return ScriptableObject.CreateInstance(tType);
				}
				if (tType == typeof(Material))
				{
					return new Material(Shader.Find((string)tFields["shader"] ?? "Standard"));
				}
				if (tType == typeof(Texture2D) || tType == typeof(Texture))
				{
					Texture2D tTexture = new Texture2D((int?)tFields["width"] ?? 64, (int?)tFields["height"] ?? 64);
					string tImage = (string)tFields["image"];
					if (tImage != null)
					{
						tTexture.LoadImage(File.ReadAllBytes(Path.Combine(mDirectory, tImage)));
					}
					return tTexture;
				}
				if (tType == typeof(TextAsset))
				{
					return new TextAsset((string)tFields["text"] ?? "");
				}
				return (Object)Activator.CreateInstance(tType, true);
			}

			void Fill(Object pAsset, JObject pEntry)
			{
				JObject tFields = pEntry["fields"] as JObject;
				if (pAsset is GameObject)
				{
					JArray tComponents = pEntry["components"] as JArray;
					if (tComponents != null)
					{
						foreach (JObject tEntry in tComponents)
						{
							Component tComponent = ((GameObject)pAsset).AddComponent(FindType((string)tEntry["type"]));
							Populate(tComponent, tEntry["fields"] as JObject);
						}
					}
				}
				else if (pAsset is Material)
				{
					FillMaterial((Material)pAsset, tFields);
				}
				else if (!(pAsset is Texture) && !(pAsset is TextAsset))
				{
					Populate(pAsset, tFields);
				}
			}

			void FillMaterial(Material pMaterial, JObject pFields)
			{
				if (pFields == null)
				{
					return;
				}
				foreach (JProperty tProp in pFields.Properties())
				{
					if (tProp.Name == "shader")
					{
						continue;
					}
					if (tProp.Name == "renderQueue")
					{
						pMaterial.renderQueue = (int)tProp.Value;
					}
					else if (tProp.Name == "color" || tProp.Value.Type == JTokenType.Array || tProp.Value.Type == JTokenType.Object)
					{
						pMaterial.SetColor(tProp.Name == "color" ? "_Color" : tProp.Name, (Color)Convert(tProp.Value, typeof(Color)));
					}
					else if (tProp.Name == "mainTexture" || tProp.Value.Type == JTokenType.String)
					{
						pMaterial.SetTexture(tProp.Name == "mainTexture" ? "_MainTex" : tProp.Name, (Texture)Convert(tProp.Value, typeof(Texture)));
					}
					else
					{
						pMaterial.SetFloat(tProp.Name, (float)tProp.Value);
					}
				}
			}

			static MemberInfo FindMember(Type pType, string pName)
			{
				const BindingFlags tFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
				for (Type t = pType; t != null; t = t.BaseType)
				{
					FieldInfo tField = t.GetField(pName, tFlags | BindingFlags.DeclaredOnly | BindingFlags.IgnoreCase);
					if (tField != null)
					{
						return tField;
					}
				}
				PropertyInfo tProperty = pType.GetProperty(pName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				return tProperty != null && tProperty.CanWrite ? tProperty : null;
			}

			object Populate(object pTarget, JObject pFields)
			{
				if (pFields == null)
				{
					return pTarget;
				}
				foreach (JProperty tProp in pFields.Properties())
				{
					MemberInfo tMember = FindMember(pTarget.GetType(), tProp.Name);
					if (tMember is FieldInfo)
					{
						FieldInfo tField = (FieldInfo)tMember;
						tField.SetValue(pTarget, Convert(tProp.Value, tField.FieldType));
					}
					else if (tMember is PropertyInfo)
					{
						PropertyInfo tProperty = (PropertyInfo)tMember;
						tProperty.SetValue(pTarget, Convert(tProp.Value, tProperty.PropertyType), null);
					}
					else
					{
						Debug.LogWarning("AssetBundle: " + pTarget.GetType() + " has no field " + tProp.Name);
					}
				}
				return pTarget;
			}

			static readonly Dictionary<Type, string[]> sStructOrder = new Dictionary<Type, string[]>
			{
				{ typeof(Vector2), new[] { "x", "y" } },
				{ typeof(Vector3), new[] { "x", "y", "z" } },
				{ typeof(Vector4), new[] { "x", "y", "z", "w" } },
				{ typeof(Quaternion), new[] { "x", "y", "z", "w" } },
				{ typeof(Color), new[] { "r", "g", "b", "a" } },
				{ typeof(Color32), new[] { "r", "g", "b", "a" } },
				{ typeof(Rect), new[] { "x", "y", "width", "height" } },
			};

			object Convert(JToken pValue, Type pType)
			{
				if (pValue == null || pValue.Type == JTokenType.Null)
				{
					return pType.IsValueType ? Activator.CreateInstance(pType) : null;
				}
				if (typeof(Object).IsAssignableFrom(pType))
				{
					string tName = (string)pValue;
					Object tAsset;
					if (mByName.TryGetValue(tName, out tAsset) && pType.IsInstanceOfType(tAsset))
					{
						return tAsset;
					}
					if (tAsset is GameObject && typeof(Component).IsAssignableFrom(pType))
					{
						return ((GameObject)tAsset).GetComponent(pType);
					}
					return pType == typeof(Shader) ? Shader.Find(tName) : Resources.Load(tName, pType);
				}
				if (pType == typeof(byte[]) && pValue.Type == JTokenType.String)
				{
					return System.Convert.FromBase64String((string)pValue);
				}
				if (pType.IsArray)
				{
					Type tElement = pType.GetElementType();
					JArray tItems = (JArray)pValue;
					Array tArray = Array.CreateInstance(tElement, tItems.Count);
					for (int i = 0; i < tItems.Count; i++)
					{
						tArray.SetValue(Convert(tItems[i], tElement), i);
					}
					return tArray;
				}
				if (pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>))
				{
					Type tElement = pType.GetGenericArguments()[0];
					IList tList = (IList)Activator.CreateInstance(pType);
					foreach (JToken tItem in (JArray)pValue)
					{
						tList.Add(Convert(tItem, tElement));
					}
					return tList;
				}
				if (pType.IsEnum)
				{
					return pValue.Type == JTokenType.String ? Enum.Parse(pType, (string)pValue, true) : Enum.ToObject(pType, (long)pValue);
				}
				if (pType.IsPrimitive || pType == typeof(string) || pType == typeof(decimal))
				{
					return pValue.ToObject(pType);
				}
				// structs and [Serializable] classes: by field name, or the engine's value types as [x, y, ...]
				object tResult = pType == typeof(Color) ? new Color(0f, 0f, 0f, 1f) : pType == typeof(Color32) ? new Color32(0, 0, 0, 255) : Activator.CreateInstance(pType, true);
				string[] tOrder;
				if (pValue.Type == JTokenType.Array && sStructOrder.TryGetValue(pType, out tOrder))
				{
					JObject tNamed = new JObject();
					JArray tItems = (JArray)pValue;
					for (int i = 0; i < tItems.Count && i < tOrder.Length; i++)
					{
						tNamed[tOrder[i]] = tItems[i];
					}
					pValue = tNamed;
				}
				return Populate(tResult, (JObject)pValue);
			}
		}
	}
}
