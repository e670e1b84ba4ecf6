// The Unity host's part: the objects that the scene and prefab files would hold for the ads and common UI (Torvilor widgets, claim-coin panel, coin fly, embedded ad display, NGUI root and buttons), registered with the engine stand-in.
using System;
using RenreRia.EmbeddedAdvertising;
using RenreRia.GlobalCommon;
using TORVILOR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PonyExample
{
	public static class CommonUi
	{
		/// <summary>The project's two-layer shader of the embedded ad display and the properties its file declares.</summary>
		public const string AdFadeShader = "CUSTOM/Unlit/Texture (2 Layer)";

		/// <summary>Where the uGUI layer stands in the world: away from the 3D map and the NGUI root, so that no other camera's ray meets its colliders.</summary>
		public static readonly Vector3 UguiPosition = new Vector3(-1000f, 0f, 0f);

		public static void Register()
		{
			Shader tShader = Shader.Find(AdFadeShader);
			foreach (string tName in new string[] { "_MixRatio", "_SecondTex" })
			{
				if (!tShader.properties.Contains(tName)) tShader.properties.Add(tName);
			}
			bool tWasBuilding = Host.BuildingPrefabs;
			Host.BuildingPrefabs = true;
			try
			{
				Host.RegisterPrefab("ClaimCoinLEx", BuildClaimCoinPanel());
				Host.RegisterPrefab("Gold_Prefab", Ui("Gold_Prefab", null, typeof(Image)));
			}
			finally
			{
				Host.BuildingPrefabs = tWasBuilding;
			}
		}

		#region uGUI

		/// <summary>A uGUI object (RectTransform, on the UI layer) under pParent with the given components.</summary>
		public static GameObject Ui(string pName, Transform pParent, params Type[] pComponents)
		{
			GameObject tObj = new GameObject(pName, typeof(RectTransform));
			tObj.layer = PonyHost.UiLayer;
			if (pParent != null) tObj.transform.SetParent(pParent, false);
			foreach (Type tType in pComponents) tObj.AddComponent(tType);
			return tObj;
		}

		/// <summary>A camera-space canvas with its UI camera (over the 3D map, under NGUI's) and the event system, as the scenes' uGUI layer holds;
		/// kept across level loads as the game's roots are (TorvilorMoreGame follows the scene, the main scene finds its util button on each return).</summary>
		public static Canvas BuildCanvas()
		{
			Canvas tCanvas = null;
			Host.BuildScene(() =>
			{
				GameObject tCamObj = new GameObject("UGUICamera");
				tCamObj.transform.position = UguiPosition + new Vector3(0f, 0f, -10f);
				Camera tCam = tCamObj.AddComponent<Camera>();
				tCam.orthographic = true;
				tCam.orthographicSize = 360f;
				tCam.depth = 0.5f;
				tCam.clearFlags = CameraClearFlags.Depth;
				tCam.cullingMask = 1 << PonyHost.UiLayer;
				tCanvas = Ui("Canvas", null, typeof(Canvas)).GetComponent<Canvas>();
				tCanvas.transform.position = UguiPosition;
				tCanvas.renderMode = RenderMode.ScreenSpaceCamera;
				tCanvas.worldCamera = tCam;
				GameObject tEvents = new GameObject("EventSystem");
				tEvents.AddComponent<EventSystem>();
				foreach (GameObject tRoot in new GameObject[] { tCamObj, tCanvas.gameObject, tEvents }) GameObject.DontDestroyOnLoad(tRoot);
			});
			return tCanvas;
		}

		/// <summary>Scene 1's Torvilor layer: one canvas with the settings menu and info dialog, the more-exciting, store and more-games
		/// buttons, and the cross-promo button of scene "Main" (its collider takes the taps), each away from the NGUI buttons on the screen.</summary>
		public static void BuildTorvilorLayer()
		{
			Transform tCanvas = BuildCanvas().transform;
			BuildSettingsMenu(tCanvas).transform.localPosition = new Vector3(-250f, 300f, 0f);
			BuildButton<TorvilorMoreGame>("MoreGames", tCanvas, b => b.m_childObject = Ui("Button", b.transform, typeof(Image), typeof(MoreGameButtonShake)))
				.transform.localPosition = new Vector3(-400f, 50f, 0f);
			BuildButton<TorvilorUtilButton>("MoreExciting", tCanvas, b => b.m_type = TorvilorUtilButtonType.MoreExciting).transform.localPosition = new Vector3(-400f, -100f, 0f);
			BuildButton<TorvilorStoreButton>("Store", tCanvas).transform.localPosition = new Vector3(400f, 150f, 0f);
			BuildButton<CrossPromoButton>("CrossPromo", tCanvas, b =>
			{
				b.SceneName = "Main";
				b.CrossPromoBtn = Ui("Button", b.transform, typeof(Image));
				b.gameObject.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
			}).transform.localPosition = new Vector3(400f, -50f, 0f);
		}

		/// <summary>The claim-coin panel prefab "ClaimCoinLEx": title, coin icon and count, get button (with its three texts and video icon) and "no thanks" below.</summary>
		static GameObject BuildClaimCoinPanel()
		{
			GameObject tRoot = Ui("ClaimCoinLEx", null);
			ClaimCoinScriptEx tPanel = tRoot.AddComponent<ClaimCoinScriptEx>();
			tPanel.getBtn = Ui("GetBtn", tRoot.transform, typeof(Image)).GetComponent<Image>();
			tPanel.getBtn.transform.localPosition = new Vector3(0f, -60f, 0f);
			tPanel.btnText = Ui("BtnText", tPanel.getBtn.transform, typeof(Text)).GetComponent<Text>();
			tPanel.btnText1 = Ui("BtnText1", tPanel.getBtn.transform, typeof(Text)).GetComponent<Text>();
			tPanel.btnText2 = Ui("BtnText2", tPanel.getBtn.transform, typeof(Text)).GetComponent<Text>();
			tPanel.countText = Ui("Count", tRoot.transform, typeof(Text)).GetComponent<Text>();
			tPanel.countText.transform.localPosition = new Vector3(100f, 60f, 0f);
			tPanel.coinText = Ui("Title", tRoot.transform, typeof(Text)).GetComponent<Text>();
			tPanel.coinText.transform.localPosition = new Vector3(0f, 150f, 0f);
			tPanel.closeTextBtn = Ui("NoThanks", tRoot.transform, typeof(Text)).GetComponent<Text>();
			tPanel.closeTextBtn.transform.localPosition = new Vector3(0f, -190f, 0f);
			tPanel.videoIcon = Ui("VideoIcon", tPanel.getBtn.transform, typeof(RawImage)).GetComponent<RawImage>();
			tPanel.videoIcon.texture = Resources.Load<Texture2D>("ClaimCoin/ads_s");
			tPanel.coinIcon = Ui("CoinIcon", tRoot.transform, typeof(RawImage)).GetComponent<RawImage>();
			tPanel.coinIcon.transform.localPosition = new Vector3(0f, 60f, 0f);
			return tRoot;
		}

		/// <summary>The settings pop-out menu (Root: OpenCloseBtn, Down: ForParent, Privacy; Right: Information) and the info dialog
		/// (Root: Mask over the screen, TweenRoot/Board: Title, Close, ItemArray: ContactUs, CdKey, FollowUs, RateUs in a row) under pParent, built as one scene.</summary>
		public static TorvilorPopupMenu BuildSettingsMenu(Transform pParent)
		{
			TorvilorPopupMenu tMenu = null;
			Host.BuildScene(() =>
			{
				GameObject tDialog = Ui("InfoDialog", pParent);
				GameObject tRoot = Ui("Root", tDialog.transform);
				Image tMask = Ui("Mask", tRoot.transform, typeof(Image)).GetComponent<Image>();
				tMask.color = new Color(0f, 0f, 0f, 0.6f);
				((RectTransform)tMask.transform).sizeDelta = new Vector2(2048f, 2048f);
				GameObject tBoard = Ui("Board", Ui("TweenRoot", tRoot.transform).transform);
				Ui("Title", tBoard.transform, typeof(Text)).transform.localPosition = new Vector3(0f, 150f, 0f);
				Ui("Close", tBoard.transform, typeof(Image)).transform.localPosition = new Vector3(250f, 150f, 0f);
				GameObject tItems = Ui("ItemArray", tBoard.transform);
				string[] tNames = { "ContactUs", "CdKey", "FollowUs", "RateUs" };
				for (int i = 0; i < tNames.Length; i++) Ui(tNames[i], tItems.transform, typeof(Image)).transform.localPosition = new Vector3(-225f + 150f * i, -50f, 0f);
				tDialog.AddComponent<TorvilorInfoDialog>();

				GameObject tMenuObj = Ui("PopupMenu", pParent);
				GameObject tMenuRoot = Ui("Root", tMenuObj.transform);
				Ui("OpenCloseBtn", tMenuRoot.transform, typeof(Image));
				GameObject tDown = Ui("Down", tMenuRoot.transform);
				Ui("ForParent", tDown.transform, typeof(Image));
				Ui("Privacy", tDown.transform, typeof(Image));
				Ui("Information", Ui("Right", tMenuRoot.transform).transform, typeof(Image));
				tMenu = tMenuObj.AddComponent<TorvilorPopupMenu>();
			});
			return tMenu;
		}

		/// <summary>A button carrying one uGUI component (TorvilorUtilButton of pType, TorvilorStoreButton, MoreGameButtonShake...), as placed in a scene.</summary>
		public static T BuildButton<T>(string pName, Transform pParent, Action<T> pInspector = null) where T : Component
		{
			T tButton = null;
			Host.BuildScene(() =>
			{
				tButton = Ui(pName, pParent, typeof(Image)).AddComponent<T>();
				if (pInspector != null) pInspector(tButton);
			});
			return tButton;
		}

		/// <summary>The five-star rating panel: its image and the close button that shows after the countdown.</summary>
		public static TorvilorFiveStarRateScript BuildFiveStarRate(Transform pParent)
		{
			TorvilorFiveStarRateScript tRate = null;
			Host.BuildScene(() =>
			{
				GameObject tObj = Ui("FiveStarRate", pParent, typeof(RawImage));
				tRate = tObj.AddComponent<TorvilorFiveStarRateScript>();
				tRate.closeBtn = Ui("Close", tObj.transform, typeof(RawImage)).GetComponent<RawImage>();
			});
			return tRate;
		}

		/// <summary>The coin fly: coins start at the "From" spot below it and fly to pTarget.</summary>
		public static TorvilorUtilGold BuildGoldFly(Transform pParent, RectTransform pTarget)
		{
			TorvilorUtilGold tGold = null;
			Host.BuildScene(() =>
			{
				GameObject tObj = Ui("GoldFly", pParent);
				tGold = tObj.AddComponent<TorvilorUtilGold>();
				tGold.m_goldAddTran = pTarget;
				tGold.m_fromTran = (RectTransform)Ui("From", tObj.transform).transform;
				tGold.m_fromTran.localPosition = new Vector3(0f, -200f, 0f);
			});
			return tGold;
		}

		#endregion

		#region NGUI

		/// <summary>An NGUI root (manual height 720) with its orthographic UI camera and UICamera, as each scene's UI root holds.</summary>
		public static Camera BuildNguiRoot()
		{
			Camera tCam = null;
			Host.BuildScene(() =>
			{
				GameObject tRoot = new GameObject("UI Root (2D)");
				tRoot.AddComponent<UIRoot>().manualHeight = 720;
				tRoot.transform.localScale = Vector3.one * (2f / 720f);
				GameObject tCamObj = new GameObject("Camera");
				tCamObj.transform.SetParent(tRoot.transform, false);
				tCam = tCamObj.AddComponent<Camera>();
				tCam.orthographic = true;
				tCam.orthographicSize = 1f;
				tCam.nearClipPlane = -10f;
				tCam.farClipPlane = 10f;
				tCam.depth = 1f;
				tCamObj.AddComponent<UICamera>();
			});
			return tCam;
		}

		/// <summary>An NGUI widget object under pParent at pPosition (virtual pixels) with a collider of pSize, its sprite on the same object.</summary>
		public static GameObject NguiObject(string pName, Transform pParent, Vector3 pPosition, int pSize = 100)
		{
			GameObject tObj = new GameObject(pName);
			tObj.transform.SetParent(pParent, false);
			tObj.transform.localPosition = pPosition;
			tObj.AddComponent<BoxCollider>().size = new Vector3(pSize, pSize, 0f);
			UISprite tSprite = tObj.AddComponent<UISprite>();
			tSprite.width = tSprite.height = pSize;
			return tObj;
		}

		/// <summary>An ID sprite button (normal and pressed sprites) as the scenes' UI prefabs hold.</summary>
		public static GameUISpriteIDButton BuildIdButton(Transform pParent, GameButtonId pId, Vector3 pPosition, string pNormal, string pSelected)
		{
			GameUISpriteIDButton tButton = null;
			Host.BuildScene(() =>
			{
				tButton = NguiObject(pId.ToString(), pParent, pPosition).AddComponent<GameUISpriteIDButton>();
				tButton.buttonId = pId;
				tButton.contentData = new TallenorUISpriteButtonData(pNormal, pSelected);
			});
			return tButton;
		}

		/// <summary>An ID switch button (on and off sprites, pressed by scale) as the music toggle is built.</summary>
		public static GameUISwitchSpriteIDButton BuildIdSwitchButton(Transform pParent, GameButtonId pId, Vector3 pPosition, string pOn, string pOff)
		{
			GameUISwitchSpriteIDButton tButton = null;
			Host.BuildScene(() =>
			{
				tButton = NguiObject(pId.ToString(), pParent, pPosition).AddComponent<GameUISwitchSpriteIDButton>();
				tButton.buttonId = pId;
				tButton.isOn = true;
				tButton.contentData = new TallenorUISwitchSpriteButtonData(pOn, "", pOff, "");
			});
			return tButton;
		}

		/// <summary>The full-screen mask (UITexture, collider, linear fade curve) as GameMainController's MainScreenMask.</summary>
		public static TallenorUIScreenMask BuildScreenMask(Transform pParent)
		{
			TallenorUIScreenMask tMask = null;
			Host.BuildScene(() =>
			{
				GameObject tObj = new GameObject("ScreenMask");
				tObj.transform.SetParent(pParent, false);
				tObj.AddComponent<BoxCollider>().size = new Vector3(1280f, 720f, 0f);
				UITexture tTexture = tObj.AddComponent<UITexture>();
				tTexture.color = Color.clear;
				tTexture.depth = 100;
				tMask = tObj.AddComponent<TallenorUIScreenMask>();
				tMask.fadeCurve = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
				tMask.ColliderEnabled = false;
			});
			return tMask;
		}

		/// <summary>The embedded ad's display: a UITexture whose material uses the two-layer shader, with TallenorAdFadeDisplay.</summary>
		public static TallenorAdFadeDisplay BuildAdDisplay(Transform pParent)
		{
			TallenorAdFadeDisplay tDisplay = null;
			Host.BuildScene(() =>
			{
				GameObject tObj = new GameObject("AdDisplay");
				tObj.transform.SetParent(pParent, false);
				tObj.AddComponent<UITexture>().material = new Material(Shader.Find(AdFadeShader));
				tDisplay = tObj.AddComponent<TallenorAdFadeDisplay>();
			});
			return tDisplay;
		}

		#endregion
	}
}
