// The Unity host's part: the objects that the scene and prefab files would hold for this area, registered with the engine stand-in.
// The prefab "scene_manager_race" (GameRaceSceneManager with its UI, the AI doll, effects and sounds), the level "Race"
// (track, ground, coins, pickups, vines, ramp, finish line, camera path, speed lines, magnet, shield), the tutorial's
// "TeachTipParent" and the new-version/rating popup "common_retaus".
using RenreRia.GlobalCommon;
using UnityEngine;

namespace PonyExample
{
	public static class RaceScene
	{
		public const int LevelIndex = 5;

		/// <summary>The ground's layer (the race's ground ray) and its height: level at the start line (where the pony stands in every scene),
		/// a hill up to GroundY between HillStart and HillEnd, then level (the fly and the ramps land on GroundY).</summary>
		public const int GroundLayer = 12;
		public const float GroundY = 20f;
		const float HillStart = 10f, HillEnd = 90f;

		/// <summary>The lane offset from the track's middle (the race code's lane x).</summary>
		public const float LaneWidth = 2.2f;

		/// <summary>Track: 165 points 4.8 apart (at top speed the pony passes them as fast as its mark crosses the distance bar);
		/// straight, a gentle turn between TurnStart and TurnEnd, then straight.</summary>
		public const int PointCount = 165;
		public const float PointSpacing = 4.8f;
		const float TurnStart = 150f, TurnEnd = 250f, TurnAngle = 25f;

		/// <summary>Where things lie along the track (distance from the start), lane -1 left, 0 middle, 1 right.</summary>
		public const float FirstCoin = 100f, CoinSpacing = 3.4f, ShieldAt = 205f, CenterVineAt = 215f, MagnetAt = 230f,
			SideCoinsAt = 240f, LeftVineAt = 270f, RightVineAt = 280f, RampAt = 300f, FlyAt = 330f, EndLineAt = 740f;
		public const int MiddleCoins = 30, SideCoins = 6;

		/// <summary>The tutorial's tips along the track.</summary>
		public const float TipLeftAt = 25f, TipRightAt = 50f, TipUpAt = 75f, TipGetStarAt = 90f;

		/// <summary>The ramp's inspector values.</summary>
		public const float RampTopY = 26f, RampFallY = 20.01f, RampPassSpeed = 2.2f;

		public static readonly string[] PonyClipNames = { "idle", "race_run", "race_jump", "race_crouch", "run_collide", "dress_03", "dress_04", "fly_01" };

		public static void Register()
		{
			foreach (string tmpClip in PonyClipNames)
			{
				if (!MainScene.PonyClips.Contains(tmpClip))
				{
					MainScene.PonyClips.Add(tmpClip);
				}
			}
			Host.RegisterLevel("Race", LevelIndex, BuildLevel);
			Host.BuildingPrefabs = true;
			try
			{
				sCoinSparkle = Effect("Effect_CoinSparkle");
				Host.RegisterPrefab("scene_manager_race", SceneManager());
				Host.RegisterPrefab("TeachTipParent", TeachTips());
				Host.RegisterPrefab("common_retaus", Retaus());
			}
			finally
			{
				Host.BuildingPrefabs = false;
			}
		}

		#region track

		/// <summary>The track's heading (degrees around Y) at a distance: 180 (towards -Z), turning by TurnAngle over the turn.</summary>
		static float Heading(float pDistance)
		{
			float t = Mathf.Clamp01((pDistance - TurnStart) / (TurnEnd - TurnStart));
			return 180f - TurnAngle * t;
		}

		static float GroundHeight(float pDistance)
		{
			return GroundY * Mathf.Clamp01((pDistance - HillStart) / (HillEnd - HillStart));
		}

		/// <summary>The track's middle at a distance (small steps along the heading), on the ground.</summary>
		public static Vector3 Middle(float pDistance)
		{
			Vector3 tmpPos = Vector3.zero;
			const float tmpStep = 0.2f;
			for (float d = 0f; d < pDistance; d += tmpStep)
			{
				float tmpLen = Mathf.Min(tmpStep, pDistance - d);
				float tmpRad = Heading(d + tmpLen * 0.5f) * Mathf.Deg2Rad;
				tmpPos += new Vector3(Mathf.Sin(tmpRad), 0f, Mathf.Cos(tmpRad)) * tmpLen;
			}
			tmpPos.y = GroundHeight(pDistance);
			return tmpPos;
		}

		/// <summary>A point on a lane at a distance, pHeight above the ground.</summary>
		public static Vector3 OnTrack(float pDistance, int pLane, float pHeight = 0f)
		{
			float tmpRad = Heading(pDistance) * Mathf.Deg2Rad;
			Vector3 tmpRight = new Vector3(Mathf.Cos(tmpRad), 0f, -Mathf.Sin(tmpRad));
			return Middle(pDistance) + tmpRight * (pLane * LaneWidth) + Vector3.up * pHeight;
		}

		static Quaternion Facing(float pDistance)
		{
			return Quaternion.Euler(0f, Heading(pDistance), 0f);
		}

		#endregion

		#region level

		/// <summary>The level "Race": what GameRaceSceneManager and the track's components find when it loads.</summary>
		public static void BuildLevel()
		{
			GameObject tmpLevel = new GameObject("Race_Level");

			// the ground: the start's level, the hill (a slab tilted about X) and the high level
			Ground(tmpLevel, "Race_Ground_Start", new Vector3(0f, -0.5f, 45f), 110f, 0f);
			float tmpHillLength = Vector2.Distance(new Vector2(HillStart, 0f), new Vector2(HillEnd, GroundY));
			float tmpHillAngle = Mathf.Atan2(GroundY, HillEnd - HillStart);
			Vector3 tmpHillTop = new Vector3(0f, GroundY * 0.5f, -(HillStart + HillEnd) * 0.5f);
			Ground(tmpLevel, "Race_Ground_Hill", tmpHillTop - 0.5f * new Vector3(0f, Mathf.Cos(tmpHillAngle), Mathf.Sin(tmpHillAngle)), tmpHillLength, tmpHillAngle * Mathf.Rad2Deg);
			Ground(tmpLevel, "Race_Ground_High", new Vector3(0f, GroundY - 0.5f, -HillEnd - 555f), 1110f, 0f);

			GameObject tmpPoints = PonyHost.NewChild(tmpLevel, "Race_Pony_Points");
			for (int i = 0; i < PointCount; i++)
			{
				PonyHost.NewChild(tmpPoints, "p" + i).transform.position = Middle(i * PointSpacing);
			}
			tmpPoints.AddComponent<GameTrackPoints>();

			// the countdown's camera flight: the camera rides "camera_move_path_001" and looks at "camera_move_focus_001" (the pony)
			GameObject tmpCameraAnim = PonyHost.NewChild(tmpLevel, "camera_move_001");
			tmpCameraAnim.transform.position = Middle(0f);
			Animated(tmpCameraAnim, "camera_move_001", 4.5f, WrapMode.Once);
			PonyHost.NewChild(tmpCameraAnim, "camera_move_path_001").transform.localPosition = new Vector3(4f, 3f, -9f);
			PonyHost.NewChild(tmpCameraAnim, "camera_move_focus_001").transform.localPosition = new Vector3(0f, 1f, 0f);

			for (int i = 0; i < MiddleCoins; i++)
			{
				Coin(tmpLevel, "Coin_" + i, FirstCoin + i * CoinSpacing, 0);
			}
			for (int i = 0; i < SideCoins; i++)
			{
				Coin(tmpLevel, "Coin_Left_" + i, SideCoinsAt + i * CoinSpacing, -1);
				Coin(tmpLevel, "Coin_Right_" + i, SideCoinsAt + i * CoinSpacing, 1);
			}
			Pickup(tmpLevel, "Prop_Shield", GameObstacleType.Shield, ShieldAt);
			Pickup(tmpLevel, "Prop_Magnet", GameObstacleType.Magnet, MagnetAt);
			Pickup(tmpLevel, "Prop_Fly", GameObstacleType.Fly, FlyAt);
			Vine(tmpLevel, "Vine_Bottom_Middle", GameObstacleType.BottomVine, CenterVineAt, 0);
			Vine(tmpLevel, "Vine_Middle_Left", GameObstacleType.MiddleVine, LeftVineAt, -1);
			Vine(tmpLevel, "Vine_Bottom_Right", GameObstacleType.BottomVine, RightVineAt, 1);

			GameObject tmpRamp = Across(tmpLevel, "Ramp_Jump", RampAt, 1.5f);
			GameSceneContentInteractionJump tmpJump = tmpRamp.AddComponent<GameSceneContentInteractionJump>();
			tmpJump.mPassSpeed = RampPassSpeed;
			tmpJump.mJumpTopPosY = RampTopY;
			tmpJump.mJumpFallPosY = RampFallY;
			GameObject tmpWind = PonyHost.NewChild(tmpRamp, "Ramp_Wind");
			tmpWind.AddComponent<MeshRenderer>();
			tmpWind.AddComponent<GameRaceWindUvEffect>().mUvChangeSpeed = 2f;

			// the finish: the banner (the race moves it onto the pony and hangs the camera on it) and the line's trigger
			GameObject tmpEndLine = PonyHost.NewChild(tmpLevel, "EndLineParent");
			tmpEndLine.transform.position = OnTrack(EndLineAt, 0);
			tmpEndLine.transform.rotation = Facing(EndLineAt);
			PonyHost.NewChild(tmpEndLine, "EndLine_Banner").AddComponent<MeshRenderer>();
			Across(tmpLevel, "EndLine", EndLineAt, 16f).AddComponent<GameRaceInteractionData>().mInteractionType = GameInteractionType.EndLine;

			// the effects the race puts on the pony
			SpeedLine(PonyHost.NewChild(tmpLevel, "SpeedLine_Big"), "SpeedLineBig");
			SpeedLine(PonyHost.NewChild(tmpLevel, "SpeedLine_Small"), "SpeedLineSmall");
			SpeedLine(PonyHost.NewChild(tmpLevel, "SpeedLine_Middle"), "SpeedLineMiddle");
			GameObject tmpMagnet = PonyHost.NewChild(tmpLevel, "Magnet");
			tmpMagnet.tag = "Magnet";
			SpeedLine(PonyHost.NewChild(tmpMagnet, "Magnet_Line"), null);
			GameObject tmpMagnetCollider = PonyHost.NewChild(tmpMagnet, "Magnet_Collider");
			tmpMagnetCollider.tag = "MagnetCollider";
			BoxCollider tmpMagnetBox = tmpMagnetCollider.AddComponent<BoxCollider>();
			tmpMagnetBox.isTrigger = true;
			tmpMagnetBox.center = new Vector3(0f, 1f, 6f);
			tmpMagnetBox.size = new Vector3(8f, 4f, 14f);
			GameObject tmpShield = PonyHost.NewChild(tmpLevel, "Shield");
			tmpShield.tag = "Shield";
			tmpShield.AddComponent<MeshRenderer>();
			PropEffect(PonyHost.NewChild(tmpLevel, "Effect_GetCoin"), "GetCoinEffect");
			PropEffect(PonyHost.NewChild(tmpLevel, "Effect_GetProp"), "GetPropEffect");
		}

		static void Ground(GameObject pParent, string pName, Vector3 pCenter, float pLength, float pTilt)
		{
			GameObject tmpGround = PonyHost.NewChild(pParent, pName);
			tmpGround.layer = GroundLayer;
			tmpGround.transform.position = pCenter;
			tmpGround.transform.eulerAngles = new Vector3(pTilt, 0f, 0f);
			tmpGround.AddComponent<BoxCollider>().size = new Vector3(1200f, 1f, pLength);
		}

		static GameObject Placed(GameObject pParent, string pName, float pDistance, int pLane, float pHeight)
		{
			GameObject tmpObj = PonyHost.NewChild(pParent, pName);
			tmpObj.transform.position = OnTrack(pDistance, pLane, pHeight);
			tmpObj.transform.rotation = Facing(pDistance);
			return tmpObj;
		}

		static BoxCollider Trigger(GameObject pObj, Vector3 pSize)
		{
			BoxCollider tmpBox = pObj.AddComponent<BoxCollider>();
			tmpBox.size = pSize;
			tmpBox.isTrigger = true;
			return tmpBox;
		}

		/// <summary>A coin in its own holder (a taken coin hides its holder).</summary>
		static void Coin(GameObject pParent, string pName, float pDistance, int pLane)
		{
			GameObject tmpHolder = Placed(pParent, pName, pDistance, pLane, 0f);
			GameObject tmpCoin = PonyHost.NewChild(tmpHolder, "coin");
			tmpCoin.transform.localPosition = new Vector3(0f, 0.8f, 0f);
			tmpCoin.AddComponent<MeshRenderer>();
			Trigger(tmpCoin, new Vector3(0.8f, 0.8f, 0.3f));
			GameRaceObstacleData tmpData = tmpCoin.AddComponent<GameRaceObstacleData>();
			tmpData.mObstacleType = GameObstacleType.Coin;
			tmpData.ObstacleName = "coin";
			tmpData.mIsAutoRotate = true;
			tmpData.mChildEffectParticle = sCoinSparkle;
		}

		/// <summary>The sparkle a taken coin leaves (a prefab: the coins' inspector value), made with the prefabs.</summary>
		static GameObject sCoinSparkle;

		static void Pickup(GameObject pParent, string pName, GameObstacleType pType, float pDistance)
		{
			GameObject tmpProp = Placed(pParent, pName, pDistance, 0, 0.9f);
			tmpProp.AddComponent<MeshRenderer>();
			Trigger(tmpProp, new Vector3(1f, 1f, 0.4f));
			GameRaceObstacleData tmpData = tmpProp.AddComponent<GameRaceObstacleData>();
			tmpData.mObstacleType = pType;
			tmpData.ObstacleName = pName;
		}

		/// <summary>A vine across one lane: a bottom one is jumped over, a middle one (head high) is passed on another lane.</summary>
		static void Vine(GameObject pParent, string pName, GameObstacleType pType, float pDistance, int pLane)
		{
			bool tmpBottom = pType == GameObstacleType.BottomVine;
			GameObject tmpVine = Placed(pParent, pName, pDistance, pLane, tmpBottom ? 0.3f : 1.2f);
			tmpVine.AddComponent<MeshRenderer>();
			Trigger(tmpVine, new Vector3(1.8f, tmpBottom ? 0.6f : 1.5f, 0.4f));
			GameRaceObstacleData tmpData = tmpVine.AddComponent<GameRaceObstacleData>();
			tmpData.mObstacleType = pType;
			tmpData.ObstacleName = pName;
		}

		/// <summary>A trigger across the three lanes.</summary>
		static GameObject Across(GameObject pParent, string pName, float pDistance, float pHeight)
		{
			GameObject tmpObj = Placed(pParent, pName, pDistance, 0, pHeight * 0.5f);
			Trigger(tmpObj, new Vector3(3f * LaneWidth + 2f, pHeight, 0.5f));
			return tmpObj;
		}

		static void SpeedLine(GameObject pObj, string pTag)
		{
			if (pTag != null)
			{
				pObj.tag = pTag;
			}
			Material tmpMaterial = new Material(Shader.Find("Particles/Additive"));
			tmpMaterial.SetColor("_TintColor", Color.clear);
			pObj.AddComponent<MeshRenderer>().sharedMaterial = tmpMaterial;
			GameRaceSpeedLineController tmpLine = pObj.AddComponent<GameRaceSpeedLineController>();
			tmpLine.mSpeedLineHideColor = Color.clear;
			tmpLine.mStoredColrs = new Color[] { new Color(1f, 1f, 1f, 0.6f), new Color(1f, 0.9f, 0.5f, 0.6f) };
		}

		static void PropEffect(GameObject pObj, string pTag)
		{
			pObj.tag = pTag;
			GameObject tmpEffect = PonyHost.NewChild(pObj, "Effect");
			Material tmpMaterial = new Material(Shader.Find("Particles/Additive"));
			tmpMaterial.SetColor("_TintColor", Color.clear);
			tmpEffect.AddComponent<MeshRenderer>().sharedMaterial = tmpMaterial;
			GameGetPropEffectController tmpController = tmpEffect.AddComponent<GameGetPropEffectController>();
			tmpController.ColorChangeFunction = true;
			tmpController.fromColor = Color.white;
			tmpController.toColor = Color.clear;
			tmpController.ScaleChangeFunction = true;
			tmpController.fromScale = Vector3.one * 0.5f;
			tmpController.toScale = Vector3.one * 1.5f;
			tmpController.ColorChangeDuration = 0.5f;
			tmpController.ScaleChangeDuration = 0.5f;
		}

		#endregion

		#region prefabs

		/// <summary>"scene_manager_race": GameRaceSceneManager and its inspector values.</summary>
		static GameObject SceneManager()
		{
			GameObject tmpManager = new GameObject("scene_manager_race");
			GameRaceSceneManager tmpScene = tmpManager.AddComponent<GameRaceSceneManager>();
			tmpScene.uiRootObjectPrefab = RaceUi();
			tmpScene.mDollPrefab = Doll();
			tmpScene.mFireWorkPrefab = Effect("Effect_Firework");
			tmpScene.mCongratulationPrefab = Effect("Effect_Congratulation");
			tmpScene.mTimeCutAudio = Clip("race_time_cut", 3f);
			tmpScene.mGetCoinAudio = Clip("race_get_coin", 0.3f);
			tmpScene.mGetFlyPropAudio = Clip("race_get_fly", 1f);
			tmpScene.mGetPropAudio = Clip("race_get_prop", 0.5f);
			tmpScene.mCollideObstacleAudio = Clip("race_collide", 0.5f);
			tmpScene.mJumpAudio = Clip("race_jump", 0.5f);
			tmpScene.mCrouchAudio = Clip("race_crouch", 0.5f);
			tmpScene.mCollideEndAudio = Clip("race_end", 1f);
			tmpScene.mScoreAddingAudio = Clip("race_score_adding", 1f);
			tmpScene.mFontUIFallEffectAudio = Clip("race_font_fall", 0.5f);
			tmpScene.mShowSysUIAudio = Clip("race_show_sys_ui", 0.5f);
			tmpScene.mWinPersonAudio = Clip("race_win", 1f);
			tmpScene.mLosePersonAudio = Clip("race_lose", 1f);
			return tmpManager;
		}

		/// <summary>An AI rival: a pony with the race's animations, its bones and its ground shadow.</summary>
		static GameObject Doll()
		{
			GameObject tmpDoll = new GameObject("pony_doll");
			AddPonyClips(tmpDoll.AddComponent<Animation>());
			GameObject tmpBone = PonyHost.NewChild(tmpDoll, "pony_bone");
			PonyHost.NewChild(tmpBone, "pony_spine");
			PonyHost.NewChild(tmpBone, "pony_head");
			PonyHost.NewChild(tmpBone, "pony_tail");
			GameObject tmpShadow = PonyHost.NewChild(tmpDoll, "pony_shadow");
			tmpShadow.AddComponent<MeshRenderer>();
			tmpShadow.AddComponent<TallenorSceneObjectShadow>();
			return tmpDoll;
		}

		/// <summary>The clips the race plays on a pony (its own and the AI's).</summary>
		public static void AddPonyClips(Animation pAnimation)
		{
			pAnimation.playAutomatically = false;
			foreach (string tmpName in PonyClipNames)
			{
				if (pAnimation.GetClip(tmpName) != null)
				{
					continue;
				}
				float tmpLength = tmpName == "race_jump" ? 0.6f : tmpName == "race_run" ? 0.7f : tmpName == "run_collide" ? 0.8f : 1.5f;
				pAnimation.AddClip(NewClip(tmpName, tmpLength, WrapMode.Once), tmpName);
			}
		}

		static GameObject Effect(string pName)
		{
			GameObject tmpEffect = new GameObject(pName);
			tmpEffect.AddComponent<ParticleSystem>();
			return tmpEffect;
		}

		/// <summary>The first race's tips on the track (instantiated at the origin): left, right, jump, then the gift tip.</summary>
		static GameObject TeachTips()
		{
			GameObject tmpRoot = new GameObject("TeachTipParent");
			Tip(tmpRoot, "Tip_Left", GameObstacleType.TipLeft, TipLeftAt);
			Tip(tmpRoot, "Tip_Right", GameObstacleType.TipRight, TipRightAt);
			Tip(tmpRoot, "Tip_Up", GameObstacleType.TipUp, TipUpAt);
			Tip(tmpRoot, "Tip_GetStar", GameObstacleType.TipGetStar, TipGetStarAt);
			return tmpRoot;
		}

		static void Tip(GameObject pParent, string pName, GameObstacleType pType, float pDistance)
		{
			GameObject tmpTip = Across(pParent, pName, pDistance, 3f);
			GameRaceObstacleData tmpData = tmpTip.AddComponent<GameRaceObstacleData>();
			tmpData.mObstacleType = pType;
			tmpData.ObstacleName = pName;
		}

		#endregion

		#region race UI

		/// <summary>The race's UI: controls, coins, rank, distance bar, countdown, tips, results and pause menu.</summary>
		static GameObject RaceUi()
		{
			GameObject tmpUi = new GameObject("UI Root (2D) - Race");
			tmpUi.layer = PonyHost.UiLayer;
			tmpUi.AddComponent<UIPanel>().depth = 1;
			UIAtlas tmpAtlas = PonyHost.NewChild(tmpUi, "Atlas (race)").AddComponent<UIAtlas>();

			Button(tmpUi, "UI - Sprite Button - Pause", GameButtonId.Race_Pause, new Vector3(450f, 320f, 0f), 90, 90, 20);
			Button(tmpUi, "UI - Sprite Button - Camera", GameButtonId.Race_ChangeCamera, new Vector3(340f, 320f, 0f), 90, 90, 20);
			Button(tmpUi, "UI - Sprite Button - Jump", GameButtonId.Race_Jump, new Vector3(400f, -280f, 0f), 160, 160, 20);
			Button(tmpUi, "UI - Sprite Button - Faster", GameButtonId.Race_Faster, new Vector3(-400f, -280f, 0f), 160, 160, 20);

			// coins: the label's parent plays the coin icon's bounce
			GameObject tmpGold = PonyHost.NewChild(tmpUi, "Gold");
			tmpGold.transform.localPosition = new Vector3(-420f, 320f, 0f);
			GameObject tmpGoldIcon = PonyHost.NewChild(tmpGold, "Sprite - Gold");
			Sprite(tmpGoldIcon, tmpAtlas, "race_gold", 10, 60, 60);
			TweenScale tmpBounce = tmpGoldIcon.AddComponent<TweenScale>();
			tmpBounce.from = Vector3.one * 1.3f;
			tmpBounce.to = Vector3.one;
			tmpBounce.duration = 0.2f;
			tmpBounce.enabled = false;
			tmpGold.AddComponent<UIPlayTween>().tweenTarget = tmpGoldIcon;
			GameObject tmpGoldLabel = PonyHost.NewChild(tmpGold, "Label - Gold");
			tmpGoldLabel.transform.localPosition = new Vector3(70f, 0f, 0f);
			tmpGoldLabel.AddComponent<UILabel>().depth = 10;

			Sprite(PonyHost.NewChild(tmpUi, "Label - Rank"), tmpAtlas, "race_rank_1", 10, 120, 60).transform.localPosition = new Vector3(-250f, 320f, 0f);

			// the distance bar: the pony's marker slides 560 along it (the AIs' markers are copies of it)
			GameObject tmpBar = PonyHost.NewChild(tmpUi, "ProgressBar");
			tmpBar.transform.localPosition = new Vector3(-280f, 250f, 0f);
			Sprite(tmpBar, tmpAtlas, "race_progress_bar", 5, 600, 20);
			Sprite(PonyHost.NewChild(tmpBar, "Sprite_pony"), tmpAtlas, "race_progress_pony", 12, 40, 40);

			// the countdown: a number pops up and fades
			GameObject tmpCountDown = PonyHost.NewChild(tmpUi, "PlayTween - CountDown");
			tmpCountDown.transform.localPosition = new Vector3(0f, 100f, 0f);
			GameObject tmpNumber = PonyHost.NewChild(tmpCountDown, "Label - CountDown");
			Sprite(tmpNumber, tmpAtlas, "race_time_3", 50, 200, 200);
			TweenScale tmpPop = tmpNumber.AddComponent<TweenScale>();
			tmpPop.from = Vector3.one * 2f;
			tmpPop.to = Vector3.one;
			tmpPop.duration = 0.3f;
			tmpPop.enabled = false;
			TweenAlpha tmpFade = tmpNumber.AddComponent<TweenAlpha>();
			tmpFade.from = 1f;
			tmpFade.to = 0f;
			tmpFade.delay = 0.3f;
			tmpFade.duration = 0.3f;
			tmpFade.enabled = false;
			UIPlayTween tmpCountDownPlay = tmpCountDown.AddComponent<UIPlayTween>();
			tmpCountDownPlay.tweenTarget = tmpNumber;
			tmpCountDownPlay.resetOnPlay = true;

			PonyHost.NewChild(tmpUi, "TimeCutUI").AddComponent<UIPlayTween>();
			PonyHost.NewChild(tmpUi, "Particle_star_003").AddComponent<ParticleSystem>();
			PonyHost.NewChild(tmpUi, "Top").transform.localPosition = new Vector3(0f, 384f, 0f);
			PonyHost.NewChild(tmpUi, "Bottom").transform.localPosition = new Vector3(0f, -384f, 0f);

			TipUi(tmpUi, tmpAtlas);

			// the gray backdrop of the results and of the pause menu (it takes the touches under them)
			GameObject tmpGray = PonyHost.NewChild(tmpUi, "Sprite - GrayBg - State");
			Sprite(tmpGray, tmpAtlas, "race_gray_bg", 100, 2048, 2048);
			tmpGray.AddComponent<BoxCollider>().size = new Vector3(2048f, 2048f, 1f);

			ResultsUi(tmpUi, tmpAtlas);

			GameObject tmpSystem = PonyHost.NewChild(tmpUi, "SystemUI");
			Sprite(PonyHost.NewChild(tmpSystem, "Sprite - Board"), tmpAtlas, "race_pause_board", 150, 400, 480);
			Button(tmpSystem, "UI - Sprite Button - Continue", GameButtonId.Race_Continue, new Vector3(0f, 130f, 0f), 240, 90, 160);
			Button(tmpSystem, "UI - Sprite Button - Restart", GameButtonId.Race_Restart, new Vector3(0f, 0f, 0f), 240, 90, 160);
			Button(tmpSystem, "UI - Sprite Button - Back", GameButtonId.Race_Back, new Vector3(0f, -130f, 0f), 240, 90, 160);
			return tmpUi;
		}

		/// <summary>The first race's tips: a pointing arrow per move, and the gift tip closed by a tap anywhere.</summary>
		static void TipUi(GameObject pUi, UIAtlas pAtlas)
		{
			GameObject tmpTips = PonyHost.NewChild(pUi, "TipUI");
			TipArrow(tmpTips, pAtlas, "LeftTip", new Vector3(-200f, 0f, 0f), new Vector3(-80f, 0f, 0f));
			TipArrow(tmpTips, pAtlas, "RightTip", new Vector3(200f, 0f, 0f), new Vector3(80f, 0f, 0f));
			TipArrow(tmpTips, pAtlas, "TopTip", new Vector3(0f, 150f, 0f), new Vector3(0f, 80f, 0f));
			GameObject tmpBottom = PonyHost.NewChild(tmpTips, "BottomTip");
			GameObject tmpGiftBg = PonyHost.NewChild(tmpBottom, "SpriteGiftBg");
			Sprite(tmpGiftBg, pAtlas, "race_tip_gift", 290, 500, 300);
			GameObject tmpShield = PonyHost.NewChild(tmpGiftBg, "BottomTipShield");
			Sprite(tmpShield, pAtlas, "race_tip_shield", 300, 2048, 2048);
			tmpShield.AddComponent<BoxCollider>().size = new Vector3(2048f, 2048f, 1f);
		}

		static void TipArrow(GameObject pTips, UIAtlas pAtlas, string pName, Vector3 pPos, Vector3 pMove)
		{
			GameObject tmpTip = PonyHost.NewChild(pTips, pName);
			tmpTip.transform.localPosition = pPos;
			GameObject tmpArrow = PonyHost.NewChild(tmpTip, "Sprite - Arrow");
			Sprite(tmpArrow, pAtlas, "race_tip_" + pName.ToLower(), 290, 120, 120);
			TweenPosition tmpMove = tmpArrow.AddComponent<TweenPosition>();
			tmpMove.from = Vector3.zero;
			tmpMove.to = pMove;
			tmpMove.style = UITweener.Style.Loop;
			tmpMove.enabled = false;
		}

		/// <summary>The results: time, coins, gifts, rank, the gift fly-in, Next and Close.</summary>
		static void ResultsUi(GameObject pUi, UIAtlas pAtlas)
		{
			GameObject tmpState = PonyHost.NewChild(pUi, "StateUI");
			Sprite(PonyHost.NewChild(tmpState, "Sprite - Board"), pAtlas, "race_state_board", 110, 600, 520);
			Sprite(PonyHost.NewChild(tmpState, "Sprite - FinalRank"), pAtlas, "race_win", 120, 300, 100).transform.localPosition = new Vector3(0f, 170f, 0f);
			Sprite(PonyHost.NewChild(tmpState, "Sprite - Factor"), pAtlas, "race_new_record", 120, 100, 60).transform.localPosition = new Vector3(220f, 170f, 0f);
			GameObject tmpGifts = null;
			string[] tmpLabels = { "Label - TotalTime", "Label - TotalScore", "Label - TotalGold" };
			for (int i = 0; i < tmpLabels.Length; i++)
			{
				GameObject tmpLabel = PonyHost.NewChild(tmpState, tmpLabels[i]);
				tmpLabel.transform.localPosition = new Vector3(60f, 70f - 70f * i, 0f);
				tmpLabel.AddComponent<UILabel>().depth = 120;
				tmpGifts = tmpLabel;
			}
			GameObject tmpFly = PonyHost.NewChild(tmpState, "GiftFlyEffect");
			tmpFly.transform.localPosition = new Vector3(-150f, 0f, 0f);
			Sprite(PonyHost.NewChild(tmpFly, "Sprite - Gift"), pAtlas, "race_gift", 125, 60, 60);
			GameUIEffectController tmpEffect = tmpFly.AddComponent<GameUIEffectController>();
			tmpEffect.endTarget = tmpGifts.transform;
			Button(tmpState, "UI - Sprite Button - Next", GameButtonId.Race_Next, new Vector3(140f, -190f, 0f), 200, 90, 130);
			Button(tmpState, "UI - Sprite Button - Close", GameButtonId.Common_Back, new Vector3(-140f, -190f, 0f), 200, 90, 130);
		}

		#endregion

		#region retaus

		/// <summary>"common_retaus": GameRetaus with the rating popup (close, feedback, rate, "show later") and the feedback popup.</summary>
		static GameObject Retaus()
		{
			GameObject tmpRoot = new GameObject("common_retaus");
			GameRetaus tmpRetaus = tmpRoot.AddComponent<GameRetaus>();

			GameObject tmpPreview = new GameObject("RetausPopup");
			tmpPreview.layer = PonyHost.UiLayer;
			tmpPreview.AddComponent<UIPanel>().depth = 10;
			tmpPreview.AddComponent<TallenorUITransitionPlayer>();
			UIAtlas tmpAtlas = PonyHost.NewChild(tmpPreview, "Atlas (retaus)").AddComponent<UIAtlas>();
			Sprite(PonyHost.NewChild(tmpPreview, "Sprite - Board"), tmpAtlas, "retaus_board", 300, 600, 460);
			Button(tmpPreview, "Button_Close", GameButtonId.Gutaus_Close, new Vector3(260f, 190f, 0f), 80, 80, 310);
			Button(tmpPreview, "Button_FeedBack", GameButtonId.Gutaus_FeedBack, new Vector3(-130f, -140f, 0f), 200, 90, 310);
			Button(tmpPreview, "Button_Rate", GameButtonId.Gutaus_GoGutaus, new Vector3(130f, -140f, 0f), 200, 90, 310);
			GameObject tmpSwitch = PonyHost.NewChild(tmpPreview, "Button_ShowLater");
			tmpSwitch.transform.localPosition = new Vector3(-200f, -200f, 0f);
			Sprite(tmpSwitch, tmpAtlas, "retaus_check_on", 310, 60, 60);
			tmpSwitch.AddComponent<BoxCollider>().size = new Vector3(60f, 60f, 1f);
			GameUISwitchSpriteIDButton tmpLater = tmpSwitch.AddComponent<GameUISwitchSpriteIDButton>();
			tmpLater.buttonId = GameButtonId.Gutaus_Point;
			tmpLater.contentData = new TallenorUISwitchSpriteButtonData("retaus_check_on", "", "retaus_check_off", "");
			tmpLater.isOn = true;
			tmpRetaus.previewPopupObjectPrefab = tmpPreview;

			GameObject tmpFeedBack = new GameObject("FeedBackPopup");
			tmpFeedBack.layer = PonyHost.UiLayer;
			tmpFeedBack.AddComponent<UIPanel>().depth = 10;
			tmpFeedBack.AddComponent<TallenorUITransitionPlayer>();
			Sprite(PonyHost.NewChild(tmpFeedBack, "Sprite - Board"), tmpAtlas, "feedback_board", 300, 600, 460);
			Button(tmpFeedBack, "Button_Close", GameButtonId.FeedBack_Close, new Vector3(260f, 190f, 0f), 80, 80, 310);
			tmpRetaus.feedbackPopupObjectPrefab = tmpFeedBack;
			return tmpRoot;
		}

		#endregion

		#region builders

		static UISprite Sprite(GameObject pObj, UIAtlas pAtlas, string pSprite, int pDepth, int pWidth, int pHeight)
		{
			UISprite tmpSprite = pObj.AddComponent<UISprite>();
			tmpSprite.atlas = pAtlas;
			tmpSprite.spriteName = pSprite;
			tmpSprite.depth = pDepth;
			tmpSprite.width = pWidth;
			tmpSprite.height = pHeight;
			return tmpSprite;
		}

		/// <summary>A sprite button with its id, box collider and click sound.</summary>
		static GameObject Button(GameObject pParent, string pName, GameButtonId pId, Vector3 pPos, int pWidth, int pHeight, int pDepth)
		{
			GameObject tmpButton = PonyHost.NewChild(pParent, pName);
			tmpButton.transform.localPosition = pPos;
			Sprite(tmpButton, null, pName.Replace("UI - Sprite Button - ", "race_button_").ToLower(), pDepth, pWidth, pHeight);
			tmpButton.AddComponent<BoxCollider>().size = new Vector3(pWidth, pHeight, 1f);
			tmpButton.AddComponent<UIPlaySound>();
			tmpButton.AddComponent<GameUISpriteIDButton>().buttonId = pId;
			return tmpButton;
		}

		static Animation Animated(GameObject pObj, string pClip, float pLength, WrapMode pWrap)
		{
			Animation tmpAnim = pObj.AddComponent<Animation>();
			tmpAnim.playAutomatically = false;
			tmpAnim.clip = NewClip(pClip, pLength, pWrap);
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

		static AudioClip Clip(string pName, float pSeconds)
		{
			return AudioClip.Create(pName, (int)(44100 * pSeconds), 1, 44100, false);
		}

		#endregion
	}
}
