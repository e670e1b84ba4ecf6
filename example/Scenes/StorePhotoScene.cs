// The Unity host's part: the objects that the scene and prefab files would hold for this area, registered with the engine stand-in.
// The prefabs "scene_manager_store", "scene_manager_photo", "common_mini_store", "common_scene_lock_mask" and "common_screenshot_capture".
using RenreRia.GlobalCommon;
using UnityEngine;

namespace PonyExample
{
	/// <summary>
	/// Builds each prefab of this area in code, as objects with their components and fields set,
	/// and hands it to Host under its prefab name.
	/// </summary>
	public static class StorePhotoScene
	{
		/// <summary>Depth of the popups that show over the screen mask (the mask is 1000).</summary>
		const int PopupDepth = 1100;

		/// <summary>
		/// Every call builds a new set of objects, because each builder creates fresh GameObjects.
		/// </summary>
		public static void Register()
		{
			Host.BuildingPrefabs = true;
			// The finally block clears BuildingPrefabs even when a builder or a registration
			// throws.
			try
			{
				Host.RegisterPrefab("scene_manager_store", StoreSceneManager());
				Host.RegisterPrefab("scene_manager_photo", PhotoSceneManager());
				Host.RegisterPrefab("common_mini_store", MiniStore());
				Host.RegisterPrefab("common_scene_lock_mask", SceneLockMask());
				Host.RegisterPrefab("common_screenshot_capture", ScreenshotCapture());
			}
			finally
			{
				Host.BuildingPrefabs = false;
			}
		}

		#region store

		/// <summary>"scene_manager_store": GameStoreSceneManager with its UI, its product item and the purchase process.</summary>
		static GameObject StoreSceneManager()
		{
			GameObject tmpManager = new GameObject("scene_manager_store");
			GameStoreSceneManager tmpScene = tmpManager.AddComponent<GameStoreSceneManager>();
			tmpScene.uiRootObjectPrefab = StoreUi();
			tmpScene.uiDressStoreUIAtlasResourceName = "store_ui_atlas";
			// A small item is 240 by 120 at depth 100, so its labels sit at y = -40 and +40 (120 /
			// 3), at depth 101.
			tmpScene.uiDressStoreProductSmallItemObjectPrefab = ProductItem("StoreProductItem - Small", 240, 120, 100);
			// Each call to ProductPurchase makes a new object, so the store and the mini store
			// each hold their own purchase object.
			tmpScene.storeProductPurchaseObjectPrefab = ProductPurchase();
			return tmpManager;
		}

		/// <summary>The store's UI: Back, Map, Restore, the debug GodMode button and the three product grids.</summary>
		static GameObject StoreUi()
		{
			GameObject tmpUi = UiObject("UI Root (2D) - Store");
			tmpUi.AddComponent<UIPanel>();
			// The board is a texture (pSprite is false), 900 by 600 at depth 10, under the buttons
			// at depth 60. Widget also gives it a collider and a UIPlaySound.
			Widget(PonyHost.NewChild(tmpUi, "Sprite_StoreBoard"), Vector3.zero, 900, 600, 10, false);
			Button(tmpUi, "Button_Back", GameButtonId.Common_Back, new Vector3(-440f, 300f, 0f), 60);
			Button(tmpUi, "Button_Map", GameButtonId.Common_Map, new Vector3(-440f, 300f, 0f), 60);
			Button(tmpUi, "Button_Restore", GameButtonId.Store_Restore, new Vector3(440f, 300f, 0f), 60);
			Button(tmpUi, "Button_GodMode", GameButtonId.Store_GodMode, new Vector3(440f, -300f, 0f), 60);
			foreach (string tmpName in new[] { "Grid_SmallUp", "Grid_SmallMiddle", "Grid_SmallDown" })
			{
				GameObject tmpGrid = PonyHost.NewChild(tmpUi, tmpName);
				// The y value is picked by the name's suffix: "Up" gives 150, "Down" gives -150,
				// and "Middle" falls through to 0.
				tmpGrid.transform.localPosition = new Vector3(0f, tmpName.EndsWith("Up") ? 150f : tmpName.EndsWith("Down") ? -150f : 0f, 0f);
				UIGrid tmpGridComp = tmpGrid.AddComponent<UIGrid>();
				// A cell of 260 by 140 leaves 20 units between the 240 by 120 small items.
				tmpGridComp.cellWidth = 260f;
				tmpGridComp.cellHeight = 140f;
				tmpGridComp.pivot = UIWidget.Pivot.Center;
			}
			return tmpUi;
		}

		/// <summary>A product button: its sprite, price and title labels.</summary>
		static GameObject ProductItem(string pName, int pWidth, int pHeight, int pDepth)
		{
			GameObject tmpItem = UiObject(pName);
			// The cast holds because pSprite true makes Widget add a UISprite. The sprite name
			// becomes the lowercased object name.
			UISprite tmpSprite = (UISprite)Widget(tmpItem, Vector3.zero, pWidth, pHeight, pDepth, true);
			GameUIStoreProductSpriteButton tmpButton = tmpItem.AddComponent<GameUIStoreProductSpriteButton>();
			tmpButton.target = tmpSprite;
			// pHeight / 3f is float division; for a height of 200 the labels sit about 66.7 units
			// below and above the centre.
			tmpButton.priceLabel = Label(tmpItem, "Label_Price", new Vector3(0f, -pHeight / 3f, 0f), pDepth + 1);
			tmpButton.titleLabel = Label(tmpItem, "Label_Title", new Vector3(0f, pHeight / 3f, 0f), pDepth + 1);
			return tmpItem;
		}

		/// <summary>The purchase process (no preview popup: no product has a preview texture).</summary>
		static GameObject ProductPurchase()
		{
			GameObject tmpPurchase = new GameObject("StoreProductPurchase");
			tmpPurchase.AddComponent<GameStoreProductPurchase>();
			return tmpPurchase;
		}

		/// <summary>"common_mini_store": GameMiniStoreManager with its popup (Close, Shop, the full and the single unlock).</summary>
		static GameObject MiniStore()
		{
			GameObject tmpManager = new GameObject("common_mini_store");
			GameMiniStoreManager tmpMiniStore = tmpManager.AddComponent<GameMiniStoreManager>();
			tmpMiniStore.uiMiniStoreUIAtlasResourceName = "ministore_ui_atlas";
			tmpMiniStore.storeProductPurchaseObjectPrefab = ProductPurchase();

			GameObject tmpPopup = UiObject("UI - MiniStore");
			tmpPopup.AddComponent<TallenorUITransitionPlayer>();
			// The board is at depth 1100 and the buttons and items at 1110, so the controls draw
			// above the board.
			Widget(PonyHost.NewChild(tmpPopup, "Sprite_Board"), Vector3.zero, 700, 480, PopupDepth, false);
			Button(tmpPopup, "Button_Close", GameButtonId.Store_Close, new Vector3(320f, 210f, 0f), PopupDepth + 10);
			Button(tmpPopup, "Button_Shop", GameButtonId.Store_Shop, new Vector3(0f, -190f, 0f), PopupDepth + 10);
			// ProductItem builds a root object, so it is parented under the popup first and then
			// given a position relative to the popup.
			GameObject tmpFull = ProductItem("Button_UnlockFull", 240, 200, PopupDepth + 10);
			tmpFull.transform.SetParent(tmpPopup.transform, false);
			tmpFull.transform.localPosition = new Vector3(-160f, 20f, 0f);
			// The two unlock items mirror each other at x = -160 and x = +160, with the same size
			// and depth.
			GameObject tmpSingle = ProductItem("Button_UnlockSingle", 240, 200, PopupDepth + 10);
			tmpSingle.transform.SetParent(tmpPopup.transform, false);
			tmpSingle.transform.localPosition = new Vector3(160f, 20f, 0f);
			// The popup is not parented under the manager; the manager reaches it only through
			// this field.
			tmpMiniStore.uiMiniStoreObjectPrefab = tmpPopup;
			return tmpManager;
		}

		/// <summary>"common_scene_lock_mask": GameSceneLockMask with its screen (Unlock it, Map, the remaining-time label).</summary>
		static GameObject SceneLockMask()
		{
			GameObject tmpManager = new GameObject("common_scene_lock_mask");
			GameSceneLockMask tmpLock = tmpManager.AddComponent<GameSceneLockMask>();

			GameObject tmpMask = UiObject("UI - Scene Lock Mask");
			// The lock image is a texture that sits above the centre, with Unlock it below it at y
			// = -160.
			Widget(PonyHost.NewChild(tmpMask, "Sprite_Lock"), new Vector3(0f, 60f, 0f), 300, 300, PopupDepth, false);
			Button(tmpMask, "Button_UnlockIt", GameButtonId.SceneLock_UnlockIt, new Vector3(0f, -160f, 0f), PopupDepth + 10);
			Button(tmpMask, "Button_Map", GameButtonId.Common_Map, new Vector3(-440f, 300f, 0f), PopupDepth + 10);
			// Button returns its object, so the time label can be nested under this button, one
			// depth step above it.
			GameObject tmpLeftTime = Button(tmpMask, "Button_LeftTime", GameButtonId.SceneLock_LeftTime, new Vector3(0f, 250f, 0f), PopupDepth + 10);
			Label(tmpLeftTime, "Label_LeftTime", Vector3.zero, PopupDepth + 11);
			tmpLock.lockMaskObjectPrefab = tmpMask;
			return tmpManager;
		}

		#endregion

		#region photo

		/// <summary>"scene_manager_photo": GamePhotoSceneManager with its UI, the background image object, the camera shaders and the switch sound.</summary>
		static GameObject PhotoSceneManager()
		{
			GameObject tmpManager = new GameObject("scene_manager_photo");
			GamePhotoSceneManager tmpScene = tmpManager.AddComponent<GamePhotoSceneManager>();
			tmpScene.uiRootObjectPrefab = PhotoUi();
			// The background gets only a UITexture. It is not made through UiObject, so its layer
			// is not set to the UI layer.
			GameObject tmpBackground = new GameObject("Background");
			tmpBackground.AddComponent<UITexture>();
			tmpScene.sceneBackgroundObjectPrefab = tmpBackground;
			tmpScene.backCameraShader = Shader.Find("Unlit/Texture");
			tmpScene.frontCameraShader = Shader.Find("Unlit/Texture (Mirrored)");
			// 22050 mono samples at 44100 Hz, which is a clip half a second long.
			tmpScene.switchBackgroundAudio = AudioClip.Create("pony_audio_switch_background", 22050, 1, 44100, false);
			return tmpManager;
		}

		/// <summary>The photo UI: Back, Store, image/camera mode, camera switch, album, effect, shoot, previous/next, the move tip and the focus effect.</summary>
		static GameObject PhotoUi()
		{
			GameObject tmpUi = UiObject("UI Root (2D) - Photo");
			tmpUi.AddComponent<UIPanel>();
			Button(tmpUi, "Button_Back", GameButtonId.Common_Back, new Vector3(-440f, 300f, 0f), 60);
			Button(tmpUi, "Button_Store", GameButtonId.Common_Store, new Vector3(-320f, 300f, 0f), 60);
			GameObject tmpMode = PonyHost.NewChild(tmpUi, "Button_ModeSwitch");
			// The mode button's sprite name comes from its object name, "button_modeswitch". The
			// switch button component then sets its own id, sprite data and start state on top of
			// that.
			Widget(tmpMode, new Vector3(440f, 300f, 0f), 100, 100, 60, true);
			GameUISwitchSpriteIDButton tmpModeButton = tmpMode.AddComponent<GameUISwitchSpriteIDButton>();
			tmpModeButton.buttonId = GameButtonId.Photo_ModeSwitch;
			tmpModeButton.contentData = new TallenorUISwitchSpriteButtonData("photo_mode_image", "", "photo_mode_camera", "");
			tmpModeButton.isOn = true;
			Button(tmpUi, "Button_CameraSwitch", GameButtonId.Photo_CameraSwitch, new Vector3(320f, 300f, 0f), 60);
			// Button returns its GameObject, so the tag can be set on the same line.
			Button(tmpUi, "Button_ImageAlbum", GameButtonId.Photo_ImageAlbum, new Vector3(440f, 170f, 0f), 60).tag = "Pick_Image_Btn";
			Button(tmpUi, "Button_ImagePrev", GameButtonId.Photo_ImagePrev, new Vector3(-440f, 0f, 0f), 60);
			Button(tmpUi, "Button_ImageNext", GameButtonId.Photo_ImageNext, new Vector3(440f, 0f, 0f), 60);
			Button(tmpUi, "Button_Effect", GameButtonId.Common_Effect, new Vector3(440f, -170f, 0f), 60);
			Button(tmpUi, "Button_Shoot", GameButtonId.Common_Shoot, new Vector3(440f, -300f, 0f), 60);

			// The tips sprite is not built through Widget, so it has no size, collider or click
			// sound.
			GameObject tmpTips = PonyHost.NewChild(tmpUi, "Sprite_MoveBackgroundTips");
			tmpTips.tag = "Tips_MoveBackground";
			tmpTips.transform.localPosition = new Vector3(0f, -250f, 0f);
			tmpTips.AddComponent<UISprite>().spriteName = "photo_tips_move_background";

			GameObject tmpFocus = PonyHost.NewChild(tmpUi, "Sprite_FocusEffect");
			tmpFocus.tag = "Photo_Focus_Effect";
			tmpFocus.AddComponent<UISprite>().spriteName = "photo_focus";
			// Scales from 1.5 to 1 over 0.3 s. The tween starts disabled, so it runs only when it
			// is turned on.
			TweenScale tmpTween = tmpFocus.AddComponent<TweenScale>();
			tmpTween.from = Vector3.one * 1.5f;
			tmpTween.to = Vector3.one;
			tmpTween.duration = 0.3f;
			tmpTween.enabled = false;
			return tmpUi;
		}

		/// <summary>"common_screenshot_capture": GameScreenshotCapture with its flash clip, shutter sound and preview popup.</summary>
		static GameObject ScreenshotCapture()
		{
			GameObject tmpCapture = new GameObject("common_screenshot_capture");
			// The flash clip is 0.3 s long and holds no curves. It is added under its own name,
			// and playAutomatically is false, so it plays only when asked.
			Animation tmpAnim = tmpCapture.AddComponent<Animation>();
			tmpAnim.playAutomatically = false;
			AnimationClip tmpFlash = new AnimationClip();
			tmpFlash.name = "ScreenshotCapture_Flash";
			tmpFlash.length = 0.3f;
			tmpAnim.AddClip(tmpFlash, tmpFlash.name);
			tmpCapture.AddComponent<AudioSource>().playOnAwake = false;
			GameScreenshotCapture tmpScript = tmpCapture.AddComponent<GameScreenshotCapture>();
			tmpScript.captureSound = AudioClip.Create("pony_audio_camera_shutter", 22050, 1, 44100, false);
			// A 4 by 4 texture is handed to the capture script as its flash texture.
			tmpScript.flashTexture = new Texture2D(4, 4);

			GameObject tmpPopup = UiObject("UI - Photo Preview");
			tmpPopup.AddComponent<TallenorUITransitionPlayer>();
			GameObject tmpPhoto = PonyHost.NewChild(tmpPopup, "Texture_Photo");
			// The photo texture is set up directly, not through Widget, so it has no collider or
			// click sound. Its 640 by 480 size is at PopupDepth.
			UITexture tmpTexture = tmpPhoto.AddComponent<UITexture>();
			tmpTexture.width = 640;
			tmpTexture.height = 480;
			tmpTexture.depth = PopupDepth;
			tmpPhoto.AddComponent<GameUIPopupPhotoContent>();
			tmpScript.previewPopupObjectPrefab = tmpPopup;
			return tmpCapture;
		}

		#endregion

		#region builders

		/// <summary>
		/// Makes a root object on PonyHost.UiLayer. Children are made with PonyHost.NewChild
		/// instead.
		/// </summary>
		static GameObject UiObject(string pName)
		{
			GameObject tmpObj = new GameObject(pName);
			tmpObj.layer = PonyHost.UiLayer;
			return tmpObj;
		}

		/// <summary>An NGUI button with its sprite, box collider and click sound.</summary>
		static GameObject Button(GameObject pParent, string pName, GameButtonId pId, Vector3 pPos, int pDepth)
		{
			GameObject tmpButton = PonyHost.NewChild(pParent, pName);
			// Every button is a 100 by 100 sprite whose sprite name is its lowercased object name;
			// for example, "Button_Back" gives "button_back".
			Widget(tmpButton, pPos, 100, 100, pDepth, true);
			tmpButton.AddComponent<GameUISpriteIDButton>().buttonId = pId;
			return tmpButton;
		}

		/// <summary>A sprite (or a texture) of this size with a box collider and a click sound.</summary>
		static UIWidget Widget(GameObject pObj, Vector3 pPos, int pWidth, int pHeight, int pDepth, bool pSprite)
		{
			pObj.transform.localPosition = pPos;
			// pSprite picks a UISprite, which gets a sprite name, or a UITexture, which does not.
			// In either case the size, depth, collider and sound are set the same way.
			UIWidget tmpWidget = pSprite ? (UIWidget)pObj.AddComponent<UISprite>() : pObj.AddComponent<UITexture>();
			if (pSprite) ((UISprite)tmpWidget).spriteName = pObj.name.ToLower();
			tmpWidget.width = pWidth;
			tmpWidget.height = pHeight;
			tmpWidget.depth = pDepth;
			// The collider matches the widget's width and height and is 1 unit deep.
			pObj.AddComponent<BoxCollider>().size = new Vector3(pWidth, pHeight, 1f);
			pObj.AddComponent<UIPlaySound>();
			return tmpWidget;
		}

		/// <summary>
		/// Labels get a position and a depth only, with no size, collider or sound.
		/// </summary>
		static UILabel Label(GameObject pParent, string pName, Vector3 pPos, int pDepth)
		{
			GameObject tmpObj = PonyHost.NewChild(pParent, pName);
			tmpObj.transform.localPosition = pPos;
			UILabel tmpLabel = tmpObj.AddComponent<UILabel>();
			tmpLabel.depth = pDepth;
			return tmpLabel;
		}

		#endregion
	}
}
