using System;
using System.Collections.Generic;
using PonyExample;
using UnityEngine;
using Xunit;

/// <summary>The feeding jobs: the home and the park feed scenes, power and feeling.</summary>
public class FeedTests : GameTest
{
	#region jobs

	/// <summary>
	/// Each step waits on something the game shows before going on, so a slow frame stretches the
	/// test instead of failing it.
	/// </summary>
	[Fact]
	public void DraggingAFoodOntoThePonyFeedsItAndItsPopsRaisePower()
	{
		EnterHome();
		UILabel tmpCount = CountLabel(GameFeedCategory.Carrot);
		int tmpCarrots = int.Parse(tmpCount.text);

		DragOntoPony(GameFeedCategory.Carrot);
		// The dropped food's clone appearing is the sign that the drop on the pony was taken.
		Assert.True(PonyHost.Until(() => GameObject.Find("home_carrot(Clone)") != null, 3f), Errors("food dropped"));
		Assert.Equal((tmpCarrots - 1).ToString(), tmpCount.text);
		Assert.True(PonyHost.Until(() => PonyAnimation.IsPlaying("eat_02"), 5f));

		// the pops fly out while it eats; a tap on one carries its power to the slider
		Assert.True(PonyHost.Until(() => GameObject.Find("home_carrot(Clone)") == null, 10f));
		// The pause lets the pops come out; FindObjectOfType returns null when there are none, and
		// the tap below would then throw.
		PonyHost.Seconds(1.5f);
		GameFeedPopEffect tmpPop = GameObject.FindObjectOfType<GameFeedPopEffect>();
		// The power is read right before the tap, so the rise can only come from that pop.
		int tmpPower = SliderValue("Feed_PowerSlider");
		PonyHost.Tap(tmpPop.GetComponentInChildren<UITexture>().gameObject);
		PonyHost.Seconds(1f);
		Assert.True(SliderValue("Feed_PowerSlider") > tmpPower, "power " + tmpPower + " -> " + SliderValue("Feed_PowerSlider"));
		Assert.True(NoExceptions, Errors("exceptions"));

		// After a restart the count is read from the data, not the label, so this proves the meal
		// was saved.
		PonyHost.Restart();
		PonyHost.Frames(2);
		Assert.Equal(tmpCarrots - 1, GameData.SharedData.FeedRemainingCount(GameFeedCategory.Carrot));
	}

	[Fact]
	public void AnEmptyFoodAsksTheRewardVideoThatGivesTwo()
	{
		EnterHome();
		// At least one of these three foods must show 0 after the first-visit gift, which fills
		// only one food.
		GameFeedCategory tmpEmpty = Array.Find(new[] { GameFeedCategory.Grape, GameFeedCategory.Icecream, GameFeedCategory.Lolly }, c => CountLabel(c).text == "0");

		// the ads stand-in refuses by default: nothing is added, nothing is eaten
		// (an empty toy of the park, whose buttons show no count, opens the mini store instead: see the park's test)
		DragOntoPony(tmpEmpty);
		// The pause gives a refused drag time to add or drop anything before nothing is checked.
		PonyHost.Seconds(2f);
		Assert.Equal("0", CountLabel(tmpEmpty).text);
		Assert.Null(GameObject.FindWithTag("FeedIndoor_Food"));

		// From here the reward video is granted, and the next drag of the empty food must fill it
		// with two.
		SdkStandIn.RewardVideoReady = true;
		DragOntoPony(tmpEmpty);
		Assert.True(PonyHost.Until(() => CountLabel(tmpEmpty).text == "2", 3f), Errors("reward"));
		// Only the call's name is checked, not its argument.
		Assert.Contains(SdkStandIn.Calls, c => c.StartsWith("PlayGetFreeRewardVideo("));
		Assert.Equal(2, GameData.SharedData.FeedRemainingCount(tmpEmpty));
		Assert.True(NoExceptions, Errors("exceptions"));
	}

	[Fact]
	public void TheGiftBoxOfTheFirstVisitGivesOneOrTwoOfAFood()
	{
		// EnterHome is not used, because it waits for the box to open by itself; here it must be
		// tapped.
		PonyHost.Start();
		Assert.True(PonyHost.EnterFromMap(GameSceneId.FeedIndoor), Errors("enter"));
		GameFeedCategory[] tmpFoods = { GameFeedCategory.Carrot, GameFeedCategory.Grape, GameFeedCategory.Icecream, GameFeedCategory.Lemon, GameFeedCategory.Lolly };
		// Counts are taken before the box opens, so the differences below are the gift alone.
		int[] tmpBefore = Array.ConvertAll(tmpFoods, c => int.Parse(CountLabel(c).text));
		Assert.Equal("1", GiftCountLabel.text);

		// the box drops by the pony and jumps until it is tapped
		Assert.True(PonyHost.Until(() => GameObject.FindWithTag("FeedIndoor_Gift") != null && GameObject.FindWithTag("FeedIndoor_Gift").GetComponent<Animation>().IsPlaying("indoor_box_003_01"), 10f), Errors("gift box"));
		PonyHost.Tap(GameObject.FindWithTag("FeedIndoor_Gift"));
		Assert.True(PonyHost.Until(() => GameObject.FindObjectOfType<GameFeedGiftEffect>() != null, 3f), Errors("gift effect"));
		Assert.Equal("0", GiftCountLabel.text);
		// Counts are read only once the box has gone, after its food has been added.
		Assert.True(PonyHost.Until(() => GameObject.FindWithTag("FeedIndoor_Gift") == null, 10f));

		int[] tmpAdded = new int[tmpFoods.Length];
		for (int i = 0; i < tmpFoods.Length; i++) tmpAdded[i] = int.Parse(CountLabel(tmpFoods[i]).text) - tmpBefore[i];
		// Exactly one food changes, by 1 or 2: for example {0, 2, 0, 0, 0}.
		Assert.Equal(tmpFoods.Length - 1, Array.FindAll(tmpAdded, n => n == 0).Length);
		Assert.Contains(Array.Find(tmpAdded, n => n != 0), new[] { 1, 2 });
		Assert.True(NoExceptions, Errors("exceptions"));
	}

	[Fact]
	public void TheHomeAnswersTapsOnTheFloorTheToysAndTheBedAndStrokingRaisesFeeling()
	{
		EnterHome();

		// a tap on the floor walks the pony there
		Vector3 tmpSpot = new Vector3(-0.6f, 0f, 1f);
		PonyHost.TapScreen(Camera.main.WorldToScreenPoint(tmpSpot));
		Assert.True(PonyHost.Until(() => Vector3.Distance(PonyRoot.position, tmpSpot) < 0.05f, 5f), "pony at " + PonyRoot.position + "; " + Errors("walk"));

		// the toy on the floor and the cupboard answer taps
		PonyHost.Tap(PonyHost.Find("toy_collider"));
		// No wait: the toy's animation must start in the frame that handles the tap.
		Assert.True(PonyHost.Find("indoor_toy_001").GetComponent<Animation>().IsPlaying("indoor_toy_001_play"));
		Animation tmpCupboard = PonyHost.Find("indoor_cupboard_001").GetComponent<Animation>();
		PonyHost.Tap(tmpCupboard.gameObject);
		Assert.True(tmpCupboard.IsPlaying("indoor_cupboard_open"));
		// The second tap after a second must close what the first one opened.
		PonyHost.Seconds(1f);
		PonyHost.Tap(tmpCupboard.gameObject);
		Assert.True(tmpCupboard.IsPlaying("indoor_cupboard_close"));

		// stroking the pony for a while sends feeling pops
		Vector3 tmpBody = Camera.main.WorldToScreenPoint(PonyRoot.position + new Vector3(0f, 1f, 0f));
		StrokeFor(new Vector2(tmpBody.x, tmpBody.y), 4f);
		Assert.True(PonyHost.Until(() => SliderValue("Feed_FeelingSlider") > 0, 20f), Errors("stroke"));

		// the bed, once the stroke mode has ended, the camera is back and the pops that may lie over the bed are gathered: the pony walks to it and sleeps
		Assert.True(PonyHost.Until(() => !PonyHost.Find("StrokeArea").activeSelf, 5f));
		Assert.True(PonyHost.Until(() => GameObject.FindObjectOfType<GameFeedPopEffect>() == null, 20f), Errors("pops"));
		PonyHost.Seconds(1.5f);
		PonyHost.Tap(PonyHost.Find("indoor_bed_001"));
		Assert.True(PonyHost.Until(() => PonyAnimation.IsPlaying("sleep_02"), 10f), Errors("sleep"));
		// The pony must sleep at SleepOrigin, within 0.05 units.
		Assert.True(Vector3.Distance(PonyRoot.position, PonyHost.Find("SleepOrigin").transform.position) < 0.05f);
		Assert.True(NoExceptions, Errors("exceptions"));
	}

	[Fact]
	public void TheThoughtBubbleAsksForAWishThatATapStarts()
	{
		// the park first: the pony will remember it
		PonyHost.Start();
		Assert.True(PonyHost.EnterFromMap(GameSceneId.FeedOutdoor), Errors("enter"));
		PonyHost.Seconds(1f);
		// Common_Next closes the fly gift popup that greets the pony in the park.
		PonyHost.Tap(PonyHost.Button(GameButtonId.Common_Next));
		PonyHost.Seconds(0.5f);
		// Back leaves the park for the map.
		PonyHost.Back();
		Assert.True(PonyHost.Until(() => PonyHost.MainPlayStatus == "Play", 20f), Errors("map"));
		// the house lies where the cover's Start button stood: on a return visit Start is hidden with the cover, and the tap enters the house
		Vector2 tmpHouse = PonyHost.ScreenPosition(PonyHost.Building(GameSceneId.FeedIndoor));
		GameObject tmpStart = PonyHost.Find("Button_Start");
		Bounds tmpStartBounds = tmpStart.GetComponent<Collider>().bounds;
		Camera tmpUiCamera = PonyHost.CameraFor(tmpStart);
		Vector3 tmpMin = tmpUiCamera.WorldToScreenPoint(tmpStartBounds.min), tmpMax = tmpUiCamera.WorldToScreenPoint(tmpStartBounds.max);
		// The button's collider bounds are projected corner by corner through the camera that
		// draws it, so the box is only right while the button is not rotated.
		Assert.True(tmpHouse.x > tmpMin.x && tmpHouse.x < tmpMax.x && tmpHouse.y > tmpMin.y && tmpHouse.y < tmpMax.y, tmpHouse + " " + tmpMin + " " + tmpMax);
		PonyHost.TapScreen(tmpHouse);
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.FeedIndoor), 20f), Errors("home"));
		// This is the home's first visit, so its gift box is opened before any wish is awaited.
		OpenTheGift();

		// a tired pony wishes to sleep; a tap on the bubble takes it to bed
		Assert.True(PonyHost.Until(() => PromptCategory == "feed_kind_sleep", 10f), Errors("sleep wish"));
		PonyHost.Tap(PonyHost.Button(GameButtonId.Feed_Prompt));
		Assert.True(PonyHost.Until(() => PonyAnimation.IsPlaying("sleep_02"), 10f), Errors("sleep"));

		// rested, after a while it wishes a visit to the doctor or to the spa, and a tap takes it there
		Assert.True(PonyHost.Until(() => PromptCategory == "feed_kind_wanttohospital" || PromptCategory == "feed_kind_wanttoshower", 60f), "prompt " + PromptCategory + "; " + Errors("wish"));
		// PromptCategory is null once the bubble has gone, so the wish is read before the tap.
		GameSceneId tmpWish = PromptCategory == "feed_kind_wanttohospital" ? GameSceneId.Hospital : GameSceneId.Shower;
		PonyHost.Tap(PonyHost.Button(GameButtonId.Feed_Prompt));
		Assert.True(PonyHost.Until(() => PonyHost.Controller.CurrentSceneId == tmpWish, 5f), Errors("wish scene"));
		Assert.True(NoExceptions, Errors("exceptions"));
	}

	[Fact]
	public void FullPowerShowsItsEffectAndTipThatLeadToTheRace()
	{
		EnterHome();
		for (int i = 0; i < 4; i++)
		{
			DragOntoPony(GameFeedCategory.Grass);
			Assert.True(PonyHost.Until(() => GameObject.Find("home_hay(Clone)") != null, 3f), Errors("grass"));
			Assert.True(PonyHost.Until(() => GameObject.Find("home_hay(Clone)") == null, 10f), Errors("grass"));
			// Two frames after the hay has gone, so the next drag starts from a settled scene.
			PonyHost.Frames(2);
		}
		Assert.Equal("99+", CountLabel(GameFeedCategory.Grass).text);
		// 100 is a full slider: SliderValue reads the n of "n/100".
		Assert.True(PonyHost.Until(() => SliderValue("Feed_PowerSlider") == 100, 20f), "power " + SliderValue("Feed_PowerSlider"));
		Assert.True(PonyHost.Until(() => PonyHost.Find("FullStrengthEffect(Clone)") != null, 3f), Errors("full power effect"));
		Assert.True(PonyHost.Find("Slider_Power").transform.Find("LightEffect").gameObject.activeSelf);

		Assert.True(PonyHost.Until(() => GameObject.FindObjectOfType<GamePowerLessTipController>() != null, 5f), Errors("tip"));
		// The same 0.6 s pause comes before a tip's button is tapped in
		// TheInvitationOfALockedPark.
		PonyHost.Seconds(0.6f);
		PonyHost.Tap(ButtonUnder(GameObject.FindObjectOfType<GamePowerLessTipController>().gameObject, GameButtonId.Race_Continue));
		Assert.True(PonyHost.Until(() => PonyHost.Controller.CurrentSceneId == GameSceneId.Race, 5f), Errors("race"));
		Assert.True(NoExceptions, Errors("exceptions"));
	}

	[Fact]
	public void PowerDrainsAtHomeRisesWithFoodAndGatesTheRace()
	{
		EnterHome();
		DragOntoPony(GameFeedCategory.Grass);
		// One grass meal must bring power to at least 30 before the drain is measured.
		Assert.True(PonyHost.Until(() => SliderValue("Feed_PowerSlider") >= 30, 20f), "power " + SliderValue("Feed_PowerSlider"));
		PonyHost.Seconds(20f);
		int tmpPower = SliderValue("Feed_PowerSlider");
		PonyHost.Seconds(25f);
		// With nothing eaten, power must fall within 25 s at home.
		Assert.True(SliderValue("Feed_PowerSlider") < tmpPower, "power stays " + tmpPower);

		// back on the map, the race building reads the power: too tired, the tip offers food instead
		PonyHost.Tap(PonyHost.Button(GameButtonId.Common_Map));
		Assert.True(PonyHost.Until(() => PonyHost.MainPlayStatus == "Play", 20f), Errors("map"));
		PonyHost.Tap(PonyHost.Building(GameSceneId.Race));
		Assert.True(PonyHost.Until(() => GameObject.FindObjectOfType<GamePowerLessTipController>() != null, 3f), Errors("tip"));
		PonyHost.Seconds(2f);
		// Two seconds after the tip the scene is still the map: the race was not entered.
		Assert.Equal(GameSceneId.Main, PonyHost.Controller.CurrentSceneId);
		Assert.True(NoExceptions, Errors("exceptions"));
	}

	[Fact]
	public void TheParkOpensFromTheInvitationWithItsFlyGiftNozzleAndPops()
	{
		GameObject tmpInvitation = TheInvitationOfALockedPark();
		// One trial a day: it lets the locked park open without a lock mask.
		Assert.Equal(1, GameData.SharedData.InvitationRemainingTimes);
		PonyHost.Tap(ButtonUnder(tmpInvitation, GameButtonId.Race_Continue));
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.FeedOutdoor), 20f), Errors("park"));
		Assert.Equal(1, PonyHost.Controller.PlayedParkNum);
		Assert.Null(GameObject.FindObjectOfType<GameSceneLockMask>());

		// the fly gift popup greets the pony; OK closes it
		Assert.True(PonyHost.Until(() => GameObject.Find("FlyGiftPopup(Clone)") != null, 2f), Errors("fly gift"));
		PonyHost.Seconds(0.5f);
		PonyHost.Tap(PonyHost.Button(GameButtonId.Common_Next));
		Assert.True(PonyHost.Until(() => GameObject.Find("FlyGiftPopup(Clone)") == null, 2f));

		// the nozzle dragged from the panel sprays the pony while the finger holds it; feeling pops come out
		Vector3 tmpAbove = Camera.main.WorldToScreenPoint(PonyRoot.position + new Vector3(0.8f, 1.2f, 1.5f));
		Vector2 tmpFrom = PonyHost.ScreenPosition(CategoryButton(GameFeedCategory.Nozzle));
		Host.SetTouches(Finger(tmpFrom, TouchPhase.Began));
		PonyHost.Frames(1);
		// 120 frames: with t = i/20 clamped at 1, the first 20 frames carry the finger from the
		// panel to tmpAbove, and the other 100 hold it there.
		for (int i = 1; i <= 120; i++)
		{
			Host.SetTouches(Finger(Vector2.Lerp(tmpFrom, tmpAbove, Mathf.Min(1f, i / 20f)), TouchPhase.Moved));
			PonyHost.Frames(1);
		}
		GameObject tmpNozzle = GameObject.Find("home_nozzle(Clone)");
		Assert.True(tmpNozzle.GetComponentInChildren<ParticleSystem>().isPlaying, Errors("nozzle"));
		Assert.True(PonyAnimation.IsPlaying("play_04"));
		Assert.NotEmpty(GameObject.FindObjectsOfType<GameFeedPopEffect>());
		Host.SetTouches(Finger(tmpAbove, TouchPhase.Ended));
		// taken up again while it goes away, it sprays on; let go, it goes and the pony's idle animation plays again
		PonyHost.Frames(2);
		Vector2 tmpAgain = PonyHost.ScreenPosition(tmpNozzle);
		Host.SetTouches(Finger(tmpAgain, TouchPhase.Began));
		PonyHost.Frames(1);
		// The nozzle is moving, so its position is read again after one frame and held 12 px above
		// it.
		tmpAgain = PonyHost.ScreenPosition(tmpNozzle) + new Vector2(0f, 12f);
		for (int i = 1; i <= 30; i++)
		{
			Host.SetTouches(Finger(tmpAgain, TouchPhase.Moved));
			PonyHost.Frames(1);
		}
		Assert.True(tmpNozzle != null && tmpNozzle.GetComponentInChildren<ParticleSystem>().isPlaying, Errors("nozzle again"));
		Host.SetTouches(Finger(tmpAgain, TouchPhase.Ended));
		Assert.True(PonyHost.Until(() => GameObject.Find("home_nozzle(Clone)") == null, 5f));
		Assert.True(PonyHost.Controller.SceneCharacterTrans.GetComponent<RenreRia.GlobalCommon.TallenorRoleIdleAnimationPlayer>().enabled);

		// a tap on a pop reaches the scene, which hands it to the pop: its feeling flies to the slider
		PonyHost.Seconds(1f);
		foreach (GameFeedPopEffect tmpPop in GameObject.FindObjectsOfType<GameFeedPopEffect>())
		{
			PonyHost.Tap(tmpPop.gameObject);
		}
		// Tapped pops need time to fly to the slider and be removed.
		PonyHost.Seconds(1.5f);
		Assert.Empty(GameObject.FindObjectsOfType<GameFeedPopEffect>());
		Assert.True(SliderValue("Feed_FeelingSlider") > 0, Errors("pops"));

		// an empty toy (the park shows no counts, so no get-free badge) opens the mini store
		DragOntoPony(GameFeedCategory.Balloon);
		Assert.True(PonyHost.Until(() => GameObject.FindObjectOfType<GameMiniStoreManager>() != null, 3f), Errors("mini store"));
		Assert.True(NoExceptions, Errors("exceptions"));
	}

	#endregion

	#region rules

	[Fact]
	public void TheLockedParkStaysShutWhenNoTrialRemains()
	{
		GameObject tmpInvitation = TheInvitationOfALockedPark();
		// nothing in the game uses a trial up: the test spends the day's one
		GameData.SharedData.InvitationAddRemainingTimes(-1);

		PonyHost.Tap(ButtonUnder(tmpInvitation, GameButtonId.Race_Continue));
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.FeedOutdoor), 20f), Errors("park"));
		Assert.True(PonyHost.Until(() => GameObject.FindObjectOfType<GameSceneLockMask>() != null, 3f), Errors("lock mask"));
		PonyHost.Seconds(2f);
		// The mask must still be there after 2 s, so the park stays shut.
		Assert.NotNull(GameObject.FindObjectOfType<GameSceneLockMask>());
		Assert.True(NoExceptions, Errors("exceptions"));
	}

	#endregion

	#region steps

	/// <summary>From the program's start into the home; the gift box that drops in on the first visit is left to open by itself.</summary>
	static void EnterHome()
	{
		PonyHost.Start();
		Assert.True(PonyHost.EnterFromMap(GameSceneId.FeedIndoor), Errors("enter"));
		// The box must appear within 10 s and open untapped within 30 s; a test that calls this
		// cannot tap it.
		Assert.True(PonyHost.Until(() => GameObject.FindWithTag("FeedIndoor_Gift") != null, 10f), Errors("gift"));
		Assert.True(PonyHost.Until(() => GameObject.FindWithTag("FeedIndoor_Gift") == null, 30f), Errors("gift opened"));
		PonyHost.Frames(2);
	}

	/// <summary>Drags a category button's icon from the bottom panel onto the pony, as a finger does.</summary>
	static void DragOntoPony(GameFeedCategory pCategory)
	{
		Vector3 tmpPony = Camera.main.WorldToScreenPoint(PonyRoot.position + new Vector3(0f, 1f, 0f));
		// The drag takes 20 steps, from the button's screen point to the body.
		PonyHost.Drag(PonyHost.ScreenPosition(CategoryButton(pCategory)), new Vector2(tmpPony.x, tmpPony.y), 20);
	}

	/// <summary>A finger put on the pony's body and moved to and fro for pSeconds, then lifted.</summary>
	static void StrokeFor(Vector2 pBody, float pSeconds)
	{
		// For example, 4 s at a FrameTime of 0.02 s gives 200 moving frames.
		int tmpFrames = (int)(pSeconds / PonyHost.FrameTime);
		Host.SetTouches(Finger(pBody, TouchPhase.Began));
		PonyHost.Frames(1);
		for (int i = 0; i < tmpFrames; i++)
		{
			// The finger sweeps up to 30 px either side, with a period of about 21 frames (2π /
			// 0.3).
			Host.SetTouches(Finger(pBody + new Vector2(Mathf.Sin(i * 0.3f) * 30f, 0f), TouchPhase.Moved));
			PonyHost.Frames(1);
		}
		Host.SetTouches(Finger(pBody, TouchPhase.Ended));
		PonyHost.Frames(1);
	}

	static Touch Finger(Vector2 pPos, TouchPhase pPhase)
	{
		Touch tmpTouch = new Touch();
		tmpTouch.position = pPos;
		tmpTouch.phase = pPhase;
		// Every other Touch field stays at its default, so deltaPosition is zero.
		tmpTouch.tapCount = 1;
		return tmpTouch;
	}

	static UILabel GiftCountLabel
	{
		get { return PonyHost.Button(GameButtonId.Feed_Gift).GetComponentInChildren<UILabel>(); }
	}

	/// <summary>A park locked by the data (the invitation is its trial; no channel's data locks it by default):
	/// the first map visit shows the power-less tip (Later), then the invitation with the day's trial.</summary>
	static GameObject TheInvitationOfALockedPark()
	{
		PonyHost.Start();
		Assert.True(PonyHost.ToCover(), Errors("cover"));
		// The park is locked in the data after the cover is reached and before Start, so the map
		// finds it locked.
		GameData.SharedData.ReleaseSceneAllowEnter(new[] { GameSceneId.FeedOutdoor }, false);
		PonyHost.Tap(PonyHost.Button(GameButtonId.Main_Start));
		Assert.True(PonyHost.Until(() => PonyHost.Controller.IsPowerLessTipShow, 10f), Errors("tip"));
		PonyHost.Seconds(0.6f);
		// Race_Back dismisses the power-less tip that the first map visit shows.
		PonyHost.Tap(ButtonUnder(GameObject.FindObjectOfType<GamePowerLessTipController>().gameObject, GameButtonId.Race_Back));
		GameObject tmpInvitation = PonyHost.Find("TextureInvitation");
		// While the invitation shows, the map's play status is "None".
		Assert.True(PonyHost.Until(() => tmpInvitation.activeInHierarchy && PonyHost.MainPlayStatus == "None", 5f), Errors("invitation"));
		return tmpInvitation;
	}

	/// <summary>Waits for the gift box of the first visit to jump, taps it and waits until it has gone.</summary>
	static void OpenTheGift()
	{
		Assert.True(PonyHost.Until(() => GameObject.FindWithTag("FeedIndoor_Gift") != null && GameObject.FindWithTag("FeedIndoor_Gift").GetComponent<Animation>().IsPlaying("indoor_box_003_01"), 10f), Errors("gift box"));
		PonyHost.Tap(GameObject.FindWithTag("FeedIndoor_Gift"));
		Assert.True(PonyHost.Until(() => GameObject.FindWithTag("FeedIndoor_Gift") == null, 10f), Errors("gift opened"));
	}

	/// <summary>The sprite of the wish in the thought bubble, or null when there is no bubble.</summary>
	static string PromptCategory
	{
		get
		{
			GameFeedPrompt tmpPrompt = GameObject.FindObjectOfType<GameFeedPrompt>();
			return tmpPrompt != null ? tmpPrompt.categorySprite.spriteName : null;
		}
	}

	static GameObject ButtonUnder(GameObject pRoot, GameButtonId pId)
	{
		// This throws when no button under pRoot has the id.
		return Array.Find(pRoot.GetComponentsInChildren<GameUISpriteIDButton>(), b => b.buttonId == pId).gameObject;
	}

	static GameObject CategoryButton(GameFeedCategory pCategory)
	{
		foreach (GameFeedDragFrameButton tmpButton in GameObject.FindObjectsOfType<GameFeedDragFrameButton>())
		{
			if (((GameFeedDragFrameButtonData)tmpButton.ItemData).Category == pCategory) return tmpButton.gameObject;
		}
		// When no button has the category, CountLabel throws.
		return null;
	}

	static UILabel CountLabel(GameFeedCategory pCategory)
	{
		return CategoryButton(pCategory).GetComponentInChildren<UILabel>();
	}

	/// <summary>The number a slider's "n/100" label shows.</summary>
	static int SliderValue(string pTag)
	{
		// For example, "37/100" gives 37; a missing tag or a non-numeric label throws.
		return int.Parse(GameObject.FindWithTag(pTag).GetComponentInChildren<UILabel>().text.Split('/')[0]);
	}

	static Transform PonyRoot
	{
		get { return GameMainController.SharedController.SceneCharacterRootTrans; }
	}

	static Animation PonyAnimation
	{
		get { return GameMainController.SharedController.SceneCharacterTrans.GetComponent<Animation>(); }
	}

	static bool NoExceptions
	{
		// Only logged errors that contain "Exception" count; other logged errors do not fail this
		// check.
		get { return !Host.Errors.Exists(e => e.Contains("Exception")); }
	}

	/// <summary>The scene and the errors logged so far, each once, first lines only.</summary>
	static string Errors(string pWhere = "")
	{
		List<string> tmpSeen = new List<string>();
		foreach (string tmpError in Host.Errors)
		{
			string[] tmpLines = tmpError.Split('\n');
			// At most the first three lines of each error, joined with " | ".
			string tmpShort = string.Join(" | ", tmpLines, 0, Math.Min(3, tmpLines.Length));
			// Duplicates are dropped, and the order in which errors were first seen is kept.
			if (!tmpSeen.Contains(tmpShort)) tmpSeen.Add(tmpShort);
		}
		GameMainController tmpController = GameMainController.SharedController;
		// "-" when no controller exists yet.
		return pWhere + ": scene " + (tmpController != null ? tmpController.CurrentSceneId.ToString() : "-") + "; errors:\n" + string.Join("\n", tmpSeen);
	}

	#endregion
}
