// The Unity host's part: the objects that the scene and prefab files would hold for this area, registered with the engine stand-in.
// The dress-up scene manager prefab ("scene_manager_dressup") with its UI, background, button and effect prefabs and the
// dress UI atlas, and the two makeup test levels (TestMakeupController; TestMakeupScene under TestMainController).
using System.Collections.Generic;
using RenreRia.GlobalCommon;
using RenreRia.MakeupSalon;
using UnityEngine;

namespace PonyExample
{
	/// <summary>
	/// Register builds the dress-up manager prefab and every template it points at, each registered
	/// with the host under a path; RegisterMakeupLevels adds the two makeup test levels, which
	/// Program's makeup mode loads starting at index 0.
	/// </summary>
	public static class DressScene
	{
		/// <summary>
		/// Used both as the manager object's name and as the key it is registered under.
		/// </summary>
		public const string ManagerPrefabPath = "scene_manager_dressup";
		public const string UIAtlasPath = "uiatlas_makeup_dressup";
		/// <summary>
		/// Names the one sprite the atlas lists; the colour slider's background draws it.
		/// </summary>
		public const string PaletteSprite = "color/dressup_color_slider_default";
		/// <summary>
		/// One name serves as the texture's name, its asset key and the manager's
		/// backgroundResourceName, so all three always match.
		/// </summary>
		public const string BackgroundResource = "bg_dressup";
		public const string MakeupLevel = "TestMakeup";
		public const string MakeupSceneLevel = "TestMakeupScene";

		/// <summary>Layer of the NGUI objects (the UI camera's culling mask takes it).</summary>
		public static int UiLayer = PonyHost.UiLayer;

		/// <summary>Registers the dress-up scene manager prefab and what it loads.</summary>
		public static void Register()
		{
			// The earlier flag value is put back in the finally block, so a caller that had
			// already set it keeps it, and a throw while building does not leave it set.
			bool tmpWasBuilding = Host.BuildingPrefabs;
			Host.BuildingPrefabs = true;
			try
			{
				RegisterAtlas();
				Texture2D tmpBackground = new Texture2D(1024, 768);
				tmpBackground.name = BackgroundResource;
				Host.RegisterAsset(BackgroundResource, tmpBackground);

				GameObject tmpManager = new GameObject(ManagerPrefabPath);
				GameDressSceneManager tmpDress = tmpManager.AddComponent<GameDressSceneManager>();
				tmpDress.backgroundResourceName = BackgroundResource;
				// Template registers each object under its path and returns that same object, so
				// the manager's fields hold exactly the instances the host has registered.
				tmpDress.uiRootObjectPrefab = Template("Prefabs/Dressup/ui_root_dressup", BuildUIRoot());
				tmpDress.sceneBackgroundObjectPrefab = Template("Prefabs/Dressup/background_dressup", BuildBackground());
				tmpDress.uiCategoryButtonObjectPrefab = Template("Prefabs/Dressup/button_dress_category", BuildCategoryButton());
				// One effect object is shared three ways: it is registered as its own template,
				// handed to the icon button's GameUnlockItemController, and set as the manager's
				// UnlockEffectObjectPrefab.
				GameObject tmpUnlockEffect = Template("Prefabs/Dressup/effect_unlock_item", BuildEffect("effect_unlock_item"));
				tmpDress.uiIconItemObjectPrefab = Template("Prefabs/Dressup/button_dress_icon", BuildIconButton("Button - DressIcon", tmpUnlockEffect));
				// Passing null gives the clear button the "dressup_btn_clear" sprite and no
				// GameUnlockItemController (see BuildIconButton).
				tmpDress.uiIconClearItemObjectPrefab = Template("Prefabs/Dressup/button_dress_icon_clear", BuildIconButton("Button - DressIconClear", null));
				tmpDress.UnlockEffectObjectPrefab = tmpUnlockEffect;
				Host.RegisterPrefab(ManagerPrefabPath, tmpManager);
			}
			finally
			{
				Host.BuildingPrefabs = tmpWasBuilding;
			}
		}

		static GameObject Template(string pPath, GameObject pGo)
		{
			Host.RegisterPrefab(pPath, pGo);
			return pGo;
		}

		/// <summary>
		/// The child takes its parent's layer, so everything built under the UI root stays on
		/// UiLayer; localPosition is set after parenting, so the value given is the final local
		/// offset.
		/// </summary>
		static GameObject Child(GameObject pParent, string pName, Vector3 pLocalPos)
		{
			GameObject tmpGo = new GameObject(pName);
			tmpGo.layer = pParent.layer;
			tmpGo.transform.parent = pParent.transform;
			tmpGo.transform.localPosition = pLocalPos;
			return tmpGo;
		}

		static UISprite Sprite(GameObject pGo, string pSpriteName, int pWidth, int pHeight, int pDepth)
		{
			UISprite tmpSprite = pGo.AddComponent<UISprite>();
			tmpSprite.spriteName = pSpriteName;
			tmpSprite.width = pWidth;
			tmpSprite.height = pHeight;
			tmpSprite.depth = pDepth;
			return tmpSprite;
		}

		static BoxCollider Box(GameObject pGo, float pWidth, float pHeight)
		{
			BoxCollider tmpBox = pGo.AddComponent<BoxCollider>();
			// Colliders get zero depth; only width and height matter for these flat widgets.
			tmpBox.size = new Vector3(pWidth, pHeight, 0f);
			return tmpBox;
		}

		/// <summary>The dress UI atlas: any sprite, and the colour slider's palette (a hue strip) at the top of its texture.</summary>
		static void RegisterAtlas()
		{
			// Each column x is filled with HueColor(x / 256), so every row holds the same hue
			// strip; e.g. column 128 gives pAt 0.5, tmpH 3, tmpX 1, which is cyan (0, 1, 1).
			Texture2D tmpTexture = new Texture2D(256, 64);
			tmpTexture.name = UIAtlasPath;
			for (int x = 0; x < 256; x++)
			{
				Color tmpColor = HueColor(x / 256f);
				for (int y = 0; y < 64; y++)
				{
					tmpTexture.SetPixel(x, y, tmpColor);
				}
			}
			tmpTexture.Apply();
			Material tmpMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
			tmpMaterial.mainTexture = tmpTexture;
			GameObject tmpGo = new GameObject(UIAtlasPath);
			UIAtlas tmpAtlas = tmpGo.AddComponent<UIAtlas>();
			tmpAtlas.spriteMaterial = tmpMaterial;
			// The palette sprite spans the full 256-pixel width and 16 of the 64 rows; because all
			// rows are identical, any 16-row band shows the same strip.
			tmpAtlas.spriteList = new List<UISpriteData> { new UISpriteData { name = PaletteSprite, x = 0, y = 0, width = 256, height = 16 } };
			Host.RegisterPrefab(UIAtlasPath, tmpGo);
			// The same atlas object is registered under the plain name and the "_1x" and "_4x"
			// names, so a lookup by any of them gets one shared atlas.
			Host.RegisterPrefab(UIAtlasPath + "_1x", tmpGo);
			Host.RegisterPrefab(UIAtlasPath + "_4x", tmpGo);
		}

		/// <summary>Colour of the palette at 0..1 along its strip.</summary>
		public static Color HueColor(float pAt)
		{
			// tmpH splits 0..1 into six segments, and tmpX ramps up or down linearly inside each;
			// e.g. pAt 0.1 gives tmpH 0.6 and tmpX 0.6, so the colour is (1, 0.6, 0); pAt 1 gives
			// tmpH 6, which falls through to the last branch with tmpX 0, red again, like pAt 0.
			float tmpH = pAt * 6f;
			float tmpX = 1f - Mathf.Abs(tmpH % 2f - 1f);
			if (tmpH < 1f) return new Color(1f, tmpX, 0f, 1f);
			if (tmpH < 2f) return new Color(tmpX, 1f, 0f, 1f);
			if (tmpH < 3f) return new Color(0f, 1f, tmpX, 1f);
			if (tmpH < 4f) return new Color(0f, tmpX, 1f, 1f);
			if (tmpH < 5f) return new Color(tmpX, 0f, 1f, 1f);
			return new Color(1f, 0f, tmpX, 1f);
		}

		/// <summary>The dress UI: category panel (left), icon panel (right), colour slider (bottom), Back and Next.</summary>
		static GameObject BuildUIRoot()
		{
			// Children made with Child inherit this layer. Category buttons and icon buttons set
			// it themselves, because they are built as separate templates.
			GameObject tmpRoot = new GameObject("UI Root (2D) - Dress");
			tmpRoot.layer = UiLayer;

			GameObject tmpCategory = Child(tmpRoot, "Panel - DressCategory", new Vector3(-440f, 340f, 0f));
			tmpCategory.AddComponent<TallenorUITransitionPlayer>();
			GameObject tmpCategoryView = Child(tmpCategory, "Scroll View - DressCategory", Vector3.zero);
			tmpCategoryView.tag = "UIPanel_DressCategory";
			UIPanel tmpCategoryPanel = tmpCategoryView.AddComponent<UIPanel>();
			tmpCategoryPanel.depth = 2;
			// In NGUI the clip region is centre x and y followed by width and height: here 260 by
			// 720, centred 65 right of and 300 below the view.
			tmpCategoryPanel.baseClipRegion = new Vector4(65f, -300f, 260f, 720f);
			UIGrid tmpCategoryGrid = Child(tmpCategoryView, "Grid", Vector3.zero).AddComponent<UIGrid>();
			// Two columns of 130 by 110 cells, which leaves 10 pixels of spacing across each 120
			// by 110 category button.
			tmpCategoryGrid.maxPerLine = 2;
			tmpCategoryGrid.cellWidth = 130f;
			tmpCategoryGrid.cellHeight = 110f;

			GameObject tmpIconView = Child(tmpRoot, "Scroll View - DressIcon", new Vector3(290f, 300f, 0f));
			tmpIconView.tag = "UIPanel_DressIcon";
			UIPanel tmpIconPanel = tmpIconView.AddComponent<UIPanel>();
			tmpIconPanel.depth = 3;
			tmpIconPanel.baseClipRegion = new Vector4(100f, -300f, 420f, 680f);
			tmpIconView.AddComponent<TallenorUITransitionPlayer>();
			UIScrollView tmpScroll = tmpIconView.AddComponent<UIScrollView>();
			tmpScroll.movement = UIScrollView.Movement.Vertical;
			UIGrid tmpIconGrid = Child(tmpIconView, "Grid", Vector3.zero).AddComponent<UIGrid>();
			tmpIconGrid.maxPerLine = 2;
			// Cells of 200 by 150 fit the 180 by 140 icon button and its 190 by 150 selection
			// sprite.
			tmpIconGrid.cellWidth = 200f;
			tmpIconGrid.cellHeight = 150f;

			GameObject tmpSlider = Child(tmpRoot, "Slider - DressColor", new Vector3(-128f, -330f, 0f));
			tmpSlider.tag = "DressColorSlider";
			// The frame (272 wide, depth 4) sits under the palette (256 wide, depth 5), which is
			// offset 128 to the right; the thumbs draw on top at depth 6.
			Sprite(tmpSlider, "dressup_color_slider_frame", 272, 32, 4);
			GameObject tmpSliderBg = Child(tmpSlider, "Background", new Vector3(128f, 0f, 0f));
			UISprite tmpPalette = Sprite(tmpSliderBg, PaletteSprite, 256, 16, 5);
			// The collider is 48 high around a 16-high strip, which gives a taller area to touch.
			Box(tmpSliderBg, 256f, 48f);
			GameObject tmpThumb = Child(tmpSlider, "Thumb", Vector3.zero);
			Sprite(tmpThumb, "dressup_color_slider_thumb", 40, 40, 6);
			// Only the plain thumb is given to UISlider, and it starts hidden; the default thumb
			// is a separate object that is left active.
			tmpThumb.SetActive(false);
			GameObject tmpThumbDefault = Child(tmpSlider, "Thumb-Default", Vector3.zero);
			Sprite(tmpThumbDefault, "dressup_color_slider_thumb_default", 40, 40, 6);
			UISlider tmpBar = tmpSlider.AddComponent<UISlider>();
			tmpBar.backgroundWidget = tmpPalette;
			tmpBar.thumb = tmpThumb.transform;
			tmpBar.fillDirection = UIProgressBar.FillDirection.LeftToRight;

			// Back and Next sit in the bottom corners, level with the colour slider at y -330.
			IdButton(tmpRoot, "Button - Back", GameButtonId.Common_Back, "btn_back", new Vector3(-440f, -330f, 0f));
			IdButton(tmpRoot, "Button - Next", GameButtonId.Common_Next, "btn_next", new Vector3(440f, -330f, 0f));
			return tmpRoot;
		}

		static void IdButton(GameObject pParent, string pName, GameButtonId pId, string pSprite, Vector3 pPos)
		{
			GameObject tmpGo = Child(pParent, pName, pPos);
			GameUISpriteIDButton tmpButton = tmpGo.AddComponent<GameUISpriteIDButton>();
			// The pressed sprite name is left empty; the sprite and the collider are both 120 by
			// 120.
			tmpButton.target = Sprite(tmpGo, pSprite, 120, 120, 10);
			tmpButton.contentData = new TallenorUISpriteButtonData(pSprite, string.Empty);
			tmpButton.buttonId = pId;
			Box(tmpGo, 120f, 120f);
		}

		static GameObject BuildBackground()
		{
			GameObject tmpGo = new GameObject("Background - Dress");
			tmpGo.AddComponent<UITexture>();
			return tmpGo;
		}

		static GameObject BuildCategoryButton()
		{
			GameObject tmpGo = new GameObject("Button - DressCategory");
			tmpGo.layer = UiLayer;
			UISprite tmpFrame = Sprite(tmpGo, "dressup_btn_kind_frame", 120, 110, 20);
			GameObject tmpIcon = Child(tmpGo, "Sprite - Icon", Vector3.zero);
			// The icon sprite starts with no name and draws above the frame (depth 21 over 20);
			// all three of the button's content names are empty.
			UISprite tmpIconSprite = Sprite(tmpIcon, string.Empty, 100, 100, 21);
			GameUIDressCategoryFrameSpriteButton tmpButton = tmpGo.AddComponent<GameUIDressCategoryFrameSpriteButton>();
			tmpButton.target = tmpIconSprite;
			tmpButton.frameTarget = tmpFrame;
			tmpButton.contentData = new TallenorUIFrameSpriteButtonData(string.Empty, string.Empty, string.Empty);
			Box(tmpGo, 120f, 110f);
			return tmpGo;
		}

		static GameObject BuildIconButton(string pName, GameObject pUnlockEffect)
		{
			GameObject tmpGo = new GameObject(pName);
			tmpGo.layer = UiLayer;
			// pUnlockEffect doubles as the mode switch: null gives the clear button with its fixed
			// sprite, and otherwise the sprite name is left empty.
			UISprite tmpTarget = Sprite(tmpGo, pUnlockEffect == null ? "dressup_btn_clear" : string.Empty, 180, 140, 30);
			GameUIDressIconSpriteButton tmpButton = tmpGo.AddComponent<GameUIDressIconSpriteButton>();
			tmpButton.target = tmpTarget;
			tmpButton.contentData = new TallenorUISpriteButtonData(string.Empty, string.Empty);
			// The overlay depths put the selection under the icon (29 under 30). Lock and get-free
			// share the lower-right spot at depth 32, and "new" sits at the upper right at 33; all
			// four start hidden.
			tmpButton.selectTarget = Sprite(Child(tmpGo, "Sprite - Select", Vector3.zero), "dressup_icon_selected", 190, 150, 29);
			tmpButton.lockTarget = Sprite(Child(tmpGo, "Sprite - Lock", new Vector3(60f, -45f, 0f)), "dressup_icon_lock", 40, 40, 32);
			tmpButton.getFreeTarget = Sprite(Child(tmpGo, "Sprite - GetFree", new Vector3(60f, -45f, 0f)), "dressup_icon_getfree", 60, 40, 32);
			tmpButton.newTarget = Sprite(Child(tmpGo, "Sprite - New", new Vector3(60f, 45f, 0f)), "dressup_icon_new", 50, 30, 33);
			tmpButton.selectTarget.gameObject.SetActive(false);
			tmpButton.lockTarget.gameObject.SetActive(false);
			tmpButton.getFreeTarget.gameObject.SetActive(false);
			tmpButton.newTarget.gameObject.SetActive(false);
			Box(tmpGo, 180f, 140f);
			if (pUnlockEffect != null)
			{
				tmpGo.AddComponent<GameUnlockItemController>().unlockEffectObjectPrefab = pUnlockEffect;
			}
			return tmpGo;
		}

		static GameObject BuildEffect(string pName)
		{
			GameObject tmpGo = new GameObject(pName);
			ParticleSystem tmpParticles = tmpGo.AddComponent<ParticleSystem>();
			// A one-shot particle system lasting one second, with an audio source; neither plays
			// on awake.
			tmpParticles.playOnAwake = false;
			tmpParticles.loop = false;
			tmpParticles.duration = 1f;
			tmpGo.AddComponent<AudioSource>().playOnAwake = false;
			return tmpGo;
		}

		#region makeup test levels

		/// <summary>Registers the two makeup test scenes as levels 0 and 1 (the developer build's level list).</summary>
		public static void RegisterMakeupLevels()
		{
			// The level indices follow the order shown here; Program's makeup mode loads index 0,
			// which is TestMakeup.
			Host.RegisterLevel(MakeupLevel, 0, BuildMakeupLevel);
			Host.RegisterLevel(MakeupSceneLevel, 1, BuildMakeupSceneLevel);
		}

		static GameObject Camera3D()
		{
			GameObject tmpGo = new GameObject("Main Camera");
			tmpGo.tag = "MainCamera";
			tmpGo.AddComponent<Camera>();
			// The camera is tagged MainCamera and placed 10 units back along z, looking at the
			// origin where the face sits.
			tmpGo.transform.position = new Vector3(0f, 0f, -10f);
			return tmpGo;
		}

		/// <summary>A face to make up: a thin box with a mesh collider, a white canvas material.</summary>
		static GameObject MakeupTarget(Transform pParent)
		{
			GameObject tmpGo = new GameObject("Pony Face");
			tmpGo.transform.parent = pParent;
			Mesh tmpMesh = new Mesh();
			tmpMesh.name = "pony_face";
			// The two vertices are opposite corners of a 4 by 4 by 0.1 extent around the origin;
			// the same mesh is used for both drawing and the collider.
			tmpMesh.vertices = new[] { new Vector3(-2f, -2f, -0.05f), new Vector3(2f, 2f, 0.05f) };
			tmpGo.AddComponent<MeshFilter>().sharedMesh = tmpMesh;
			tmpGo.AddComponent<MeshRenderer>().material = new Material(Shader.Find("TallenorPony/Makeup"));
			tmpGo.AddComponent<MeshCollider>().sharedMesh = tmpMesh;
			return tmpGo;
		}

		static Texture2D Solid(string pName, Color pColor)
		{
			Texture2D tmpTexture = new Texture2D(4, 4);
			tmpTexture.name = pName;
			for (int i = 0; i < 16; i++)
			{
				// i % 4 and i / 4 walk all 16 pixels of the 4 by 4 texture row by row.
				tmpTexture.SetPixel(i % 4, i / 4, pColor);
			}
			tmpTexture.Apply();
			return tmpTexture;
		}

		static TestMakeupController.MakeupStepData Step(TestMakeupController.MakeupStepType pType, int pLayer, Color pColor)
		{
			TestMakeupController.MakeupStepData tmpStep = new TestMakeupController.MakeupStepData();
			tmpStep.stepType = pType;
			tmpStep.stepName = pType.ToString();
			tmpStep.layerId = pLayer;
			// Each step's mask is a solid texture named after its step type, e.g. "pattern_Mask".
			tmpStep.patternMask = Solid("pattern_" + tmpStep.stepName, pColor);
			tmpStep.patternFillMode = TallenorMakeupPattern.FillMode.Tile;
			return tmpStep;
		}

		/// <summary>Level "TestMakeup": TestMakeupController with a face, an eyelash, a showerhead and three steps.</summary>
		public static void BuildMakeupLevel()
		{
			Camera3D();
			GameObject tmpGestures = new GameObject("FingerGestures");
			tmpGestures.AddComponent<FingerGestures>();
			GameObject tmpCharacter = new GameObject("Character Root");
			GameObject tmpFace = MakeupTarget(tmpCharacter.transform);
			GameObject tmpLash = new GameObject("Eyelash");
			tmpLash.transform.parent = tmpCharacter.transform;
			tmpLash.AddComponent<MeshRenderer>().material = new Material(Shader.Find("TallenorPony/Eyelash"));
			GameObject tmpShower = new GameObject("Showerhead");
			// The showerhead sits 2 units in front of the face at the origin, inside its
			// sprayDistance of 5.
			tmpShower.transform.position = new Vector3(0f, 0f, -2f);
			TallenorMakeupShowerhead tmpShowerhead = tmpShower.AddComponent<TallenorMakeupShowerhead>();
			tmpShowerhead.sprayDistance = 5f;

			GameObject tmpGo = new GameObject("Test Makeup");
			TestMakeupController tmpController = tmpGo.AddComponent<TestMakeupController>();
			tmpController.makeupTarget = tmpFace;
			tmpController.eyeLash = tmpLash;
			tmpController.characterRootTrans = tmpCharacter.transform;
			tmpController.showerhead = tmpShowerhead;
			// The three steps use layer ids 0, 1 and 2, in the same order as the array.
			tmpController.makeupStepDatas = new[]
			{
				Step(TestMakeupController.MakeupStepType.Mask, 0, new Color(0.2f, 0.8f, 0.4f, 1f)),
				Step(TestMakeupController.MakeupStepType.EyeShadow, 1, new Color(0.6f, 0.2f, 0.8f, 1f)),
				Step(TestMakeupController.MakeupStepType.LipStick, 2, new Color(0.9f, 0.1f, 0.2f, 1f)),
			};
		}

		/// <summary>Level "TestMakeupScene": TestMainController with its gestures, the scene manager and the face it paints.</summary>
		public static void BuildMakeupSceneLevel()
		{
			Camera3D();
			GameObject tmpGo = new GameObject("Test Main Controller");
			GameObject tmpGestures = new GameObject("FingerGestures");
			// Unlike TestMakeup, the gestures object here is a child of the controller's object
			// rather than a root of its own.
			tmpGestures.transform.parent = tmpGo.transform;
			tmpGestures.AddComponent<FingerGestures>();
			GameObject tmpContent = new GameObject("Scene Content Root");
			GameObject tmpFace = MakeupTarget(tmpContent.transform);
			TestMainController tmpController = tmpGo.AddComponent<TestMainController>();
			tmpController.sceneContentRootTrans = tmpContent.transform;
			tmpController.makeupTarget = tmpFace;
			tmpController.patternMask = Solid("pattern_blush", Color.white);
			// The scene manager goes on its own root object; the controller built here keeps no
			// reference to it.
			new GameObject("Scene Manager - Makeup").AddComponent<TestMakeupScene>();
		}

		#endregion
	}
}
