// The Unity host's part: the objects that the scene and prefab files would hold for this area, registered with the engine stand-in.
// The prefab "scene_manager_hospital" (GameHospitalSceneManager with its UI: tools, checklist, sick spots on the screen, tray,
// plaster plate, X-ray view), the three bone-splice prefabs, and the level "Hospital" (the 3D spots the main camera's rays look for).
using System.Reflection;
using RenreRia.GlobalCommon;
using UnityEngine;

namespace PonyExample
{
	/// <summary>
	/// Register builds everything in one pass. The level builder is passed as a method and not
	/// called here. The scene manager and the splice prefabs are built at once, between raising and
	/// lowering Host.BuildingPrefabs, so every object made on that path is created while the flag
	/// is true.
	/// </summary>
	public static class HospitalScene
	{
		/// <summary>Index of the level "Hospital" in the build settings.</summary>
		public const int LevelIndex = 4;
		/// <summary>The bone-splice prefabs, one per X-ray spot: this name plus 0, 1 or 2.</summary>
		public const string SpliceBonesName = "hospital_splice_bones_";
		/// <summary>Distance between the tool pages of the menu (GameHospitalSceneManager scrolls by 770).</summary>
		public const float PageHeight = 770f;

		/// <summary>The 3D spots of the level: a tool's ray from the main camera must meet one.</summary>
		public static readonly Vector3 InjectionSpot = new Vector3(-0.2f, 0.3f, 0.2f);
		public static readonly Vector3 MouthSpot = new Vector3(0.25f, 0.45f, 0.2f);
		public static readonly Vector3 ChestSpot = new Vector3(0f, 0.3f, 0.2f);
		/// <summary>
		/// There are three X-ray spots, 0.2 apart along x at the same height and depth. Their count
		/// also sets how many XRayCollider spots the level gets, how many splice prefabs are
		/// registered, the size of the manager's spliceBoneResName array and how many lead-shield
		/// sprites the UI draws. Adding a spot here therefore adds all of them together.
		/// </summary>
		public static readonly Vector3[] XRaySpots = { new Vector3(-0.2f, 0.1f, 0.2f), new Vector3(0f, 0.1f, 0.2f), new Vector3(0.2f, 0.1f, 0.2f) };

		/// <summary>The pony's clips that the hospital plays (GameData's hospital animations and the finale's lists).</summary>
		public static readonly string[] PonyClipNames =
		{
			"idle", "cure_idle", "cure_pain01", "cure_pain02", "cure_wash", "cure_recovery", "cure_thermometer", "cure_medicine",
			"dress_01", "dress_02", "dress_04", "dress_05",
		};

		/// <summary>
		/// This is the atlas shared by every sprite built through Sprite. Register creates it
		/// before any prefab builder runs. Sprites made before that would get the field's default
		/// null atlas.
		/// </summary>
		static UIAtlas mAtlas;

		public static void Register()
		{
			// Each hospital clip name is added to the shared pony clip list only if it is not
			// already there, so a name that another area registered stays in the list once.
			foreach (string tmpClip in PonyClipNames)
			{
				if (!MainScene.PonyClips.Contains(tmpClip))
				{
					MainScene.PonyClips.Add(tmpClip);
				}
			}
			// The builder is handed over as a delegate under level index 4, so none of the room's
			// spots exist until it is invoked.
			Host.RegisterLevel("Hospital", LevelIndex, BuildHospitalLevel);
			Host.BuildingPrefabs = true;
			// The finally block lowers BuildingPrefabs even when a builder throws, so the flag
			// never stays raised after Register.
			try
			{
				// The atlas must exist before SceneManager and SpliceBones run, because every
				// Sprite call reads mAtlas at the moment it is made.
				mAtlas = new GameObject("hospital_atlas").AddComponent<UIAtlas>();
				Host.RegisterPrefab("scene_manager_hospital", SceneManager());
				// Each prefab is named SpliceBonesName plus the loop index, giving
				// "hospital_splice_bones_0", "_1" and "_2" for three spots. These are the same
				// strings that SceneManager writes into spliceBoneResName, so the two loops must
				// keep the same naming.
				for (int i = 0; i < XRaySpots.Length; i++)
				{
					Host.RegisterPrefab(SpliceBonesName + i, SpliceBones(i));
				}
			}
			finally
			{
				Host.BuildingPrefabs = false;
			}
		}

		#region level

		/// <summary>The level "Hospital": the sick spots on the pony that the main camera's rays meet (injection, mouth, chest, X-ray spots).</summary>
		public static void BuildHospitalLevel()
		{
			// The room root holds six colliders with three X-ray spots: injection, thermometer at
			// the mouth, echometer at the chest, and one per X-ray spot.
			GameObject tmpRoom = new GameObject("HospitalRoom");
			Spot(tmpRoom, "InjectionCheck", GameHospitalSickType.Injection, InjectionSpot);
			Spot(tmpRoom, "ThermometerCheck", GameHospitalSickType.ThermometerCheck, MouthSpot);
			Spot(tmpRoom, "EchometerCheck", GameHospitalSickType.EchometerCheck, ChestSpot);
			for (int i = 0; i < XRaySpots.Length; i++)
			{
				// All X-ray colliders share the XRayCheck type. Only the index suffix in the name
				// tells them apart, and that index matches the splice prefab with the same number.
				Spot(tmpRoom, "XRayCollider" + i, GameHospitalSickType.XRayCheck, XRaySpots[i]);
			}
		}

		static void Spot(GameObject pRoom, string pName, GameHospitalSickType pType, Vector3 pPos)
		{
			// Child resets rotation and scale, so the spot's cube is axis-aligned with unit scale
			// under the room root.
			GameObject tmpSpot = Child(pRoom, pName, pPos);
			// The box is 0.08 on a side and centred on the spot. A ray must therefore pass within
			// 0.04 of the point on every axis to hit it.
			tmpSpot.AddComponent<BoxCollider>().size = Vector3.one * 0.08f;
			tmpSpot.AddComponent<GameHospitalSickDatas>().mSickType = pType;
		}

		#endregion

		#region scene manager

		/// <summary>"scene_manager_hospital": the scene manager with its inspector values (UI, background, clips, effect prefabs, red-face material).</summary>
		static GameObject SceneManager()
		{
			GameObject tmpManager = new GameObject("scene_manager_hospital");
			tmpManager.AddComponent<AudioSource>().playOnAwake = false;
			GameHospitalSceneManager tmpScene = tmpManager.AddComponent<GameHospitalSceneManager>();
			// Type.GetFields with no arguments returns the public fields, static and instance.
			// Every public field typed AudioClip is filled, whatever its name.
			foreach (FieldInfo tmpField in typeof(GameHospitalSceneManager).GetFields())
			{
				if (tmpField.FieldType == typeof(AudioClip))
				{
					// The name drops the field name's first character. For a field named mPain the
					// clip would be "hospitalPain". Each clip has 44100 samples at 44100 Hz on one
					// channel, so it is one second long and not streamed.
					tmpField.SetValue(tmpScene, AudioClip.Create("hospital" + tmpField.Name.Substring(1), 44100, 1, 44100, false));
				}
			}
			tmpScene.uiRootObjectPrefab = HospitalUi();
			GameObject tmpBackground = new GameObject("hospital_background");
			tmpBackground.AddComponent<UITexture>();
			tmpScene.sceneBackgroundObjectPrefab = tmpBackground;
			// The array is sized from XRaySpots, so it always has one entry per splice prefab that
			// Register builds.
			tmpScene.spliceBoneResName = new string[XRaySpots.Length];
			for (int i = 0; i < XRaySpots.Length; i++)
			{
				tmpScene.spliceBoneResName[i] = SpliceBonesName + i;
			}
			// The fireworks get a particle system and a silent-on-awake audio source. The
			// all-complete strength effect below gets only particles.
			GameObject tmpFireworks = new GameObject("hospital_fireworks");
			tmpFireworks.AddComponent<ParticleSystem>();
			tmpFireworks.AddComponent<AudioSource>().playOnAwake = false;
			tmpScene.mFireWorkPrefab = tmpFireworks;
			GameObject tmpCongratulation = new GameObject("hospital_congratulation");
			// The congratulation sprite uses depth 500, far above the UI's tool and list depths,
			// so it draws over them.
			Sprite(tmpCongratulation, "Hospital_congratulation", 400, 120, 500);
			tmpScene.mCongratulationPrefab = tmpCongratulation;
			GameObject tmpStrength = new GameObject("hospital_all_complete_strength");
			tmpStrength.AddComponent<ParticleSystem>();
			tmpScene.mAllCompleteStrengthPrefab = tmpStrength;
			tmpScene.mGetGiftPrefab = Gift();
			// The red-face material is a fresh material on the "Unlit/Transparent" shader, tinted
			// fully red.
			Material tmpFaceRed = new Material(Shader.Find("Unlit/Transparent"));
			tmpFaceRed.name = "hospital_face_red";
			tmpFaceRed.color = Color.red;
			tmpScene.mFaceRedMaterialPrefab = tmpFaceRed;
			return tmpManager;
		}

		/// <summary>The gift of the finale: a gift effect the player taps to take.</summary>
		static GameObject Gift()
		{
			// The gift is layered by depth. The grey backdrop is at 599, the two lights at 600 and
			// 601, the icon at 602, the number at 603 and the tap button at 604 on top.
			GameObject tmpGift = new GameObject("hospital_gift");
			tmpGift.layer = PonyHost.UiLayer;
			GameFeedGiftEffect tmpEffect = tmpGift.AddComponent<GameFeedGiftEffect>();
			tmpEffect.background1Trans = Sprite(Child(tmpGift, "Sprite_Light1", Vector3.zero), "feed_gift_light", 400, 400, 600).transform;
			tmpEffect.background2Trans = Sprite(Child(tmpGift, "Sprite_Light2", Vector3.zero), "feed_gift_light", 400, 400, 601).transform;
			// The backdrop is made through Widget, so it carries a 2048-square collider that
			// covers the screen behind the 200-square gift button.
			tmpEffect.mGrayBgObj = Sprite(Child(tmpGift, "Sprite_GrayBg", Vector3.zero), "common_gray", 2048, 2048, 599).gameObject;
			GameObject tmpIcon = Child(tmpGift, "Texture_Gift", Vector3.zero);
			UITexture tmpTexture = tmpIcon.AddComponent<UITexture>();
			tmpTexture.depth = 602;
			tmpEffect.giftIconTrans = tmpIcon.transform;
			tmpEffect.giftNumberTrans = Sprite(Child(tmpGift, "Sprite_Number", new Vector3(80f, -80f, 0f)), "feed_addstrength_effect_01", 60, 60, 603).transform;
			GameObject tmpButton = Child(tmpGift, "Button_Gift", Vector3.zero);
			Widget(tmpButton, "feed_gift_button", 200, 200, 604);
			tmpButton.AddComponent<GameUISpriteIDButton>().buttonId = GameButtonId.Feed_Gift;
			return tmpGift;
		}

		#endregion

		#region UI

		/// <summary>The hospital UI: checklist, home button, tool menu (two pages), sick spots, tray, plaster plate, X-ray view and effect anchors.</summary>
		static GameObject HospitalUi()
		{
			GameObject tmpUi = new GameObject("UI Root (2D) - Hospital");
			// The layer is set before any child is created because Child copies its parent's
			// layer. Every object under this root therefore ends on the UI layer.
			tmpUi.layer = PonyHost.UiLayer;
			tmpUi.AddComponent<UIPanel>();

			// The checklist sits at the top-right anchor's origin (440, 320), and the home button
			// sits 110 to its left at (330, 320).
			GameObject tmpTopRight = Child(tmpUi, "TopRight", new Vector3(440f, 320f, 0f));
			GameObject tmpCheckList = Child(tmpTopRight, "SpriteCheckList", Vector3.zero);
			Widget(tmpCheckList, "Hospital_checklist", 90, 90, 40);
			tmpCheckList.AddComponent<GameUISpriteIDButton>().buttonId = GameButtonId.Race_Back;
			Animated(tmpCheckList, "hospital_checklist_shake", 0.5f);
			GameObject tmpHome = Child(tmpTopRight, "Button_Home", new Vector3(-110f, 0f, 0f));
			Widget(tmpHome, "common_home", 90, 90, 40);
			tmpHome.AddComponent<GameUISpriteIDButton>().buttonId = GameButtonId.Race_Pause;

			GameObject tmpLeft = Child(tmpUi, "Left", new Vector3(-512f, 0f, 0f));
			// The tray's position adds to Left's, giving x -662 from the root. With its 200-wide
			// collider, it spans -762 to -562.
			GameObject tmpTray = Child(tmpLeft, "Sprite_Tray", new Vector3(-150f, 0f, 0f));
			Widget(tmpTray, "Hospital_tray", 200, 140, 20);
			tmpTray.AddComponent<GameHospitalSickDatas>().mSickType = GameHospitalSickType.Tray;

			// Tips, SickSpots, DragLayer, Center and Top are all created before the tools, because
			// Tool, Woundplast, Echometer and XRay hang their tips, plasters, views and monitor
			// under these objects.
			GameObject tmpTips = Child(tmpUi, "Tips", Vector3.zero);
			GameObject tmpSick = SickSpots(tmpUi);
			GameObject tmpDragLayer = Child(tmpUi, "DragLayer", Vector3.zero);
			// the splice panel opens at "Center", in front of the sick spots, so that a bone piece's line meets its place first
			GameObject tmpCenter = Child(tmpUi, "Center", new Vector3(0f, 0f, -10f));
			Child(tmpUi, "GiftCenter", Vector3.zero);
			Child(tmpUi, "Bottom", new Vector3(0f, -384f, 0f));
			GameObject tmpTop = Child(tmpUi, "Top", new Vector3(0f, 384f, 0f));
			// These make three groups of bare particle systems, holding two, two and three
			// children.
			Particles(tmpUi, "SmallCompleteParticles", 2);
			Particles(tmpUi, "BigCompleteParticles", 2);
			Particles(tmpUi, "SpliceBoneParticle", 3);
			for (int i = 0; i < XRaySpots.Length; i++)
			{
				// The shield sprites sit at x -100, 0 and 100 at y -200. They are plain sprites
				// with no collider, so they take no touches.
				Sprite(Child(tmpUi, "SpriteShiledBone_" + i, new Vector3(-100f + 100f * i, -200f, 0f)), "Hospital_lead_shield", 80, 40, 15);
			}

			// the right side: the tool menu of two pages, its scroll arrows and the shield laid over it during a drag
			GameObject tmpRight = Child(tmpUi, "Right", new Vector3(440f, 0f, 0f));
			GameObject tmpMenu = Child(tmpRight, "ToolMenu", Vector3.zero);
			// Down gets target (0, -770, 0) and Up gets zero. With the menu at -770, the injection
			// slot at 970 lands at 200, the height Clip holds on page one.
			Arrow(tmpRight, "Arrow_Down", new Vector3(0f, -340f, 0f), tmpMenu, Vector3.down * PageHeight);
			Arrow(tmpRight, "Arrow_Up", new Vector3(-100f, -340f, 0f), tmpMenu, Vector3.zero);
			GameObject tmpShield = Child(tmpRight, "ShieldMenus", new Vector3(0f, -40f, 0f));
			// At depth 90 the shield lies over the tools' depth 30. Its 680-high collider, centred
			// at -40, spans y -380 to 300 of the right anchor and covers every page-one slot from
			// -200 to 200.
			Widget(tmpShield, "common_empty", 160, 680, 90);

			// Page one holds five slots, 100 apart, from 200 down to -200. Page two repeats the
			// pattern shifted up by PageHeight: injection 970, echometer 870, medicine 770 and
			// X-ray 670.
			ToolButton(tmpMenu, tmpTips, "Clip", 200f, GameHospitalMessionType.ClipMession, new Vector3(30f, 33f, 0f));
			// Gauze, a wash tool, matches no case in ToolButton's switch, so it gets only the
			// common tool parts.
			ToolButton(tmpMenu, tmpTips, "Gauze", 100f, GameHospitalMessionType.WashMession, Vector3.zero);
			ToolButton(tmpMenu, tmpTips, "Spray", 0f, GameHospitalMessionType.SprayMession, new Vector3(35f, -56f, 0f));
			Woundplast(tmpMenu, tmpTips, tmpUi, tmpSick, tmpDragLayer, -100f);
			ToolButton(tmpMenu, tmpTips, "Thermometer", -200f, GameHospitalMessionType.ThermometerMession, new Vector3(-35f, -55f, 0f));
			ToolButton(tmpMenu, tmpTips, "Injection", PageHeight + 200f, GameHospitalMessionType.InjectionMession, new Vector3(46f, 49f, 0f));
			Echometer(tmpMenu, tmpTips, tmpTop, PageHeight + 100f);
			Medicine(tmpMenu, tmpTips, PageHeight);
			XRay(tmpMenu, tmpCenter, PageHeight - 100f);

			CureList(tmpUi);
			return tmpUi;
		}

		/// <summary>The spots drawn over the pony: three thorns, blots, scars and wounds, and the three plasters kept below the screen until used.</summary>
		static GameObject SickSpots(GameObject pUi)
		{
			// There are four kinds times three, so twelve spots. Thorns and blots share x -260,
			// -190 and -120, while scars and wounds use 60, 130 and 200. Thorns and wounds sit at
			// y -80, blots and scars at y 80.
			GameObject tmpSick = Child(pUi, "SickSpots", Vector3.zero);
			for (int i = 0; i < 3; i++)
			{
				float tmpX = 70f * i;
				SickSpot(tmpSick, "Thorn_" + i, new Vector3(-260f + tmpX, -80f, 0f), GameHospitalSickType.Thorn, HospitalRandomType.ThronType, false);
				SickSpot(tmpSick, "Blot_" + i, new Vector3(-260f + tmpX, 80f, 0f), GameHospitalSickType.Blot, HospitalRandomType.BlotType, true);
				SickSpot(tmpSick, "Scar_" + i, new Vector3(60f + tmpX, 80f, 0f), GameHospitalSickType.Scar, HospitalRandomType.None, true);
				SickSpot(tmpSick, "Wound_" + i, new Vector3(60f + tmpX, -80f, 0f), GameHospitalSickType.Wound, HospitalRandomType.WoundType, false);
			}
			return tmpSick;
		}

		static void SickSpot(GameObject pParent, string pName, Vector3 pPos, GameHospitalSickType pType, HospitalRandomType pRandom, bool pFades)
		{
			GameObject tmpSpot = Child(pParent, pName, pPos);
			// The collider has zero depth, so it is a flat 50-square touch area in the UI plane.
			tmpSpot.AddComponent<BoxCollider>().size = new Vector3(50f, 50f, 0f);
			GameHospitalSickDatas tmpData = tmpSpot.AddComponent<GameHospitalSickDatas>();
			tmpData.mSickType = pType;
			tmpData.hospitalType = pRandom;
			// Random child sprites are requested for every spot with a random type. Only scars
			// pass None, so only they do without.
			tmpData.isNeedRandomChildSprite = pRandom != HospitalRandomType.None;
			// The image sprite takes "Hospital_" plus the spot name, for example
			// "Hospital_Thorn_0", at depth 10.
			GameObject tmpImage = Sprite(Child(tmpSpot, "Sprite_" + pName, Vector3.zero), "Hospital_" + pName, 50, 50, 10).gameObject;
			// Only blots and scars pass pFades as true. The other spots keep no targetUISpriteObj.
			if (pFades)
			{
				tmpData.targetUISpriteObj = tmpImage;
			}
		}

		/// <summary>A tool of GameHospitalButtonController (clip, gauze, spray, thermometer, syringe) in its menu slot; pOffset puts its working tip under the finger.</summary>
		static GameHospitalButtonController ToolButton(GameObject pMenu, GameObject pTips, string pName, float pY, GameHospitalMessionType pType, Vector3 pOffset)
		{
			GameObject tmpTool = Tool(pMenu, pTips, pName, pY);
			GameHospitalButtonController tmpButton = tmpTool.AddComponent<GameHospitalButtonController>();
			Poses(tmpButton);
			tmpButton.selfMessionType = pType;
			tmpButton.mOffSetPos = pOffset;
			switch (pType)
			{
				case GameHospitalMessionType.ClipMession:
					// The clip tool shows its open sprite at depth 31, one above the tool's own
					// depth 30.
					tmpButton.targetChangeUISprite = Sprite(Child(tmpTool, "Sprite_Clip", Vector3.zero), "Hospital_Clip_Open", 80, 80, 31);
					break;
				case GameHospitalMessionType.InjectionMession:
				case GameHospitalMessionType.ThermometerMession:
					GameObject tmpSlider = Child(tmpTool, "Slider_" + pName, Vector3.zero);
					UISlider tmpBar = tmpSlider.AddComponent<UISlider>();
					// The fill sprite is built with the name "Hospital_" plus the tool name plus
					// "_fill", and the bar starts at 0.4.
					tmpBar.foregroundWidget = Sprite(Child(tmpSlider, "Sprite_Fill", Vector3.zero), "Hospital_" + pName + "_fill", 10, 60, 32);
					tmpBar.value = 0.4f;
					break;
				case GameHospitalMessionType.SprayMession:
					// The spray particle sits at (-35, 56), the exact negative of the spray tool's
					// offset (35, -56).
					Child(tmpTool, "Particle_Spray", new Vector3(-35f, 56f, 0f)).AddComponent<ParticleSystem>();
					break;
			}
			return tmpButton;
		}

		/// <summary>The plaster tool: its plate of seven designs and the three plasters it puts on the wounds.</summary>
		static GameHospitalWoundplastController Woundplast(GameObject pMenu, GameObject pTips, GameObject pUi, GameObject pSick, GameObject pDragLayer, float pY)
		{
			GameObject tmpTool = Tool(pMenu, pTips, "Woundplast", pY);
			GameHospitalWoundplastController tmpController = tmpTool.AddComponent<GameHospitalWoundplastController>();
			tmpController.onNormalScale = Vector3.one;
			tmpController.onDragedScale = Vector3.one * 1.2f;
			tmpController.selfMessionType = GameHospitalMessionType.WoundplastMession;
			// GetComponent finds a UISprite here because Tool already gave the tool a sprite
			// through Widget.
			tmpController.targetEffectUISprite = tmpTool.GetComponent<UISprite>();

			// The plate hangs from the UI root rather than the menu, so scrolling the tool pages
			// does not move it.
			GameObject tmpPlate = Child(pUi, "WoundplastPlate", Vector3.zero);
			GameObject tmpBg = Child(tmpPlate, "Sprite_PlateBg", Vector3.zero);
			Widget(tmpBg, "Hospital_plate", 420, 260, 300);
			GameObject tmpClose = Child(tmpPlate, "Button_ClosePlate", new Vector3(190f, 110f, 0f));
			Widget(tmpClose, "common_close", 50, 50, 320);
			GameObject tmpShield = Child(tmpPlate, "Sprite_PlateShield", Vector3.zero);
			// The plate shield uses depth 400, above the designs at 310 to 312. It is created
			// inactive.
			Widget(tmpShield, "common_empty", 420, 260, 400);
			tmpShield.SetActive(false);
			for (int i = 0; i < 7; i++)
			{
				// Designs 0 to 3 form the top row at y 50, with x -150, -50, 50 and 150. Designs 4
				// to 6 form the lower row at y -60, with x -150, -50 and 50, since i % 4 restarts
				// at zero.
				GameObject tmpDesign = Child(tmpPlate, "Design" + i, new Vector3(-150f + 100f * (i % 4), i < 4 ? 50f : -60f, 0f));
				Widget(tmpDesign, "common_empty", 80, 80, 310);
				GameHospitalWoundplaseSelectData tmpSelect = tmpDesign.AddComponent<GameHospitalWoundplaseSelectData>();
				tmpSelect.onNormalScale = Vector3.one;
				tmpSelect.onPressedScale = Vector3.one * 0.9f;
				tmpSelect.targetSpriteTrans = Sprite(Child(tmpDesign, "Sprite_Design", Vector3.zero), "Hospital_woundplast_" + i, 70, 70, 311).transform;
				tmpSelect.targetWoundplastController = tmpController;
				tmpSelect.targetShieldObj = tmpShield;
				tmpSelect.targetBgObj = tmpBg;
				tmpSelect.targetCloseObj = tmpClose;
				tmpSelect.getFree = Sprite(Child(tmpDesign, "GetFree", new Vector3(25f, 25f, 0f)), "common_get_free", 30, 30, 312).gameObject;
			}
			// The plate is hidden only after its children are built. Each design keeps references
			// to the shield, background and close button for later use.
			tmpPlate.SetActive(false);
			tmpController.targetWoundplastsParentObj = tmpPlate;

			// the plasters wait active below the screen, so that their Start has run when the first one is laid on a wound
			GameHospitalWoundplastData[] tmpDatas = new GameHospitalWoundplastData[3];
			for (int i = 0; i < tmpDatas.Length; i++)
			{
				// Each plaster is parented to SickSpots, 1000 units below the UI origin, out of
				// the visible area.
				GameObject tmpData = Child(pSick, "Woundplast_" + i, Vector3.down * 1000f);
				Widget(tmpData, "common_empty", 60, 60, 50);
				tmpData.AddComponent<ExampleDragDropItem>();
				DepthChanger(tmpData);
				tmpData.AddComponent<UIButtonScale>();
				// The body is kinematic without gravity, so physics never moves the plaster on its
				// own.
				Rigidbody tmpBody = tmpData.AddComponent<Rigidbody>();
				tmpBody.isKinematic = true;
				tmpBody.useGravity = false;
				GameHospitalWoundplastData tmpPlaster = tmpData.AddComponent<GameHospitalWoundplastData>();
				tmpPlaster.onNormalScale = Vector3.one * 0.5f;
				tmpPlaster.onDragScale = Vector3.one * 0.6f;
				tmpPlaster.onCompleteScale = Vector3.one * 0.5f;
				tmpPlaster.targetChangeUISprite = Sprite(Child(tmpData, "Sprite_Plaster", Vector3.zero), "Hospital_woundplast_0", 60, 60, 51);
				tmpPlaster.targetTweenAlphaEffect = Fader(Sprite(Child(tmpData, "Sprite_Glow", Vector3.zero), "Hospital_woundplast_glow", 70, 70, 52).gameObject);
				// Each plaster gets its own hand tip under the shared Tips object, named with the
				// plaster's index.
				tmpPlaster.targetTipTweenAlpha = Fader(Sprite(Child(pTips, "Tip_Woundplast_" + i, Vector3.zero), "Hospital_tip_hand", 40, 40, 80).gameObject);
				tmpPlaster.targetDragParentTrans = pDragLayer.transform;
				tmpDatas[i] = tmpPlaster;
			}
			for (int i = 0; i < tmpDatas.Length; i++)
			{
				// Each plaster links to the other two, in the order (i+1)%3 then (i+2)%3: 0 gets 1
				// and 2, 1 gets 2 and 0, and 2 gets 0 and 1. The % 3 matches the array length of
				// 3, so both must change together.
				tmpDatas[i].brotherWoundplastTrans = new Transform[] { tmpDatas[(i + 1) % 3].transform, tmpDatas[(i + 2) % 3].transform };
			}
			tmpController.targetWoundplastDatas = tmpDatas;
			return tmpController;
		}

		/// <summary>The heart monitor: the probe on its cable, and the monitor that drops in from the top to draw the heartbeats.</summary>
		static void Echometer(GameObject pMenu, GameObject pTips, GameObject pTop, float pY)
		{
			GameObject tmpTool = Tool(pMenu, pTips, "Echometer", pY);
			GameHospitalEchometerController tmpController = tmpTool.AddComponent<GameHospitalEchometerController>();
			tmpController.onNormalScale = Vector3.one;
			tmpController.onDragedScale = Vector3.one * 1.2f;
			tmpController.selfMessionType = GameHospitalMessionType.EchormeterMession;
			tmpController.targetChangeUISprite = Sprite(Child(tmpTool, "Sprite_Echometer", Vector3.zero), "Hospital_echometer", 80, 80, 31);
			// The cable line sits 60 below the tool at depth 29, just under the tool's depth 30.
			// It starts inactive.
			GameObject tmpLine = Sprite(Child(tmpTool, "Sprite_Line", new Vector3(0f, -60f, 0f)), "Hospital_echometer_line", 10, 120, 29).gameObject;
			tmpLine.SetActive(false);
			tmpController.targetLineObj = tmpLine;
			// The monitor sits 150 above Top, which is 384 above the root, so it starts 534 above
			// the UI centre.
			GameObject tmpMonitor = Child(pTop, "HeartMonitor", Vector3.up * 150f);
			Sprite(tmpMonitor, "Hospital_heart_monitor", 300, 160, 60);
			GameObject tmpHeart = Child(tmpMonitor, "Sprite_Heart", new Vector3(-100f, 0f, 0f));
			Sprite(tmpHeart, "Hospital_heart", 50, 50, 62);
			// The heart beat scales from 1 to 1.3 over 0.3 seconds. It starts disabled, so it runs
			// only when the UIPlayTween on the monitor plays it, and that tween resets on each
			// play.
			TweenScale tmpBeat = tmpHeart.AddComponent<TweenScale>();
			tmpBeat.from = Vector3.one;
			tmpBeat.to = Vector3.one * 1.3f;
			tmpBeat.duration = 0.3f;
			tmpBeat.enabled = false;
			UIPlayTween tmpPlay = tmpMonitor.AddComponent<UIPlayTween>();
			tmpPlay.tweenTarget = tmpHeart;
			tmpPlay.resetOnPlay = true;
			tmpController.targetEffectPlayTween = tmpPlay;
			UISprite tmpWave = Sprite(Child(tmpMonitor, "Sprite_HeartWave", new Vector3(40f, 0f, 0f)), "Hospital_heart_wave", 200, 80, 61);
			// The wave is a horizontal filled sprite at fillAmount 0, so it begins empty and shows
			// only as its fill rises.
			tmpWave.type = UISprite.Type.Filled;
			tmpWave.fillDirection = UISprite.FillDirection.Horizontal;
			tmpWave.fillAmount = 0f;
			tmpController.targetEffectUISprite = tmpWave;
			tmpController.targetEffectParentObj = tmpMonitor;
		}

		/// <summary>The medicine: given at the mouth, it fades the red face.</summary>
		static void Medicine(GameObject pMenu, GameObject pTips, float pY)
		{
			GameObject tmpTool = Tool(pMenu, pTips, "Medicine", pY);
			GameHospitalMedicineController tmpController = tmpTool.AddComponent<GameHospitalMedicineController>();
			tmpController.onNormalScale = Vector3.one;
			tmpController.onDragedScale = Vector3.one * 1.2f;
			tmpController.selfMessionType = GameHospitalMessionType.MedicineMession;
			// The medicine is offset by (25, 25), so its drawn position leads the finger by that
			// amount on both axes.
			tmpController.mOffSetPos = new Vector3(25f, 25f, 0f);
			tmpController.targetEffectUISprite = tmpTool.GetComponent<UISprite>();
		}

		/// <summary>The X-ray tool: the machine it turns into, the bone picture seen through it and its flash light.</summary>
		static void XRay(GameObject pMenu, GameObject pCenter, float pY)
		{
			// A null tips parent makes Tool give the X-ray an empty tip array rather than a hand
			// tip.
			GameObject tmpTool = Tool(pMenu, null, "XRay", pY);
			GameHospitalXRayController tmpController = tmpTool.AddComponent<GameHospitalXRayController>();
			tmpController.onNormalScale = Vector3.one;
			// The dragged scale stays at one, unlike the other tools' 1.2, so the X-ray keeps its
			// size while dragged.
			tmpController.onDragedScale = Vector3.one;
			tmpController.selfMessionType = GameHospitalMessionType.XRayMession;
			tmpController.targetEffectUISprite = tmpTool.GetComponent<UISprite>();
			GameObject tmpView = Child(pCenter, "XRayView", Vector3.zero);
			GameObject tmpPanel = Child(tmpView, "Panel_XRayBones", Vector3.zero);
			UIPanel tmpBones = tmpPanel.AddComponent<UIPanel>();
			tmpBones.depth = 1;
			// The bone panel clips to a 160-square window. The clip offset moves that window 500
			// up, past the top edge (y 200) of the 400-high bone sprite.
			tmpBones.baseClipRegion = new Vector4(0f, 0f, 160f, 160f);
			tmpBones.clipOffset = new Vector2(0f, 500f);
			Sprite(Child(tmpPanel, "Sprite_Bones", Vector3.zero), "Hospital_xray_bones", 500, 400, 5);
			GameObject tmpMachine = Child(tmpView, "XRayMachine", Vector3.zero);
			Sprite(tmpMachine, "Hospital_xray_machine", 180, 180, 70);
			GameObject tmpLight = Sprite(Child(tmpMachine, "Sprite_XRayLight", Vector3.zero), "Hospital_xray_light", 160, 160, 71).gameObject;
			tmpLight.SetActive(false);
			// The machine and its flash light start inactive. The controller receives references
			// to both and to the clip panel.
			tmpMachine.SetActive(false);
			tmpController.targetXRayMachineObj = tmpMachine;
			tmpController.targetXRayBonePanel = tmpBones;
			tmpController.targetTipLightObj = tmpLight;
		}

		/// <summary>The cure list: the board of nine ticks with its progress bar, close buttons and the gray background.</summary>
		static void CureList(GameObject pUi)
		{
			GameObject tmpList = Child(pUi, "CureList", Vector3.zero);
			GameHospitalCureListData tmpData = tmpList.AddComponent<GameHospitalCureListData>();
			GameObject tmpGray = Child(tmpList, "Sprite_GrayBg", Vector3.zero);
			// The list's depths rise from the grey background at 200, through the board at 210,
			// the step labels at 211, ticks and progress fill at 212 and the progress label at
			// 213, to the buttons at 220.
			Widget(tmpGray, "common_gray", 2048, 2048, 200);
			tmpData.grayBgObj = tmpGray;
			GameObject tmpBoard = Child(tmpList, "CheckListBoard", Vector3.zero);
			Sprite(tmpBoard, "Hospital_checklist_board", 500, 600, 210);
			tmpData.targetListParentObj = tmpBoard;
			GameObject tmpClose = Child(tmpBoard, "Button_CloseCheckList", new Vector3(230f, 280f, 0f));
			Widget(tmpClose, "common_close", 60, 60, 220);
			tmpClose.AddComponent<GameUISpriteIDButton>().buttonId = GameButtonId.Hospital_CloseCheckList;
			GameObject tmpContinue = Child(tmpBoard, "Button_Continue", new Vector3(0f, -260f, 0f));
			Widget(tmpContinue, "Hospital_continue", 160, 60, 220);
			tmpContinue.AddComponent<GameUISpriteIDButton>().buttonId = GameButtonId.Race_Continue;
			GameObject tmpSlider = Child(tmpBoard, "Slider_Progress", new Vector3(0f, 230f, 0f));
			UISlider tmpProgress = tmpSlider.AddComponent<UISlider>();
			tmpProgress.foregroundWidget = Sprite(Child(tmpSlider, "Sprite_Fill", Vector3.zero), "Hospital_progress_fill", 300, 20, 212);
			tmpData.targetProgressSlider = tmpProgress;
			UILabel tmpLabel = Child(tmpBoard, "Label_Progress", new Vector3(180f, 230f, 0f)).AddComponent<UILabel>();
			tmpLabel.depth = 213;
			tmpData.targetProgressLabel = tmpLabel;
			// The step order fixes both the rows, at y = 180 - 50i from 180 down to -220, and the
			// tick indices read below. Reordering this array requires reordering those assignments
			// too.
			string[] tmpSteps = { "Clip", "Injection", "Wash", "XRay", "Medicine", "Woundplast", "Thermometer", "Spray", "Echometer" };
			GameObject[] tmpTicks = new GameObject[tmpSteps.Length];
			for (int i = 0; i < tmpSteps.Length; i++)
			{
				// Step sprite names use the lower-cased step, for example "Hospital_step_xray".
				Sprite(Child(tmpBoard, "Step_" + tmpSteps[i], new Vector3(-60f, 180f - 50f * i, 0f)), "Hospital_step_" + tmpSteps[i].ToLower(), 260, 40, 211);
				tmpTicks[i] = Sprite(Child(tmpBoard, "Tick_" + tmpSteps[i], new Vector3(120f, 180f - 50f * i, 0f)), "Hospital_tick", 40, 40, 212).gameObject;
				tmpTicks[i].SetActive(false);
			}
			// Each finish field takes the tick built at the matching index of tmpSteps. All ticks
			// start inactive.
			tmpData.clipFinishObj = tmpTicks[0];
			tmpData.injectionFinishObj = tmpTicks[1];
			tmpData.washFinishObj = tmpTicks[2];
			tmpData.xRayFinishObj = tmpTicks[3];
			tmpData.medicineFinishObj = tmpTicks[4];
			tmpData.woundplastFinishObj = tmpTicks[5];
			tmpData.thermometerFinishObj = tmpTicks[6];
			tmpData.sprayFinishObj = tmpTicks[7];
			tmpData.echometerFinishObj = tmpTicks[8];
		}

		#endregion

		#region bone splicing

		/// <summary>A bone-splice prefab: the board, three bone pieces and the three places they fit, the shield and the close buttons.</summary>
		static GameObject SpliceBones(int pSpot)
		{
			GameObject tmpRoot = new GameObject(SpliceBonesName + pSpot);
			tmpRoot.layer = PonyHost.UiLayer;
			Sprite(tmpRoot, "Hospital_splice_board_" + pSpot, 500, 460, 100);
			// The shield collider is 2048 square and sits 1 unit behind the board in z, covering
			// the screen behind the bone pieces.
			GameObject tmpShield = Child(tmpRoot, "Collider_BoneShield", new Vector3(0f, 0f, 1f));
			BoxCollider tmpShieldBox = tmpShield.AddComponent<BoxCollider>();
			tmpShieldBox.size = new Vector3(2048f, 2048f, 0f);
			GameObject tmpClose = Child(tmpRoot, "Button_CloseBones", new Vector3(220f, 200f, 0f));
			Widget(tmpClose, "common_close", 50, 50, 130);
			// The grey close button shares the close button's spot, one depth below it (129
			// against 130). Each bone piece keeps references to both.
			GameObject tmpCloseGray = Child(tmpRoot, "Button_CloseBonesGray", new Vector3(220f, 200f, 0f));
			Widget(tmpCloseGray, "common_close_gray", 50, 50, 129);
			for (int i = 0; i < 3; i++)
			{
				// Places sit at x -140, 0 and 140 at y 80. The bones start under them at the same
				// x and y -140, and each bone targets the place with its own index.
				GameObject tmpPlace = Child(tmpRoot, "BonePlace_" + i, new Vector3(-140f + 140f * i, 80f, 0f));
				tmpPlace.AddComponent<BoxCollider>().size = new Vector3(60f, 60f, 0f);
				Sprite(tmpPlace, "Hospital_bone_place_" + pSpot + "_" + i, 60, 60, 101);
				GameObject tmpBone = Child(tmpRoot, "Bone_" + i, new Vector3(-140f + 140f * i, -140f, 0f));
				// Bones start tinted grey, and their sprite names combine the spot and piece
				// index, for example "Hospital_bone_1_2".
				Widget(tmpBone, "Hospital_bone_" + pSpot + "_" + i, 60, 60, 110).color = Color.gray;
				tmpBone.AddComponent<ExampleDragDropItem>();
				DepthChanger(tmpBone);
				GameHospitalSpliceBones tmpPiece = tmpBone.AddComponent<GameHospitalSpliceBones>();
				tmpPiece.targetColliderTrans = tmpPlace.transform;
				tmpPiece.recordScaleVec = Vector3.one * 0.8f;
				tmpPiece.targetBoneShieldCollider = tmpShieldBox;
				tmpPiece.mCloseSpriteObj = tmpClose;
				tmpPiece.mCLoseSpriteGrayObj = tmpCloseGray;
			}
			return tmpRoot;
		}

		#endregion

		#region builders

		/// <summary>A tool's slot in the menu and the tool in it (sprite, collider, depth changer, tip, complete effect).</summary>
		static GameObject Tool(GameObject pMenu, GameObject pTips, string pName, float pY)
		{
			// Each slot is a plain container at the given menu height. The tool inside it takes
			// the lower-cased name as its sprite, for example "Hospital_tool_woundplast".
			GameObject tmpSlot = Child(pMenu, "Slot_" + pName, new Vector3(0f, pY, 0f));
			GameObject tmpTool = Child(tmpSlot, "Tool_" + pName, Vector3.zero);
			Widget(tmpTool, "Hospital_tool_" + pName.ToLower(), 90, 90, 30);
			DepthChanger(tmpTool);
			GameHospitalTipData tmpTip = tmpTool.AddComponent<GameHospitalTipData>();
			if (pTips != null)
			{
				GameObject tmpTipObj = Sprite(Child(pTips, "Tip_" + pName, Vector3.zero), "Hospital_tip_hand", 40, 40, 80).gameObject;
				// The hand tip starts inactive and is the tool's only tip object.
				tmpTipObj.SetActive(false);
				tmpTip.targetTipObjs = new GameObject[] { tmpTipObj };
			}
			else
			{
				tmpTip.targetTipObjs = new GameObject[0];
			}
			GameObject tmpEffect = Child(tmpTool, "Effect_Complete", Vector3.zero);
			Sprite(tmpEffect, "Hospital_star", 90, 90, 35);
			// The completion star scales from 1 to 1.5 over 0.3 seconds. It starts disabled and is
			// played through its own UIPlayTween.
			TweenScale tmpScale = tmpEffect.AddComponent<TweenScale>();
			tmpScale.from = Vector3.one;
			tmpScale.to = Vector3.one * 1.5f;
			tmpScale.duration = 0.3f;
			tmpScale.enabled = false;
			tmpEffect.AddComponent<UIPlayTween>().tweenTarget = tmpEffect;
			return tmpTool;
		}

		static void Poses(GameHospitalButtonController pButton)
		{
			pButton.onNormalScale = Vector3.one;
			pButton.onDragedScale = Vector3.one * 1.2f;
		}

		static void DepthChanger(GameObject pObj)
		{
			GameHospitalChangeUIDepth tmpDepth = pObj.AddComponent<GameHospitalChangeUIDepth>();
			// All three depth arrays are empty, so the changer holds no widgets or depths to
			// switch.
			tmpDepth.targetUIWidgets = new UIWidget[0];
			tmpDepth.targetUIDepths = new int[0];
			tmpDepth.resumeUIDepths = new int[0];
		}

		static void Arrow(GameObject pParent, string pName, Vector3 pPos, GameObject pMenu, Vector3 pTarget)
		{
			GameObject tmpArrow = Child(pParent, pName, pPos);
			// The arrow sprite takes the lower-cased name, for example "Hospital_arrow_down", with
			// a 60 by 40 collider.
			Widget(tmpArrow, "Hospital_" + pName.ToLower(), 60, 40, 45);
			GameScrollViewArrawController tmpScroll = tmpArrow.AddComponent<GameScrollViewArrawController>();
			tmpScroll.targetMoveTrans = pMenu.transform;
			tmpScroll.targetPos = pTarget;
		}

		static void Particles(GameObject pParent, string pName, int pCount)
		{
			GameObject tmpGroup = Child(pParent, pName, Vector3.zero);
			for (int i = 0; i < pCount; i++)
			{
				Child(tmpGroup, "Particle_" + i, Vector3.zero).AddComponent<ParticleSystem>();
			}
		}

		static TweenAlpha Fader(GameObject pObj)
		{
			TweenAlpha tmpFade = pObj.AddComponent<TweenAlpha>();
			tmpFade.from = 1f;
			tmpFade.to = 0f;
			// The fade runs from 1 to 0 and back, ping-pong, so the object blinks rather than
			// vanishing once.
			tmpFade.style = UITweener.Style.PingPong;
			return tmpFade;
		}

		static void Animated(GameObject pObj, string pClip, float pLength)
		{
			Animation tmpAnim = pObj.AddComponent<Animation>();
			tmpAnim.playAutomatically = false;
			AnimationClip tmpClip = new AnimationClip();
			tmpClip.name = pClip;
			tmpClip.length = pLength;
			// The single clip becomes the default clip and is also added under its own name. With
			// automatic play off, it runs only when played.
			tmpAnim.clip = tmpClip;
			tmpAnim.AddClip(tmpClip, pClip);
		}

		static GameObject Child(GameObject pParent, string pName, Vector3 pPos)
		{
			GameObject tmpObj = new GameObject(pName);
			tmpObj.layer = pParent.layer;
			// Parenting keeps the world transform, so position, rotation and scale are reset
			// afterwards. This makes pPos and unit scale hold in the parent's space even under a
			// moved or scaled parent.
			tmpObj.transform.parent = pParent.transform;
			tmpObj.transform.localPosition = pPos;
			tmpObj.transform.localRotation = Quaternion.identity;
			tmpObj.transform.localScale = Vector3.one;
			return tmpObj;
		}

		static UISprite Sprite(GameObject pObj, string pName, int pWidth, int pHeight, int pDepth)
		{
			UISprite tmpSprite = pObj.AddComponent<UISprite>();
			// Every sprite made here shares mAtlas, which Register sets before any prefab is
			// built.
			tmpSprite.atlas = mAtlas;
			tmpSprite.spriteName = pName;
			tmpSprite.width = pWidth;
			tmpSprite.height = pHeight;
			tmpSprite.depth = pDepth;
			return tmpSprite;
		}

		/// <summary>A sprite that takes touches: the sprite and its box collider.</summary>
		static UISprite Widget(GameObject pObj, string pName, int pWidth, int pHeight, int pDepth)
		{
			// The collider matches the sprite's width and height with zero depth, giving a flat
			// touch area over exactly the drawn rectangle.
			pObj.AddComponent<BoxCollider>().size = new Vector3(pWidth, pHeight, 0f);
			return Sprite(pObj, pName, pWidth, pHeight, pDepth);
		}

		#endregion
	}
}
