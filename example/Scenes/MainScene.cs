// The Unity host's part: the objects that the scene and prefab files would hold for this area, registered with the engine stand-in.
// Scene 0 (splash), scene 1 (GameMainController, the tagged roots, the UI camera and main camera), the level "Empty",
// and the prefabs "scene_manager_main", "InvatationPrefab", "UI Root (2D) - Transition" and "PonyPwerLessTip".
using RenreRia.GlobalCommon;
using RenreRia.SceneManagement;
using UnityEngine;

namespace PonyExample
{
	public static class MainScene
	{
		/// <summary>Where the UI root stands in the world: away from the 3D map so that the main camera's rays never meet a UI collider.</summary>
		public static readonly Vector3 UiRootPosition = new Vector3(1000f, 0f, 0f);

		/// <summary>The map's buildings: scene, position on the map and the camera's target when tapped.</summary>
		public static readonly GameSceneId[] MapSceneIds =
		{
			GameSceneId.Dressup, GameSceneId.FeedIndoor, GameSceneId.Race, GameSceneId.Photo,
			GameSceneId.Store, GameSceneId.Hospital, GameSceneId.Shower, GameSceneId.FeedOutdoor,
		};

		/// <summary>The pony model's animation clips (the idle poses GameData names). Other areas add theirs in their Register, which runs before scene 1 is built.</summary>
		public static readonly System.Collections.Generic.List<string> PonyClips = new System.Collections.Generic.List<string>
		{
			"idle", "dance_01", "dance_02", "dance_03", "dance_04", "dance_05", "dance_06", "dress_01", "dress_02", "dress_03", "dress_04", "dress_05",
			"eat_01", "eat_02", "eat_03", "eat_04", "fly_01", "fly_02", "gift", "home_Icecream_001", "home_bucket_001", "home_carrot_001",
			"home_grape_001", "home_hay_001", "indoor_box_003", "indoor_lemon_001", "indoor_lolly_001", "interaction_01", "interaction_02",
			"interaction_03", "lemon", "lolly", "play_01", "play_02", "play_03", "play_04", "play_05", "playball", "race_jump", "race_run",
			"run_walk", "sign_in", "signing", "sleep_01", "sleep_02", "sleep_03", "sleep_04", "speed", "stroke_01", "stroke_02", "stroke_03",
			"stroke_04", "stroke_05", "stroke_06", "takeoff_01", "takeoff_02", "takeoff_03", "takeoff_04", "think", "whistle",
		};

		public static void Register()
		{
			Host.RegisterLevel("Splash", 0, BuildSplash);
			Host.RegisterLevel("Main", 1, BuildSceneOne);
			Host.RegisterLevel("Empty", 2, null);
			Host.BuildingPrefabs = true;
			try
			{
				Host.RegisterPrefab("scene_manager_main", MainSceneManager());
				Host.RegisterPrefab("InvatationPrefab", InvitationObject());
				Host.RegisterPrefab("UI Root (2D) - Transition", Transition());
				Host.RegisterPrefab("PonyPwerLessTip", PowerLessTip());
			}
			finally
			{
				Host.BuildingPrefabs = false;
			}
		}

		#region scenes

		/// <summary>Scene 0: the splash image under its own UI camera.</summary>
		public static void BuildSplash()
		{
			GameObject tmpRoot = UiRoot("UI Root (2D) - Splash", Vector3.zero);
			GameObject tmpCamera = UiCamera(tmpRoot);
			GameObject tmpSplash = PonyHost.NewChild(tmpCamera, "Splash");
			tmpSplash.AddComponent<TallenorGlobalSplash>();
			PonyHost.NewChild(tmpSplash, "Texture (splash)").AddComponent<UITexture>();
		}

		/// <summary>Scene 1: the objects that hold GameMainController and the tagged roots it looks up.</summary>
		public static void BuildSceneOne()
		{
			// the controller with its audio source and the finger gestures child
			GameObject tmpController = new GameObject("GameMainController");
			AudioSource tmpAudio = tmpController.AddComponent<AudioSource>();
			tmpAudio.playOnAwake = false;
			tmpAudio.loop = true;
			PonyHost.NewChild(tmpController, "FingerGestures").AddComponent<FingerGestures>();
			tmpController.AddComponent<GameMainController>();
			new GameObject("GameStrengthController").AddComponent<GameStrengthController>();
			new GameObject("PonyHost.DeferredStatics").AddComponent<PonyHost.DeferredStatics>();

			// the 3D scene: main camera, and the content root holding the background and the pony
			GameObject tmpSceneRoot = new GameObject("Scene Root");
			tmpSceneRoot.tag = "Scene_Root";
			GameObject tmpMainCamera = PonyHost.NewChild(tmpSceneRoot, "Main Camera");
			tmpMainCamera.tag = "MainCamera";
			Camera tmpCamera = tmpMainCamera.AddComponent<Camera>();
			tmpCamera.fieldOfView = 60f;
			tmpCamera.nearClipPlane = 0.01f;
			tmpCamera.farClipPlane = 100f;
			tmpCamera.cullingMask = ~(1 << PonyHost.UiLayer);
			tmpMainCamera.transform.localPosition = new Vector3(0f, 0.3f, 1.25f);
			tmpMainCamera.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
			tmpMainCamera.AddComponent<AudioListener>();
			GameObject tmpWall = PonyHost.NewChild(tmpMainCamera, "CameraWall");
			tmpWall.tag = "CameraWall";
			tmpWall.transform.localPosition = new Vector3(0f, 0f, 0.05f);
			tmpWall.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 0.01f);

			GameObject tmpContent = PonyHost.NewChild(tmpSceneRoot, "Scene Content Root");
			tmpContent.tag = "Scene_Content_Root";
			GameObject tmpBackground = PonyHost.NewChild(tmpContent, "Scene Background Root");
			tmpBackground.tag = "Scene_Background_Root";
			tmpBackground.transform.localPosition = new Vector3(0f, 0f, -3f);
			BoxCollider tmpBackgroundCollider = tmpBackground.AddComponent<BoxCollider>();
			tmpBackgroundCollider.size = new Vector3(10f, 10f, 0.01f);
			tmpBackgroundCollider.enabled = false;

			// the pony: root (collider, auto yaw) -> parent -> character (animations, idle player) with its bone and ground shadow
			GameObject tmpCharacterRoot = PonyHost.NewChild(tmpContent, "Scene Character Root");
			tmpCharacterRoot.tag = "Scene_Character_Root";
			CapsuleCollider tmpPonyCollider = tmpCharacterRoot.AddComponent<CapsuleCollider>();
			tmpPonyCollider.center = new Vector3(0f, 0.15f, 0f);
			tmpPonyCollider.radius = 0.12f;
			tmpPonyCollider.height = 0.3f;
			tmpCharacterRoot.AddComponent<WindowAutoYaw>();
			GameObject tmpPony = PonyHost.NewChild(PonyHost.NewChild(tmpCharacterRoot, "pony_parent"), "pony");
			tmpPony.tag = "Player";
			Animation tmpPonyAnim = tmpPony.AddComponent<Animation>();
			tmpPonyAnim.playAutomatically = false;
			foreach (string tmpName in PonyClips)
			{
				if (tmpPonyAnim.GetClip(tmpName) == null) tmpPonyAnim.AddClip(NewClip(tmpName, 1f, tmpName == "idle" ? WrapMode.Loop : WrapMode.Once), tmpName);
			}
			tmpPonyAnim.clip = tmpPonyAnim.GetClip("idle");
			tmpPony.AddComponent<AudioSource>().playOnAwake = false;
			tmpPony.AddComponent<TallenorRoleIdleAnimationPlayer>();
			PonyHost.NewChild(tmpCharacterRoot, "pony_shadow").AddComponent<TallenorSceneObjectShadow>();
			GameObject tmpBone = PonyHost.NewChild(tmpPony, "pony_bone");
			foreach (string tmpName in new[] { "Horse001Pelvis", "Horse001Ribcage", "Horse001Scull" }) PonyHost.NewChild(tmpBone, tmpName);
			GameObject tmpEffect = PonyHost.NewChild(tmpCharacterRoot, "Suit Effect");
			tmpEffect.tag = "Scene_Character_ParticleEffect";
			tmpEffect.AddComponent<ParticleSystem>().playOnAwake = false;
			tmpEffect.AddComponent<AudioSource>().playOnAwake = false;

			// the NGUI side: UI root, UI camera (tagged UI_Root: scene UIs go under it, GameFeedSceneManagerBase reads its Camera), screen root with the mask, gesture hints and app shelf
			GameObject tmpUiRoot = UiRoot("UI Root (2D)", UiRootPosition);
			GameObject tmpUiCamera = UiCamera(tmpUiRoot);
			tmpUiCamera.tag = "UI_Root";
			GameObject tmpScreen = PonyHost.NewChild(tmpUiCamera, "Screen");
			tmpScreen.tag = "Screen_Root";

			GameObject tmpMask = PonyHost.NewChild(tmpScreen, "ScreenMask");
			UITexture tmpMaskTexture = tmpMask.AddComponent<UITexture>();
			tmpMaskTexture.depth = 1000;
			tmpMaskTexture.width = 2048;
			tmpMaskTexture.height = 2048;
			tmpMask.AddComponent<BoxCollider>().size = new Vector3(2048f, 2048f, 1f);
			tmpMask.AddComponent<TallenorUIScreenMask>().fadeCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

			GameObject tmpGestures = PonyHost.NewChild(tmpScreen, "UIPanel_GestureIcon");
			tmpGestures.tag = "UIPanel_GestureIcon";
			tmpGestures.transform.localPosition = new Vector3(-300f, -300f, 0f);
			tmpGestures.AddComponent<UIPanel>();
			TallenorGestureType[] tmpTypes =
			{
				TallenorGestureType.Tap, TallenorGestureType.Drag, TallenorGestureType.Pinch, TallenorGestureType.Swipe,
				TallenorGestureType.TwoFingerDrag, TallenorGestureType.LongPress, TallenorGestureType.Down, TallenorGestureType.Up,
			};
			Transform[] tmpIcons = new Transform[tmpTypes.Length];
			for (int i = 0; i < tmpTypes.Length; i++)
			{
				GameObject tmpIcon = PonyHost.NewChild(tmpGestures, "Gesture_" + tmpTypes[i]);
				tmpIcon.AddComponent<UISprite>().spriteName = "gesture_" + tmpTypes[i].ToString().ToLower();
				tmpIcons[i] = tmpIcon.transform;
			}
			GameGesturePanel tmpPanel = tmpGestures.AddComponent<GameGesturePanel>();
			tmpPanel.gestureTypes = tmpTypes;
			tmpPanel.gestureIconTranses = tmpIcons;

			GameObject tmpMoreApp = PonyHost.NewChild(tmpScreen, "Texture_MoreApp");
			tmpMoreApp.transform.localPosition = new Vector3(-450f, 300f, 0f);
			UITexture tmpMoreAppTexture = tmpMoreApp.AddComponent<UITexture>();
			tmpMoreAppTexture.width = 100;
			tmpMoreAppTexture.height = 100;
			tmpMoreAppTexture.depth = 50;
			tmpMoreApp.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
			tmpMoreApp.AddComponent<UIPlaySound>();
			GameObject tmpShelf = PonyHost.NewChild(tmpScreen, "MoreApps_AppShelf");
			tmpShelf.tag = "MoreApps_AppShelf";
			tmpShelf.transform.localPosition = new Vector3(-62f, -100f, 0f);

			// the Torvilor uGUI layer: settings menu and info dialog, more-exciting, store, more-games and cross-promo buttons
			CommonUi.BuildTorvilorLayer();
		}

		#endregion

		#region prefabs

		/// <summary>"scene_manager_main": GameMainSceneManager with its cover/map UI and the 3D map.</summary>
		static GameObject MainSceneManager()
		{
			GameObject tmpManager = new GameObject("scene_manager_main");
			tmpManager.AddComponent<AudioSource>().playOnAwake = false;
			GameMainSceneManager tmpScene = tmpManager.AddComponent<GameMainSceneManager>();
			tmpScene.uiRootObjectPrefab = MainUi();
			tmpScene.mEnvironmentPrefab = MapEnvironment();
			tmpScene.startAudio = Clip("pony_audio_start");
			tmpScene.mBuildingClickAudio = Clip("pony_audio_building_click");
			return tmpManager;
		}

		/// <summary>The cover page and map UI: music switch, Start, For Parents, Terms of use, contact, title and the invitation popup.</summary>
		static GameObject MainUi()
		{
			GameObject tmpUi = new GameObject("UI Root (2D) - Main");
			tmpUi.layer = PonyHost.UiLayer;
			tmpUi.AddComponent<UIPanel>();
			GameUISwitchSpriteIDButton tmpMusic = PonyHost.NewChild(tmpUi, "Button_Music").AddComponent<GameUISwitchSpriteIDButton>();
			tmpMusic.buttonId = GameButtonId.Common_Music;
			tmpMusic.contentData = new TallenorUISwitchSpriteButtonData("common_music_on", "", "common_music_off", "");
			tmpMusic.isOn = true;
			UiWidget(tmpMusic.gameObject, new Vector3(450f, 300f, 0f), 90, 90, 10);

			// the cover's centre: Start and the title, hidden with it on a return to the map
			GameObject tmpCenter = PonyHost.NewChild(tmpUi, "PlayUICenter");
			tmpCenter.AddComponent<UIPanel>();
			Button(tmpCenter, "Button_Start", GameButtonId.Main_Start, new Vector3(0f, -200f, 0f), 240, 120).AddComponent<TallenorUITransitionPlayer>();
			GameObject tmpTitle = PonyHost.NewChild(tmpCenter, "Sprite (main_name)");
			tmpTitle.transform.localPosition = new Vector3(0f, 150f, 0f);
			tmpTitle.AddComponent<UISprite>().spriteName = "main_name";
			Button(tmpUi, "Button_ForParents", GameButtonId.Main_ForParents, new Vector3(-100f, -320f, 0f), 80, 60);
			Button(tmpUi, "Button_TermsOfUse", GameButtonId.Main_TermsOfuse, new Vector3(100f, -320f, 0f), 80, 60);
			Button(tmpUi, "Button_Contact", GameButtonId.Main_Facebook, new Vector3(-450f, -300f, 0f), 80, 80);

			// the invitation popup (the FeedOutdoor trial): its parent scales in and out
			GameObject tmpInvitation = PonyHost.NewChild(tmpUi, "Invitation");
			GameObject tmpTexture = PonyHost.NewChild(tmpInvitation, "TextureInvitation");
			UiWidget(tmpTexture, Vector3.zero, 500, 400, 100, false);
			Button(tmpTexture, "Button_GoNow", GameButtonId.Race_Continue, new Vector3(120f, -120f, 0f), 160, 80).GetComponent<UISprite>().depth = 110;
			Button(tmpTexture, "Button_Later", GameButtonId.Race_Back, new Vector3(-120f, -120f, 0f), 160, 80).GetComponent<UISprite>().depth = 110;
			return tmpUi;
		}

		/// <summary>The 3D map: cloud, camera flight paths, the buildings with their name labels, and the gift.</summary>
		static GameObject MapEnvironment()
		{
			GameObject tmpMap = new GameObject("map_environment");
			GameObject tmpClouds = PonyHost.NewChild(tmpMap, "CloudsParent");
			GameObject tmpCloud = PonyHost.NewChild(tmpClouds, "Cloud_Main");
			tmpCloud.tag = "Main_Cloud";
			AnimatedBy(tmpCloud, "cloud_open", 1.5f);
			for (int i = 1; i <= 2; i++)
			{
				GameObject tmpPath = PonyHost.NewChild(tmpMap, "main_camera_00" + i);
				AnimatedBy(tmpPath, "main_camera_fly", 2f);
				PonyHost.NewChild(tmpPath, "main_camera_focus").transform.localPosition = new Vector3(0f, 0.15f, 0f);
				PonyHost.NewChild(tmpPath, "main_camera_path").transform.localPosition = new Vector3(0f, 0.8f, 2f);
			}
			for (int i = 0; i < MapSceneIds.Length; i++)
			{
				GameSceneId tmpId = MapSceneIds[i];
				GameObject tmpBuilding = PonyHost.NewChild(tmpMap, "Building_" + tmpId);
				Vector3 tmpPos = new Vector3(-0.45f + 0.3f * (i % 4), 0.05f, i < 4 ? 0.3f : 0f);
				tmpBuilding.transform.localPosition = tmpPos;
				tmpBuilding.AddComponent<BoxCollider>().size = new Vector3(0.16f, 0.16f, 0.16f);
				GameObject tmpModel = PonyHost.NewChild(tmpBuilding, "Model");
				AnimatedBy(tmpModel, "building_" + tmpId.ToString().ToLower(), 1f);
				tmpModel.AddComponent<MeshRenderer>();
				GameMainMapBuildingData tmpData = tmpBuilding.AddComponent<GameMainMapBuildingData>();
				tmpData.targetSceneId = tmpId;
				tmpData.targetAnimation = tmpModel.GetComponent<Animation>();
				tmpData.cameraTargetPos = tmpPos + new Vector3(0f, 0.2f, 0.35f);
				tmpData.sceneLockedColor = Color.gray;
				tmpData.sceneUnLockedColor = Color.white;
				GameObject tmpName = PonyHost.NewChild(tmpBuilding, "Name_" + tmpId);
				tmpName.transform.localPosition = new Vector3(0f, 0.12f, 0f);
				tmpName.AddComponent<UITexture>();
				GameMapBuildingNameController tmpNameController = tmpName.AddComponent<GameMapBuildingNameController>();
				tmpNameController.targetSceneId = tmpId;
				tmpNameController.targetUnLockedColor = Color.white;
				tmpNameController.targetLockedColor = Color.gray;
			}
			GameObject tmpGift = PonyHost.NewChild(tmpMap, "Gift");
			tmpGift.transform.localPosition = new Vector3(0.3f, 0.02f, 0.15f);
			AnimatedBy(tmpGift, "gift_jump", 1f);
			tmpGift.AddComponent<AudioSource>().playOnAwake = false;
			tmpGift.AddComponent<GameMapGiftController>();
			return tmpMap;
		}

		/// <summary>"InvatationPrefab": the 3D invitation on the map with its remaining-time label.</summary>
		static GameObject InvitationObject()
		{
			GameObject tmpRoot = new GameObject("InvatationPrefab");
			PonyHost.NewChild(tmpRoot, "Label_Invitation_Time").AddComponent<UILabel>();
			return tmpRoot;
		}

		/// <summary>"UI Root (2D) - Transition": the loading screen with its in/idle/out animations, progress label and bar.</summary>
		static GameObject Transition()
		{
			GameObject tmpRoot = new GameObject("UI Root (2D) - Transition");
			tmpRoot.layer = PonyHost.UiLayer;
			Animation tmpAnim = AnimatedBy(tmpRoot, "in", 0.5f);
			tmpAnim.AddClip(NewClip("idle", 1f, WrapMode.Loop), "idle");
			tmpAnim.AddClip(NewClip("out", 0.5f, WrapMode.Once), "out");
			GameObject tmpSprite = PonyHost.NewChild(tmpRoot, "Sprite (loading)");
			UISprite tmpLoading = tmpSprite.AddComponent<UISprite>();
			tmpLoading.atlas = PonyHost.NewChild(tmpRoot, "Atlas (loading)").AddComponent<UIAtlas>();
			tmpLoading.spriteName = "loading_pony";
			PonyHost.NewChild(tmpRoot, "Texture (loading)").AddComponent<UITexture>();
			PonyHost.NewChild(tmpRoot, "Label (progress)").AddComponent<UILabel>();
			GameObject tmpBar = PonyHost.NewChild(tmpRoot, "Slider (progress)");
			tmpBar.AddComponent<UISlider>();
			return tmpRoot;
		}

		/// <summary>"PonyPwerLessTip": the tired-pony popup with a tip per target scene, Go now and Later.</summary>
		static GameObject PowerLessTip()
		{
			GameObject tmpRoot = new GameObject("PonyPwerLessTip");
			tmpRoot.layer = PonyHost.UiLayer;
			tmpRoot.AddComponent<GamePowerLessTipController>();
			UiWidget(PonyHost.NewChild(tmpRoot, "Texture (board)"), Vector3.zero, 520, 400, 200, false);
			foreach (GameSceneId tmpId in new[] { GameSceneId.Dressup, GameSceneId.Race, GameSceneId.Shower, GameSceneId.Hospital })
			{
				PonyHost.NewChild(tmpRoot, GamePowerLessTipController.TipObjectNamePrefix + tmpId).AddComponent<UISprite>().spriteName = "tip_" + tmpId.ToString().ToLower();
			}
			Button(tmpRoot, "Button_GoNow", GameButtonId.Race_Continue, new Vector3(120f, -120f, 0f), 160, 80).GetComponent<UISprite>().depth = 210;
			Button(tmpRoot, "Button_Later", GameButtonId.Race_Back, new Vector3(-120f, -120f, 0f), 160, 80).GetComponent<UISprite>().depth = 210;
			return tmpRoot;
		}

		#endregion

		#region builders

		static GameObject UiRoot(string pName, Vector3 pPosition)
		{
			GameObject tmpRoot = new GameObject(pName);
			tmpRoot.layer = PonyHost.UiLayer;
			tmpRoot.transform.position = pPosition;
			tmpRoot.AddComponent<UIRoot>().manualHeight = 768;
			tmpRoot.transform.localScale = Vector3.one * (2f / 768f);
			return tmpRoot;
		}

		static GameObject UiCamera(GameObject pRoot)
		{
			GameObject tmpCameraObj = PonyHost.NewChild(pRoot, "Camera");
			Camera tmpCamera = tmpCameraObj.AddComponent<Camera>();
			tmpCamera.orthographic = true;
			tmpCamera.orthographicSize = 1f;
			tmpCamera.nearClipPlane = -10f;
			tmpCamera.farClipPlane = 10f;
			tmpCamera.depth = 1f;
			tmpCamera.clearFlags = CameraClearFlags.Depth;
			tmpCamera.cullingMask = 1 << PonyHost.UiLayer;
			UICamera tmpUICamera = tmpCameraObj.AddComponent<UICamera>();
			tmpUICamera.eventReceiverMask = 1 << PonyHost.UiLayer;
			return tmpCameraObj;
		}

		/// <summary>An NGUI button with its sprite, box collider and click sound.</summary>
		public static GameObject Button(GameObject pParent, string pName, GameButtonId pId, Vector3 pPos, int pWidth, int pHeight)
		{
			GameObject tmpButton = PonyHost.NewChild(pParent, pName);
			UiWidget(tmpButton, pPos, pWidth, pHeight, 20, true);
			tmpButton.AddComponent<GameUISpriteIDButton>().buttonId = pId;
			return tmpButton;
		}

		/// <summary>A widget (a sprite, or a texture when pSprite is false) of this size with a box collider.</summary>
		static GameObject UiWidget(GameObject pObj, Vector3 pPos, int pWidth, int pHeight, int pDepth, bool pSprite = true)
		{
			pObj.transform.localPosition = pPos;
			UIWidget tmpWidget = pSprite ? (UIWidget)pObj.AddComponent<UISprite>() : pObj.AddComponent<UITexture>();
			if (pSprite) ((UISprite)tmpWidget).spriteName = pObj.name.ToLower();
			tmpWidget.width = pWidth;
			tmpWidget.height = pHeight;
			tmpWidget.depth = pDepth;
			pObj.AddComponent<BoxCollider>().size = new Vector3(pWidth, pHeight, 1f);
			pObj.AddComponent<UIPlaySound>();
			return pObj;
		}

		static Animation AnimatedBy(GameObject pObj, string pClip, float pLength)
		{
			Animation tmpAnim = pObj.AddComponent<Animation>();
			tmpAnim.playAutomatically = false;
			tmpAnim.clip = NewClip(pClip, pLength, WrapMode.Once);
			tmpAnim.AddClip(tmpAnim.clip, pClip);
			return tmpAnim;
		}

		static AnimationClip NewClip(string pName, float pLength, WrapMode pWrap)
		{
			AnimationClip tmpClip = new AnimationClip();
			tmpClip.name = pName;
			tmpClip.length = pLength;
			tmpClip.wrapMode = pWrap;
			return tmpClip;
		}

		static AudioClip Clip(string pName)
		{
			return AudioClip.Create(pName, 44100, 1, 44100, false);
		}

		#endregion
	}
}
