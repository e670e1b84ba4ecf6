// The Unity host's part: the objects that the scene and prefab files would hold for this area, registered with the engine stand-in.
// The feed scenes: the levels "FeedIndoor" (the pony's home) and "FeedOutdoor" (the park), the prefabs "scene_manager_feed_indoor"
// and "scene_manager_feed_outdoor" with their UIs and effects, and the interaction objects "home_*" that GameFoodController loads.
using RenreRia.GlobalCommon;
using UnityEngine;

namespace PonyExample
{
	public static class FeedScene
	{
		public const string IndoorLevelName = "FeedIndoor";
		public const string OutdoorLevelName = "FeedOutdoor";

		/// <summary>The interaction objects by resource name, with the clips the code plays on them (the first is their default clip).</summary>
		static readonly string[][] InteractionObjects =
		{
			new[] { "home_carrot", "home_carrot_001" },
			new[] { "home_grape", "home_grape_001" },
			new[] { "home_hay", "home_hay_001" },
			new[] { "home_icecream", "home_Icecream_001" },
			new[] { "home_bucket", "home_bucket_001" },
			new[] { "home_lemon", "indoor_lemon_001" },
			new[] { "home_lolly", "indoor_lolly_001" },
			new[] { "home_gift", "indoor_box_003_01", "indoor_box_003_02" },
			new[] { "home_kiss", "home_kiss_001" },
			new[] { "home_heart", "home_heart_001" },
			new[] { "home_balloon", "home_balloon_001" },
			new[] { "home_toyball", "home_toyball_001" },
			new[] { "home_radio", "home_radio_001" },
			new[] { "home_nozzle", "home_nozzle_001" },
		};

		public static void Register()
		{
			Host.RegisterLevel(IndoorLevelName, 20, BuildIndoorLevel);
			Host.RegisterLevel(OutdoorLevelName, 21, BuildOutdoorLevel);
			Host.BuildingPrefabs = true;
			try
			{
				Host.RegisterPrefab("scene_manager_feed_indoor", IndoorSceneManager());
				Host.RegisterPrefab("scene_manager_feed_outdoor", OutdoorSceneManager());
				foreach (string[] tmpObject in InteractionObjects)
				{
					Host.RegisterPrefab(tmpObject[0], InteractionObject(tmpObject));
				}
			}
			finally
			{
				Host.BuildingPrefabs = false;
			}
		}

		#region levels

		/// <summary>The home: floor, bed, sleep spot and tips, food drop point, a toy and a cupboard, the walk bound and the stroke area.</summary>
		public static void BuildIndoorLevel()
		{
			GameObject tmpRoot = new GameObject("FeedIndoorScene");
			tmpRoot.tag = "Feed_Scene_Root";
			GameObject tmpHome = PonyHost.NewChild(tmpRoot, "HomePrefab");
			Floor(tmpHome);
			PonyHost.NewChild(tmpHome, "indoor_wall_001").AddComponent<MeshRenderer>();

			GameObject tmpBed = Solid(tmpHome, "indoor_bed_001", new Vector3(-2.2f, 0f, -1f), new Vector3(1f, 0.6f, 1.4f));
			tmpBed.tag = "FeedIndoor_Bed";
			Animated(tmpBed, "take 001_01", "take 001_02", "take 001_03", "take 001_04");

			GameObject tmpToy = PonyHost.NewChild(tmpHome, "indoor_toy_001");
			tmpToy.transform.localPosition = new Vector3(1.6f, 0f, -1.5f);
			Animated(tmpToy, "indoor_toy_001_play");
			Solid(tmpToy, "toy_collider", Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f)).tag = "Feed_GroundTrinket";

			GameObject tmpCupboard = Solid(tmpHome, "indoor_cupboard_001", new Vector3(2.4f, 0f, -1.2f), new Vector3(0.8f, 1.2f, 0.6f));
			Animated(tmpCupboard, "indoor_cupboard_open", "indoor_cupboard_close");
			GameIndoorSceneItemData tmpItem = tmpCupboard.AddComponent<GameIndoorSceneItemData>();
			tmpItem.animOpenName = "indoor_cupboard_open";
			tmpItem.animCloseName = "indoor_cupboard_close";

			GameObject tmpFoodTarget = PonyHost.NewChild(tmpRoot, "FoodTarget");
			tmpFoodTarget.tag = "FeedIndoor_FoodTarget";
			tmpFoodTarget.transform.localPosition = new Vector3(0.9f, 0f, 0.8f);
			GameObject tmpSleepOrigin = PonyHost.NewChild(tmpRoot, "SleepOrigin");
			tmpSleepOrigin.transform.localPosition = new Vector3(-1f, 0f, -0.6f);
			tmpSleepOrigin.transform.localEulerAngles = new Vector3(0f, -60f, 0f);
			GameObject tmpTips = Solid(tmpRoot, "FeedSleepTips", new Vector3(-2.2f, 1.4f, -1f), new Vector3(0.4f, 0.4f, 0.1f));
			tmpTips.AddComponent<GameSleepTipsController>();
			Common(tmpRoot);
		}

		/// <summary>The park: the floor, the walk bound and the stroke area.</summary>
		public static void BuildOutdoorLevel()
		{
			GameObject tmpRoot = new GameObject("FeedOutdoorScene");
			tmpRoot.tag = "Feed_Scene_Root";
			Floor(tmpRoot);
			Common(tmpRoot);
		}

		static void Floor(GameObject pParent)
		{
			GameObject tmpFloor = PonyHost.NewChild(pParent, "feed_floor");
			BoxCollider tmpCollider = tmpFloor.AddComponent<BoxCollider>();
			tmpCollider.center = new Vector3(0f, -0.05f, 0f);
			tmpCollider.size = new Vector3(8f, 0.1f, 8f);
			tmpFloor.AddComponent<MeshRenderer>();
		}

		/// <summary>What both levels hold for the base scene manager: the walk bound and the stroke area with its body.</summary>
		static void Common(GameObject pRoot)
		{
			GameObject tmpBound = PonyHost.NewChild(pRoot, "Feed_Bound");
			tmpBound.tag = "Feed_Bound";
			tmpBound.transform.localPosition = new Vector3(0f, 0f, 2.5f);
			GameObject tmpStrokeArea = PonyHost.NewChild(pRoot, "StrokeArea");
			BoxCollider tmpBody = PonyHost.NewChild(tmpStrokeArea, "Body").AddComponent<BoxCollider>();
			tmpBody.center = new Vector3(0f, 1f, 0f);
			tmpBody.size = new Vector3(1.2f, 1f, 1.4f);
		}

		#endregion

		#region scene managers

		/// <summary>"scene_manager_feed_indoor": GameFeedIndoorSceneManager and its inspector values.</summary>
		static GameObject IndoorSceneManager()
		{
			GameObject tmpManager = new GameObject("scene_manager_feed_indoor");
			tmpManager.AddComponent<AudioSource>().playOnAwake = false;
			GameFeedIndoorSceneManager tmpScene = tmpManager.AddComponent<GameFeedIndoorSceneManager>();
			Base(tmpScene, IndoorLevelName, GameFeedMainCategory.Indoor, FeedPopEffectType.PowerEffect, true);
			tmpScene.sleepParticleSystemPrefab = Particles("SleepParticleSystem");
			tmpScene.uiGiftEffectPrefab = GiftEffect();
			tmpScene.openGiftEffectPrefab = Particles("OpenGiftEffect");
			return tmpManager;
		}

		/// <summary>"scene_manager_feed_outdoor": GameFeedOutdoorSceneManager and its inspector values.</summary>
		static GameObject OutdoorSceneManager()
		{
			GameObject tmpManager = new GameObject("scene_manager_feed_outdoor");
			tmpManager.AddComponent<AudioSource>().playOnAwake = false;
			GameFeedOutdoorSceneManager tmpScene = tmpManager.AddComponent<GameFeedOutdoorSceneManager>();
			Base(tmpScene, OutdoorLevelName, GameFeedMainCategory.Outdoor, FeedPopEffectType.FeelingEffect, false);
			tmpScene.nozzleCharacterParticleSystemPrefab = Particles("NozzleCharacterParticleSystem");
			tmpScene.flyGiftUIPopupObjectPrefab = FlyGiftPopup();
			return tmpManager;
		}

		/// <summary>What GameFeedSceneManagerBase reads from the inspector.</summary>
		static void Base(GameFeedSceneManagerBase pScene, string pLevel, GameFeedMainCategory pCategory, FeedPopEffectType pPopType, bool pIndoor)
		{
			pScene.sceneLevelName = pLevel;
			pScene.feedMainCategory = pCategory;
			pScene.uiRootObjectPrefab = FeedUi(pIndoor);
			pScene.addingStrengthStarPrefab = AddStrengthStar();
			pScene.feedPopData = new GameFeedPopData();
			pScene.popType = pPopType;
			pScene.uiStrengthPopPrefab = StrengthPop(pIndoor);
			pScene.uiPopEffectTexture = new Texture2D(64, 64);
			pScene.strokeHeartParticleSystemPrefab = Particles("StrokeHeartParticleSystem");
			pScene.strokeFingerParticleSystemprefab = Particles("StrokeFingerParticleSystem");
			pScene.uiCategoryButtonObjectPrefab = CategoryButton(pIndoor);
			pScene.feedBubblePromptPrefab = FeedPrompt();
			pScene.fullStrengthEffectPrefab = Particles("FullStrengthEffect");
			pScene.unlockEffectObjectPrefab = Particles("UnlockEffect");
			pScene.hitGroundTipsPrefab = Particles("HitGroundTips");
		}

		#endregion

		#region UI prefabs

		/// <summary>The feed UI: tips, prompt and pop panels, power and feeling sliders, the category panel with its two pages
		/// and arrows, and the buttons (gift and park only at home).</summary>
		static GameObject FeedUi(bool pIndoor)
		{
			GameObject tmpUi = new GameObject(pIndoor ? "UI Root (2D) - FeedIndoor" : "UI Root (2D) - FeedOutdoor");
			tmpUi.layer = PonyHost.UiLayer;
			tmpUi.AddComponent<UIPanel>();
			Sprite(tmpUi, "FlyTips", Vector3.zero);
			Sprite(tmpUi, "DragTriggerTips", Vector3.zero);
			Tagged(tmpUi, "Panel_FeedPrompt", "UIPanel_FeedPrompt").AddComponent<UIPanel>();
			Tagged(tmpUi, "Panel_FeedStrengthPop", "UIPanel_FeedStrengthPop").AddComponent<UIPanel>();
			Slider(tmpUi, "Slider_Power", "Feed_PowerSlider", new Vector3(-250f, 330f, 0f));
			Slider(tmpUi, "Slider_Feeling", "Feed_FeelingSlider", new Vector3(150f, 330f, 0f));

			GameObject tmpBottom = PonyHost.NewChild(tmpUi, "Anchor (Bottom)");
			tmpBottom.transform.localPosition = new Vector3(0f, -300f, 0f);
			GameObject tmpCategory = Tagged(tmpBottom, "Panel_FeedCategory", "UIPanel_FeedCategory");
			tmpCategory.AddComponent<UIPanel>();
			tmpCategory.AddComponent<TallenorUITransitionPlayer>();
			// the two pages side by side in the bottom bar (the stand-in clips nothing): the arrows slide the bar a little
			GameObject tmpPages = PonyHost.NewChild(tmpCategory, "Pages");
			Grid(tmpPages, "Grid_page1", new Vector3(-470f, 0f, 0f));
			Grid(tmpPages, "Grid_page2", new Vector3(-10f, 0f, 0f));
			Arrow(tmpCategory, "Button_up", tmpPages.transform, new Vector3(340f, 40f, 0f), Vector3.zero);
			Arrow(tmpCategory, "Button_down", tmpPages.transform, new Vector3(340f, -40f, 0f), new Vector3(-30f, 0f, 0f));

			if (pIndoor)
			{
				GameObject tmpGift = MainScene.Button(tmpUi, "Button_Gift", GameButtonId.Feed_Gift, new Vector3(420f, -150f, 0f), 100, 100);
				PonyHost.NewChild(tmpGift, "Label_GiftCount").AddComponent<UILabel>().depth = 30;
				tmpGift.AddComponent<TweenScale>().enabled = false;
				MainScene.Button(tmpUi, "Button_Fly", GameButtonId.Scene_Fly, new Vector3(420f, 50f, 0f), 100, 100);
			}
			MainScene.Button(tmpUi, "Button_Race", GameButtonId.Scene_Race, new Vector3(420f, 250f, 0f), 100, 100);
			MainScene.Button(tmpUi, "Button_Map", GameButtonId.Common_Map, new Vector3(-440f, 170f, 0f), 90, 90);
			return tmpUi;
		}

		/// <summary>A power or feeling slider: the progress bar, its "n/100" label, its icon and its light effect (off).</summary>
		static void Slider(GameObject pParent, string pName, string pTag, Vector3 pPos)
		{
			GameObject tmpSlider = Tagged(pParent, pName, pTag);
			tmpSlider.transform.localPosition = pPos;
			tmpSlider.AddComponent<UISprite>().spriteName = "feed_slider_bg";
			tmpSlider.AddComponent<UIProgressBar>();
			PonyHost.NewChild(tmpSlider, "Label_Value").AddComponent<UILabel>();
			Sprite(tmpSlider, "Sprite_icon", new Vector3(-120f, 0f, 0f));
			GameObject tmpLight = Sprite(tmpSlider, "LightEffect", Vector3.zero);
			tmpLight.AddComponent<TweenAlpha>().enabled = false;
			tmpLight.SetActive(false);
		}

		static void Grid(GameObject pParent, string pName, Vector3 pPos)
		{
			GameObject tmpGrid = PonyHost.NewChild(pParent, pName);
			tmpGrid.transform.localPosition = pPos;
			UIGrid tmpUIGrid = tmpGrid.AddComponent<UIGrid>();
			tmpUIGrid.cellWidth = 115f;
			tmpUIGrid.cellHeight = 130f;
		}

		static void Arrow(GameObject pParent, string pName, Transform pTarget, Vector3 pPos, Vector3 pMove)
		{
			GameObject tmpArrow = Sprite(pParent, pName, pPos);
			GameDragViewArrowButton tmpButton = tmpArrow.AddComponent<GameDragViewArrowButton>();
			tmpButton.targetTrans = pTarget;
			tmpButton.moveOffset = pMove;
		}

		/// <summary>A category (food or toy) button: frame, icon, count and its sprites, get-free badge and lock; the park's toys have no count.</summary>
		static GameObject CategoryButton(bool pHasCount)
		{
			GameObject tmpButton = new GameObject("FeedCategoryButton");
			tmpButton.layer = PonyHost.UiLayer;
			UISprite tmpFrame = tmpButton.AddComponent<UISprite>();
			tmpFrame.spriteName = "feed_btn_frame";
			tmpFrame.width = 110;
			tmpFrame.height = 110;
			tmpFrame.depth = 10;
			tmpButton.AddComponent<BoxCollider>().size = new Vector3(110f, 110f, 1f);
			tmpButton.AddComponent<UIPlaySound>();
			tmpButton.AddComponent<GameUnlockItemController>().unlockEffectObjectPrefab = Particles("UnlockEffect");
			GameFeedDragFrameButton tmpDrag = tmpButton.AddComponent<GameFeedDragFrameButton>();
			tmpDrag.iconSprite = Sprite(tmpButton, "Sprite_icon", Vector3.zero).GetComponent<UISprite>();
			tmpDrag.iconSprite.depth = 11;
			Sprite(tmpButton, "Sprite_lock", new Vector3(40f, 40f, 0f));
			Sprite(tmpButton, "Sprite_getfree", new Vector3(40f, 40f, 0f));
			if (pHasCount)
			{
				Sprite(tmpButton, "Sprite_num", new Vector3(40f, -40f, 0f));
				PonyHost.NewChild(tmpButton, "Label_count").AddComponent<UILabel>().depth = 12;
			}
			return tmpButton;
		}

		/// <summary>A strength pop: its texture, sound, shine and disappear particles. At home the texture takes the press;
		/// in the park the pop itself holds the collider, so that a tap on it reaches the scene.</summary>
		static GameObject StrengthPop(bool pPressTexture)
		{
			GameObject tmpPop = new GameObject("StrengthPop");
			tmpPop.layer = PonyHost.UiLayer;
			tmpPop.AddComponent<AudioSource>().playOnAwake = false;
			GameFeedPopEffect tmpEffect = tmpPop.AddComponent<GameFeedPopEffect>();
			tmpEffect.shineParticle = PonyHost.NewChild(tmpPop, "Shine").AddComponent<ParticleSystem>();
			tmpEffect.disappearParticle = PonyHost.NewChild(tmpPop, "Disappear").AddComponent<ParticleSystem>();
			GameObject tmpTexture = PonyHost.NewChild(tmpPop, "Texture_pop");
			tmpTexture.AddComponent<UITexture>().depth = 40;
			(pPressTexture ? tmpTexture : tmpPop).AddComponent<BoxCollider>().size = new Vector3(80f, 80f, 1f);
			return tmpPop;
		}

		/// <summary>The "+n" star that rises over a slider or a category button.</summary>
		static GameObject AddStrengthStar()
		{
			GameObject tmpStar = new GameObject("AddStrengthStar");
			tmpStar.layer = PonyHost.UiLayer;
			tmpStar.AddComponent<AudioSource>().playOnAwake = false;
			Sprite(tmpStar, "Sprite_star", Vector3.zero);
			return tmpStar;
		}

		/// <summary>The thought bubble over the pony: the bubble is the Feed_Prompt button, the category icon sits in it.</summary>
		static GameObject FeedPrompt()
		{
			GameObject tmpPrompt = new GameObject("FeedPrompt");
			tmpPrompt.layer = PonyHost.UiLayer;
			tmpPrompt.AddComponent<AudioSource>().playOnAwake = false;
			GameFeedPrompt tmpFeedPrompt = tmpPrompt.AddComponent<GameFeedPrompt>();
			GameObject tmpBubble = MainScene.Button(tmpPrompt, "Bubble", GameButtonId.Feed_Prompt, Vector3.zero, 140, 120);
			tmpFeedPrompt.bubbleTrans = tmpBubble.transform;
			tmpFeedPrompt.categorySprite = Sprite(tmpPrompt, "Sprite_category", new Vector3(0f, 10f, 0f)).GetComponent<UISprite>();
			tmpFeedPrompt.categorySprite.depth = 30;
			tmpFeedPrompt.promptOffset = new Vector3(0.4f, 2.2f, 0f);
			return tmpPrompt;
		}

		/// <summary>The gift reward popup: the food's picture, two turning backgrounds, the "+n" number and a grey backdrop.</summary>
		static GameObject GiftEffect()
		{
			GameObject tmpGift = new GameObject("GiftEffect");
			tmpGift.layer = PonyHost.UiLayer;
			GameFeedGiftEffect tmpEffect = tmpGift.AddComponent<GameFeedGiftEffect>();
			tmpEffect.mGrayBgObj = PonyHost.NewChild(tmpGift, "Gray");
			tmpEffect.mGrayBgObj.AddComponent<UITexture>();
			tmpEffect.background1Trans = Sprite(tmpGift, "Background1", Vector3.zero).transform;
			tmpEffect.background2Trans = Sprite(tmpGift, "Background2", Vector3.zero).transform;
			GameObject tmpIcon = PonyHost.NewChild(tmpGift, "Texture_gift");
			tmpIcon.AddComponent<UITexture>();
			tmpEffect.giftIconTrans = tmpIcon.transform;
			tmpEffect.giftNumberTrans = Sprite(tmpGift, "Sprite_number", new Vector3(60f, -60f, 0f)).transform;
			return tmpGift;
		}

		/// <summary>The fly gift popup of the park: a board with an OK button and a close area, over the screen mask.</summary>
		static GameObject FlyGiftPopup()
		{
			GameObject tmpPopup = new GameObject("FlyGiftPopup");
			tmpPopup.layer = PonyHost.UiLayer;
			tmpPopup.AddComponent<UIPanel>().depth = 3;
			tmpPopup.AddComponent<TallenorUITransitionPlayer>();
			GameObject tmpBoard = PonyHost.NewChild(tmpPopup, "Texture_board");
			UITexture tmpTexture = tmpBoard.AddComponent<UITexture>();
			tmpTexture.width = 500;
			tmpTexture.height = 400;
			MainScene.Button(tmpPopup, "Button_OK", GameButtonId.Common_Next, new Vector3(0f, -120f, 0f), 160, 80);
			GameObject tmpClose = Sprite(tmpPopup, "Button_Close", new Vector3(220f, 170f, 0f));
			tmpClose.AddComponent<BoxCollider>().size = new Vector3(80f, 80f, 1f);
			tmpClose.AddComponent<UIButton>();
			return tmpPopup;
		}

		#endregion

		#region effect and object prefabs

		/// <summary>An interaction object ("home_*"): its clips, collider and sound; the nozzle also holds its spray.</summary>
		static GameObject InteractionObject(string[] pNameAndClips)
		{
			GameObject tmpObject = new GameObject(pNameAndClips[0]);
			string[] tmpClips = new string[pNameAndClips.Length - 1];
			System.Array.Copy(pNameAndClips, 1, tmpClips, 0, tmpClips.Length);
			Animated(tmpObject, tmpClips);
			BoxCollider tmpCollider = tmpObject.AddComponent<BoxCollider>();
			tmpCollider.center = new Vector3(0f, 0.15f, 0f);
			tmpCollider.size = new Vector3(0.3f, 0.3f, 0.3f);
			tmpObject.AddComponent<MeshRenderer>();
			if (pNameAndClips[0] == "home_nozzle")
			{
				PonyHost.NewChild(tmpObject, "Spray").AddComponent<ParticleSystem>();
			}
			return tmpObject;
		}

		static GameObject Particles(string pName)
		{
			GameObject tmpObject = new GameObject(pName);
			tmpObject.AddComponent<ParticleSystem>();
			tmpObject.AddComponent<AudioSource>().playOnAwake = false;
			return tmpObject;
		}

		#endregion

		#region builders

		static GameObject Tagged(GameObject pParent, string pName, string pTag)
		{
			GameObject tmpObject = PonyHost.NewChild(pParent, pName);
			tmpObject.tag = pTag;
			return tmpObject;
		}

		static GameObject Sprite(GameObject pParent, string pName, Vector3 pPos)
		{
			GameObject tmpObject = PonyHost.NewChild(pParent, pName);
			tmpObject.transform.localPosition = pPos;
			tmpObject.AddComponent<UISprite>().spriteName = pName.ToLower();
			return tmpObject;
		}

		/// <summary>A solid object of the level: a box collider standing on its origin, a renderer and a sound.</summary>
		static GameObject Solid(GameObject pParent, string pName, Vector3 pPos, Vector3 pSize)
		{
			GameObject tmpObject = PonyHost.NewChild(pParent, pName);
			tmpObject.transform.localPosition = pPos;
			BoxCollider tmpCollider = tmpObject.AddComponent<BoxCollider>();
			tmpCollider.center = new Vector3(0f, pSize.y / 2f, 0f);
			tmpCollider.size = pSize;
			tmpObject.AddComponent<MeshRenderer>();
			tmpObject.AddComponent<AudioSource>().playOnAwake = false;
			return tmpObject;
		}

		/// <summary>An Animation holding these clips (1 s each), the first as its default clip.</summary>
		static Animation Animated(GameObject pObject, params string[] pClips)
		{
			Animation tmpAnimation = pObject.AddComponent<Animation>();
			tmpAnimation.playAutomatically = false;
			foreach (string tmpName in pClips)
			{
				AnimationClip tmpClip = new AnimationClip();
				tmpClip.name = tmpName;
				tmpClip.length = 1f;
				tmpClip.wrapMode = WrapMode.Once;
				tmpAnimation.AddClip(tmpClip, tmpName);
				if (tmpAnimation.clip == null)
				{
					tmpAnimation.clip = tmpClip;
				}
			}
			if (pObject.GetComponent<AudioSource>() == null)
			{
				pObject.AddComponent<AudioSource>().playOnAwake = false;
			}
			return tmpAnimation;
		}

		#endregion
	}
}
