// The Unity host's part: the objects that the scene and prefab files would hold for this area, registered with the engine stand-in.
// The prefab "scene_manager_shower" (GameShowerSceneManager with its UI: the eight tools, checklist, progress, tips) and the level "Shower"
// (bubbles, water and foam particles, the leaves and loose hairs that the scene hangs on the pony's bones).
using RenreRia.GlobalCommon;
using UnityEngine;

namespace PonyExample
{
	public static class ShowerScene
	{
		/// <summary>The level's index in the build settings.</summary>
		public const int LevelIndex = 6;

		/// <summary>The eight tools in the menu's order: page one (from the top), then page two.</summary>
		public static readonly ShowerToolType[] Tools =
		{
			ShowerToolType.Shower_MessionComb, ShowerToolType.Shower_MessionShampoo, ShowerToolType.Shower_MessionNozzle, ShowerToolType.Shower_MessionTowel,
			ShowerToolType.Shower_MessionBlower, ShowerToolType.Shower_MessionBrush, ShowerToolType.Shower_MessionFlour, ShowerToolType.Shower_MessionPerfume,
		};

		/// <summary>The tool that stays locked ("get free") until a reward video is watched.</summary>
		public const ShowerToolType LockedTool = ShowerToolType.Shower_MessionPerfume;

		/// <summary>How far the tool menu moves to show page two (GameShowerToolController moves it by this much).</summary>
		const float PageHeight = 770f;

		static GameObject sBubblePrefab;
		static UIAtlas sAtlas;

		/// <summary>The pony's spa clips (GameData's Shower_* animations).</summary>
		static readonly string[] sPonyClips =
		{
			"SPA_ShakeWater", "SPA_Start_0", "SPA_Update_0", "SPA_End_0", "SPA_Start_1", "SPA_Update_1", "SPA_End_1", "SPA_Blower",
		};

		public static void Register()
		{
			foreach (string tmpClip in sPonyClips)
			{
				if (!MainScene.PonyClips.Contains(tmpClip)) MainScene.PonyClips.Add(tmpClip);
			}
			Host.BuildingPrefabs = true;
			try
			{
				sBubblePrefab = Bubble();
				Host.RegisterPrefab("scene_manager_shower", Manager());
			}
			finally
			{
				Host.BuildingPrefabs = false;
			}
			Host.RegisterLevel("Shower", LevelIndex, BuildLevel);
		}

		/// <summary>The name of a tool's object in the UI ("Tool_Comb"...).</summary>
		public static string ToolName(ShowerToolType pType)
		{
			return "Tool_" + pType.ToString().Replace("Shower_Mession", "");
		}

		#region level

		/// <summary>The level "Shower": the bubble emitter, the water, foam and finish particles, the leaves and hairs placed on the pony's
		/// left flank where it stands in the spa (the scene moves them onto its bones), and the head shield.</summary>
		public static void BuildLevel()
		{
			GameObject tmpEmitter = new GameObject("BubbleEmitter");
			GameBubbleEmitController tmpEmit = tmpEmitter.AddComponent<GameBubbleEmitController>();
			tmpEmit.targetBubblePrefab = sBubblePrefab;
			// bubbles rise from the floor beside the pony (left of it on the screen), not over the flank being washed
			tmpEmit.targetCreatArea = new Vector4(-1.3f, -1.1f, 1.25f, 1.45f);

			Particles(new GameObject("ShapooParticlePrefab"), true, true).transform.position = Vector3.down * 100f;
			Particles(new GameObject("WaterEffectParent").AddChild("WaterShake"), false, false);
			Particles(new GameObject("FinishedParticle"), false, false).GetComponent<ParticleSystem>().duration = 0.5f;
			GameObject tmpSingles = new GameObject("ShowerSingleCompleteParents");
			for (int i = 0; i < 3; i++)
			{
				Particles(tmpSingles.AddChild("SingleComplete_" + i), false, false);
			}

			// seven leaves for the comb, five loose hairs for the brush, on the flank that faces the camera
			Stuck(new GameObject("Leaf_Parent_Ribcage"), "Leaf", ShowerColliderType.LeafType, new Vector2(1.35f, 0.45f), new Vector2(1.05f, 0.45f), new Vector2(0.75f, 0.45f));
			Stuck(new GameObject("Leaf_Parent_Pelvis"), "Leaf", ShowerColliderType.LeafType, new Vector2(1.35f, -0.55f), new Vector2(0.75f, -0.55f));
			Stuck(new GameObject("Leaf_Parent_Head"), "Leaf", ShowerColliderType.LeafType, new Vector2(1.5f, 0.75f), new Vector2(1.2f, 0.75f));
			Stuck(new GameObject("Hair_Ribcage_Parent"), "Hair", ShowerColliderType.Hair, new Vector2(1.2f, 0.15f), new Vector2(0.9f, 0.15f), new Vector2(0.6f, 0.15f));
			Stuck(new GameObject("Hair_Pelvis_Parent"), "Hair", ShowerColliderType.Hair, new Vector2(1.05f, -0.25f), new Vector2(0.6f, -0.25f));
			new GameObject("PonyHeadShield").transform.position = new Vector3(0f, 1.5f, 0.75f);
		}

		/// <summary>Leaves or hairs on the pony's left side (x = -0.5), at (height, depth) pairs: a renderer, a box collider and the collider data the tools look for.</summary>
		static void Stuck(GameObject pParent, string pName, ShowerColliderType pType, params Vector2[] pSpots)
		{
			for (int i = 0; i < pSpots.Length; i++)
			{
				GameObject tmpObj = pParent.AddChild(pName + "_" + i);
				tmpObj.transform.position = new Vector3(-0.52f, pSpots[i].x, pSpots[i].y);
				tmpObj.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
				tmpObj.AddComponent<BoxCollider>().size = new Vector3(0.06f, 0.14f, 0.14f);
				tmpObj.AddComponent<GameShowerColliderData>().selfShowerColliderType = pType;
			}
		}

		static GameObject Particles(GameObject pObj, bool pPlayOnAwake, bool pLoop)
		{
			ParticleSystem tmpParticles = pObj.AddComponent<ParticleSystem>();
			tmpParticles.playOnAwake = pPlayOnAwake;
			tmpParticles.loop = pLoop;
			tmpParticles.duration = 1f;
			tmpParticles.startLifetime = 0.5f;
			return pObj;
		}

		/// <summary>A rising bubble: a sphere collider to tap and its burst.</summary>
		static GameObject Bubble()
		{
			GameObject tmpBubble = new GameObject("Bubble");
			tmpBubble.AddComponent<MeshRenderer>();
			tmpBubble.AddComponent<SphereCollider>().radius = 0.5f;
			GameObject tmpBurst = new GameObject("BubbleExplosion");
			Particles(tmpBurst, false, false);
			tmpBubble.AddComponent<GameObjectLookAtMainCamera>().selfExplosionPrefab = tmpBurst;
			return tmpBubble;
		}

		#endregion

		#region prefab

		/// <summary>"scene_manager_shower": the manager with its inspector values: UI root, background, the four layer materials, sounds and finale prefabs.</summary>
		static GameObject Manager()
		{
			GameObject tmpManager = new GameObject("scene_manager_shower");
			tmpManager.AddComponent<AudioSource>().playOnAwake = false;
			GameShowerSceneManager tmpScene = tmpManager.AddComponent<GameShowerSceneManager>();
			tmpScene.uiRootObjectPrefab = Ui();
			GameObject tmpBackground = new GameObject("Texture_Background");
			tmpBackground.AddComponent<UITexture>();
			tmpScene.sceneBackgroundObjectPrefab = tmpBackground;

			tmpScene.stainMaterialResName = LayerMaterial("pony_spa_stain", new Color(0.55f, 0.4f, 0.25f, 1f));
			tmpScene.waterMaterialResName = LayerMaterial("pony_spa_water", new Color(0.7f, 0.85f, 1f, 1f));
			tmpScene.towelMaterialResName = LayerMaterial("pony_spa_towel", new Color(1f, 1f, 0.95f, 1f));
			tmpScene.faceMatertialResName = LayerMaterial("pony_spa_face", new Color(1f, 0.6f, 0.65f, 1f));

			tmpScene.mFinishedEffectAudio = Clip("particle_effect");
			tmpScene.mBrushMoveAudio = Clip("6.01");
			tmpScene.mBrushDropAudio = Clip("1.02");
			tmpScene.mShampooMoveAudio = Clip("6.02");
			tmpScene.mNozzleWorkAudio = Clip("2.12");
			tmpScene.mTowelWorkAudio = Clip("6.03");
			tmpScene.mBlowerWorkAudio = Clip("6.04");
			tmpScene.mFlourWorkAudio = Clip("6.06");
			tmpScene.mPerfumeWorkAudio = Clip("6.05");
			tmpScene.mTipAudio = Clip("tip");
			tmpScene.mTapBubbleAudio = Clip("1.01");
			tmpScene.mMessionCompleteAudio = Clip("mession_complete");

			GameObject tmpFireworks = new GameObject("Fireworks");
			Particles(tmpFireworks, true, true);
			tmpScene.mFireWorkPrefab = tmpFireworks;
			GameObject tmpCongratulation = new GameObject("Congratulation");
			Sprite(tmpCongratulation, "spa_congratulation", Vector3.zero, 400, 120, 60);
			tmpScene.mCongratulationPrefab = tmpCongratulation;
			tmpScene.mGetGiftPrefab = GiftCard();
			return tmpManager;
		}

		/// <summary>The spa UI: leave and checklist buttons, progress, the checklist popup, the tool menu (two pages), tips, shield and anchors.</summary>
		static GameObject Ui()
		{
			GameObject tmpUi = new GameObject("UI Root (2D) - Shower");
			tmpUi.layer = PonyHost.UiLayer;
			tmpUi.AddComponent<UIPanel>();
			sAtlas = tmpUi.AddChild("Atlas_Shower").AddComponent<UIAtlas>();
			Sprite(tmpUi.AddChild("Sprite_Frame"), "spa_frame", new Vector3(0f, 370f, 0f), 1024, 28, 1);

			Button(tmpUi, "Button_Leave", GameButtonId.Race_Next, new Vector3(-450f, 180f, 0f), 90, 90);
			GameObject tmpCheckButton = Button(tmpUi, "SpriteCheckList", GameButtonId.Race_Back, new Vector3(-450f, 60f, 0f), 90, 90);
			Animation tmpShake = tmpCheckButton.AddComponent<Animation>();
			tmpShake.playAutomatically = false;
			tmpShake.clip = NewClip("checklist_shake", 0.5f);
			tmpShake.AddClip(tmpShake.clip, tmpShake.clip.name);

			// the progress of the whole wash
			GameObject tmpProgress = tmpUi.AddChild("Progress");
			tmpProgress.transform.localPosition = new Vector3(-250f, 320f, 0f);
			UISlider tmpSlider = tmpProgress.AddChild("Slider_Progress").AddComponent<UISlider>();
			Sprite(tmpSlider.gameObject, "spa_progress_bg", Vector3.zero, 300, 30, 10);
			GameObject tmpFill = tmpSlider.gameObject.AddChild("Sprite_Fill");
			Sprite(tmpFill, "spa_progress_fill", Vector3.zero, 300, 30, 11);
			tmpSlider.foregroundWidget = tmpFill.GetComponent<UISprite>();
			UILabel tmpLabel = tmpProgress.AddChild("Label_Progress").AddComponent<UILabel>();
			tmpLabel.transform.localPosition = new Vector3(190f, 0f, 0f);
			tmpLabel.depth = 12;

			// the checklist popup: gray background, a line per tool with its tick, the close button
			GameObject tmpList = tmpUi.AddChild("CheckList");
			GameShowerCureListData tmpListData = tmpList.AddComponent<GameShowerCureListData>();
			tmpListData.targetProgressSlider = tmpSlider;
			tmpListData.targetProgressLabel = tmpLabel;
			GameObject tmpGray = Button(tmpList, "Sprite_GrayBg", GameButtonId.Hospital_CloseCheckList, Vector3.zero, 1024, 768);
			tmpGray.GetComponent<UISprite>().depth = 100;
			tmpGray.GetComponent<UISprite>().color = new Color(0f, 0f, 0f, 0.5f);
			tmpListData.grayBgObj = tmpGray;
			GameObject tmpBoard = tmpList.AddChild("CheckListBoard");
			tmpListData.targetListParentObj = tmpBoard;
			Sprite(tmpBoard.AddChild("Sprite_Board"), "spa_checklist_board", Vector3.zero, 500, 600, 110).AddComponent<BoxCollider>().size = new Vector3(500f, 600f, 1f);
			Button(tmpBoard, "Button_Close", GameButtonId.Race_Continue, new Vector3(220f, 270f, 0f), 70, 70).GetComponent<UISprite>().depth = 120;
			GameObject[] tmpTicks = new GameObject[Tools.Length];
			for (int i = 0; i < Tools.Length; i++)
			{
				string tmpName = Tools[i].ToString().Replace("Shower_Mession", "");
				GameObject tmpLine = Sprite(tmpBoard.AddChild("Line_" + tmpName), "spa_checklist_" + tmpName.ToLower(), new Vector3(-40f, 210f - 60f * i, 0f), 300, 50, 115);
				tmpTicks[i] = Sprite(tmpLine.AddChild("Sprite_Tick"), "spa_checklist_tick", new Vector3(190f, 0f, 0f), 50, 50, 116);
				tmpTicks[i].SetActive(false);
			}
			tmpListData.combFinishObj = tmpTicks[0];
			tmpListData.shampooFinishObj = tmpTicks[1];
			tmpListData.nozzleFinishObj = tmpTicks[2];
			tmpListData.towelFinishObj = tmpTicks[3];
			tmpListData.blowerFinishObj = tmpTicks[4];
			tmpListData.brushFinishObj = tmpTicks[5];
			tmpListData.flourFinishObj = tmpTicks[6];
			tmpListData.perfumeFinishObj = tmpTicks[7];

			// the tool menu in the strip on the right: page one in view, page two above it
			GameObject tmpRight = tmpUi.AddChild("RightParent");
			Sprite(tmpRight, "spa_tool_strip", new Vector3(430f, 0f, 0f), 150, 768, 5).AddComponent<BoxCollider>().size = new Vector3(150f, 768f, 1f);
			GameObject tmpMenu = tmpRight.AddChild("ToolMenu");
			tmpMenu.transform.localPosition = Vector3.zero;
			for (int i = 0; i < Tools.Length; i++)
			{
				Tool(tmpMenu, Tools[i], new Vector3(0f, 240f - 160f * (i % 4) + (i < 4 ? 0f : PageHeight), 0f));
			}
			Arrow(tmpRight, "Button_PageUp", new Vector3(0f, 350f, 0f), Vector3.down * PageHeight, tmpMenu.transform);
			Arrow(tmpRight, "Button_PageDown", new Vector3(0f, -350f, 0f), Vector3.zero, tmpMenu.transform);

			GameObject tmpTip = tmpUi.AddChild("ToolTip");
			GameHospitalTipData tmpTipData = tmpTip.AddComponent<GameHospitalTipData>();
			GameObject tmpHand = Sprite(tmpTip.AddChild("Sprite_TipHand"), "spa_tip_hand", new Vector3(0f, 0f, 0f), 80, 80, 50);
			tmpHand.SetActive(false);
			tmpTipData.targetTipObjs = new GameObject[] { tmpHand };

			GameObject tmpCircle = tmpUi.AddChild("FillCircleParent");
			Sprite(tmpCircle.AddChild("SpriteFillCircle"), "spa_fill_circle", new Vector3(-300f, 200f, 0f), 80, 80, 30).GetComponent<UISprite>().type = UISprite.Type.Filled;

			GameObject tmpShield = Sprite(tmpUi.AddChild("Showr_Sprite_ToolShield"), "spa_tool_shield", Vector3.zero, 1024, 768, 25);
			tmpShield.GetComponent<UISprite>().color = Color.clear;
			tmpShield.AddComponent<BoxCollider>().size = new Vector3(1024f, 768f, 1f);

			GameObject tmpArrows = tmpUi.AddChild("HairOrLeafTipParent");
			for (int i = 0; i < 12; i++)
			{
				Sprite(tmpArrows.AddChild("Sprite_TipArrow_" + i), "spa_tip_arrow", Vector3.zero, 40, 60, 40);
			}
			GameObject tmpComplete = tmpUi.AddChild("CompleteParticleParent");
			for (int i = 0; i < 3; i++)
			{
				Particles(tmpComplete.AddChild("CompleteParticle_" + i), false, false);
			}
			tmpUi.AddChild("Top").transform.localPosition = new Vector3(0f, 250f, 0f);
			tmpUi.AddChild("Center");
			tmpUi.AddChild("Bottom").transform.localPosition = new Vector3(0f, -250f, 0f);
			return tmpUi;
		}

		/// <summary>A tool in its slot at the slot's origin: its drag handle (collider, sprite, depth change), icon, finished mark and the particles of the tools that spray;
		/// the locked tool's slot also holds the "get free" and lock covers.</summary>
		static void Tool(GameObject pMenu, ShowerToolType pType, Vector3 pPos)
		{
			string tmpName = ToolName(pType);
			GameObject tmpSlot = pMenu.AddChild("Slot_" + tmpName.Substring(5));
			tmpSlot.transform.localPosition = pPos;
			GameObject tmpTool = Sprite(tmpSlot.AddChild(tmpName), "spa_tool_handle", Vector3.zero, 120, 120, 30);
			tmpTool.AddComponent<BoxCollider>().size = new Vector3(120f, 120f, 1f);
			GameObject tmpIcon = Sprite(tmpTool.AddChild("Sprite_Icon"), "spa_" + tmpName.ToLower(), Vector3.zero, 110, 110, 31);
			GameHospitalChangeUIDepth tmpDepth = tmpTool.AddComponent<GameHospitalChangeUIDepth>();
			tmpDepth.targetUIWidgets = new UIWidget[] { tmpTool.GetComponent<UISprite>(), tmpIcon.GetComponent<UISprite>() };
			tmpDepth.targetUIDepths = new int[] { 60, 61 };
			tmpDepth.resumeUIDepths = new int[] { 30, 31 };
			GameObject tmpMark = Sprite(tmpTool.AddChild("Sprite_Finished"), "spa_tool_finished", new Vector3(40f, -40f, 0f), 40, 40, 32);
			tmpMark.SetActive(false);
			TweenScale tmpScale = tmpMark.AddComponent<TweenScale>();
			tmpScale.from = Vector3.one * 0.01f;
			tmpScale.to = Vector3.one;
			tmpScale.duration = 0.3f;
			tmpScale.enabled = false;
			UIPlayTween tmpPlay = tmpTool.AddComponent<UIPlayTween>();
			tmpPlay.tweenTarget = tmpMark;
			tmpPlay.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
			tmpPlay.enabled = false;
			if (pType == ShowerToolType.Shower_MessionNozzle || pType == ShowerToolType.Shower_MessionBlower
				|| pType == ShowerToolType.Shower_MessionFlour || pType == ShowerToolType.Shower_MessionPerfume)
			{
				Particles(tmpTool.AddChild("Particle_Spray"), false, true);
			}
			GameShowerToolController tmpController = tmpTool.AddComponent<GameShowerToolController>();
			tmpController.selfToolType = pType;
			tmpController.targetChildSprite = tmpIcon.GetComponent<UISprite>();
			tmpController.onNormalScale = Vector3.one;
			tmpController.onDragedScale = Vector3.one * 1.2f;
			tmpController.onNormalEular = Vector3.zero;
			tmpController.onDragedEular = Vector3.zero;
			tmpController.onDragedSpriteName = pType == ShowerToolType.Shower_MessionNozzle ? "spa_tool_nozzle_on" : "";
			if (pType == LockedTool)
			{
				GameShowerToolLockController tmpLock = tmpSlot.AddComponent<GameShowerToolLockController>();
				tmpLock.mGetFreeObj = Sprite(tmpSlot.AddChild("Sprite_GetFree"), "common_get_free", Vector3.zero, 120, 120, 35);
				tmpLock.mGetFreeObj.AddComponent<BoxCollider>().size = new Vector3(120f, 120f, 1f);
				tmpLock.mLockObj = Sprite(tmpSlot.AddChild("Sprite_Lock"), "common_lock", Vector3.zero, 120, 120, 35);
				tmpLock.mLockObj.AddComponent<BoxCollider>().size = new Vector3(120f, 120f, 1f);
			}
		}

		static void Arrow(GameObject pParent, string pName, Vector3 pPos, Vector3 pTarget, Transform pMenu)
		{
			GameObject tmpArrow = Sprite(pParent.AddChild(pName), "spa_arrow", pPos, 80, 50, 20);
			tmpArrow.AddComponent<BoxCollider>().size = new Vector3(80f, 50f, 1f);
			GameScrollViewArrawController tmpController = tmpArrow.AddComponent<GameScrollViewArrawController>();
			tmpController.targetPos = pTarget;
			tmpController.targetMoveTrans = pMenu;
		}

		/// <summary>The gift card of the finale: turning rays, the gift, its count and the gray background; a tap on it sends it away.</summary>
		static GameObject GiftCard()
		{
			GameObject tmpCard = new GameObject("GiftCard");
			tmpCard.layer = PonyHost.UiLayer;
			GameFeedGiftEffect tmpEffect = tmpCard.AddComponent<GameFeedGiftEffect>();
			tmpEffect.mGrayBgObj = Sprite(tmpCard.AddChild("Sprite_GrayBg"), "common_gray", Vector3.zero, 1024, 768, 150);
			tmpEffect.background1Trans = Sprite(tmpCard.AddChild("Sprite_Rays1"), "feed_gift_rays", Vector3.zero, 400, 400, 151).transform;
			tmpEffect.background2Trans = Sprite(tmpCard.AddChild("Sprite_Rays2"), "feed_gift_rays", Vector3.zero, 400, 400, 152).transform;
			GameObject tmpIcon = tmpCard.AddChild("Texture_Gift");
			UITexture tmpTexture = tmpIcon.AddComponent<UITexture>();
			tmpTexture.width = 200;
			tmpTexture.height = 200;
			tmpTexture.depth = 153;
			tmpEffect.giftIconTrans = tmpIcon.transform;
			tmpEffect.giftNumberTrans = Sprite(tmpCard.AddChild("Sprite_Number"), "feed_addstrength_effect_01", new Vector3(100f, -100f, 0f), 60, 60, 154).transform;
			Button(tmpCard, "Button_Gift", GameButtonId.Feed_Gift, Vector3.zero, 300, 300).GetComponent<UISprite>().depth = 155;
			return tmpCard;
		}

		#endregion

		#region builders

		static GameObject Sprite(GameObject pObj, string pSprite, Vector3 pPos, int pWidth, int pHeight, int pDepth)
		{
			pObj.layer = PonyHost.UiLayer;
			pObj.transform.localPosition = pPos;
			UISprite tmpSprite = pObj.AddComponent<UISprite>();
			tmpSprite.atlas = sAtlas;
			tmpSprite.spriteName = pSprite;
			tmpSprite.width = pWidth;
			tmpSprite.height = pHeight;
			tmpSprite.depth = pDepth;
			return pObj;
		}

		/// <summary>The main scene's NGUI button, drawn from the spa atlas.</summary>
		static GameObject Button(GameObject pParent, string pName, GameButtonId pId, Vector3 pPos, int pWidth, int pHeight)
		{
			GameObject tmpButton = MainScene.Button(pParent, pName, pId, pPos, pWidth, pHeight);
			tmpButton.GetComponent<UISprite>().atlas = sAtlas;
			return tmpButton;
		}

		static GameObject AddChild(this GameObject pParent, string pName)
		{
			return PonyHost.NewChild(pParent, pName);
		}

		static Material LayerMaterial(string pName, Color pColor)
		{
			Material tmpMaterial = new Material(Shader.Find("TallenorPony/Spa"));
			tmpMaterial.name = pName;
			tmpMaterial.color = pColor;
			return tmpMaterial;
		}

		static AnimationClip NewClip(string pName, float pLength)
		{
			AnimationClip tmpClip = new AnimationClip();
			tmpClip.name = pName;
			tmpClip.length = pLength;
			return tmpClip;
		}

		static AudioClip Clip(string pName)
		{
			return AudioClip.Create(pName, 44100, 1, 44100, false);
		}

		#endregion
	}
}
