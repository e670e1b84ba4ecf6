using System.Collections.Generic;
using PonyExample;
using UnityEngine;
using Xunit;

/// <summary>The race: entered from the map with a fed pony, played with swipes and button taps.</summary>
public class RaceTests : GameTest
{
	/// <summary>
	/// Root is the tagged character root that travels along the track; Pony is the Player inside
	/// it, so Pony minus Root gives jump height and Pony.parent's local x gives the lane.
	/// </summary>
	static Transform Root { get { return GameObject.FindWithTag("Scene_Character_Root").transform; } }
	static Transform Pony { get { return GameObject.FindWithTag("Player").transform; } }
	static Vector2 Center { get { return new Vector2(Screen.width / 2f, Screen.height / 2f); } }

	static GameObject Ui(string pName)
	{
		return PonyHost.Find(pName);
	}

	static string SpriteOf(string pName)
	{
		return Ui(pName).GetComponent<UISprite>().spriteName;
	}

	static string LabelOf(string pName)
	{
		return Ui(pName).GetComponent<UILabel>().text;
	}

	/// <summary>Boot to the map, a fed pony (power 100, as feeding leaves it), the first race already run or not (its saved mark), tap the race building.</summary>
	static void EnterRace(bool pTutorialSeen)
	{
		// Seeds Unity's random generator so the rivals and pickups repeat from run to run.
		Random.InitState(7);
		PonyHost.Start();
		Assert.True(PonyHost.ToMap());
		if (pTutorialSeen)
		{
			// The tutorial test checks only HasKey, so the key's presence marks the first race as
			// run, not its 0.
			PlayerPrefs.SetInt("HaveEnteredRace", 0);
		}
		// Power 100 is what feeding leaves, and the countdown then takes all of it.
		GameStrengthController.SharedController.AddStrengthValue(100f, 0f);
		Assert.True(PonyHost.EnterFromMap(GameSceneId.Race));
	}

	/// <summary>Waits for the countdown's "go" and the pony's first steps.</summary>
	static void UntilRunning()
	{
		// The track runs towards -Z, so z below -0.5 means the pony has left the start line.
		Assert.True(PonyHost.Until(() => Root.position.z < -0.5f, 15f));
	}

	/// <summary>Steps until the pony has run past this distance of the track.</summary>
	static void UntilPast(float pDistance)
	{
		// Middle gives the point at that distance on the middle lane; only its z is compared,
		// because progress runs towards -Z.
		float tmpZ = RaceScene.Middle(pDistance).z;
		Assert.True(PonyHost.Until(() => Root.position.z < tmpZ, 30f));
	}

	static void Swipe(float pX, float pY)
	{
		// Swipes start at the screen centre; 200 px is a full swipe, and the 20 px drag below is
		// too short to count.
		PonyHost.Swipe(Center, Center + new Vector2(pX, pY));
	}

	/// <summary>The highest the pony jumps (above its place on the track) within pSeconds.</summary>
	static float HighestJump(float pSeconds)
	{
		// The predicate always returns false, so Until samples every frame for the whole pSeconds
		// and its result is ignored.
		float tmpTop = 0f;
		// Height is taken relative to Root so that the track's own height does not count as a
		// jump.
		PonyHost.Until(() => { tmpTop = Mathf.Max(tmpTop, Pony.position.y - Root.position.y); return false; }, pSeconds);
		return tmpTop;
	}

	static float DistanceToTrack(Vector3 pPos)
	{
		// The distance is measured in the XZ plane to the polyline through the path points; with
		// fewer than two points it stays float.MaxValue.
		Vector3[] tmpPoints = GameObject.Find("Race_Pony_Points").GetComponent<GameTrackPoints>().mPathPoints;
		Vector2 p = new Vector2(pPos.x, pPos.z);
		float tmpBest = float.MaxValue;
		for (int i = 1; i < tmpPoints.Length; i++)
		{
			Vector2 a = new Vector2(tmpPoints[i - 1].x, tmpPoints[i - 1].z), b = new Vector2(tmpPoints[i].x, tmpPoints[i].z);
			// Projects p onto segment ab, clamped to the ends; e.g. a=(0,0), b=(10,0), p=(3,2)
			// gives t=0.3, nearest (3,0), distance 2.
			float t = Mathf.Clamp01(Vector2.Dot(p - a, b - a) / (b - a).sqrMagnitude);
			tmpBest = Mathf.Min(tmpBest, (a + (b - a) * t - p).magnitude);
		}
		return tmpBest;
	}

	[Fact]
	public void FirstRaceShowsTheTutorialAndTheCountdownCostsPower()
	{
		EnterRace(false);

		// the camera flies around the pony while 3, 2, 1, go count down; the race takes 200 power (all of the 100)
		Camera tmpCamera = Camera.main;
		// A point half a unit above the pony's origin must lie in front of the near plane and
		// inside 0..1 on both viewport axes.
		Vector3 tmpView = tmpCamera.WorldToViewportPoint(Pony.position + Vector3.up * 0.5f);
		Assert.True(tmpView.z > tmpCamera.nearClipPlane && tmpView.x > 0f && tmpView.x < 1f && tmpView.y > 0f && tmpView.y < 1f, "pony off screen: " + tmpView);
		List<string> tmpCount = new List<string>();
		PonyHost.Until(() =>
		{
			GameObject tmpNumber = Ui("Label - CountDown");
			// A sprite is added only when it changes, so each number counts once however many
			// frames it stays up.
			if (tmpNumber.activeInHierarchy && (tmpCount.Count == 0 || tmpCount[tmpCount.Count - 1] != SpriteOf("Label - CountDown")))
			{
				tmpCount.Add(SpriteOf("Label - CountDown"));
			}
			return Root.position.z < -0.5f;
		}, 15f);
		Assert.Equal(new[] { "race_time_3", "race_time_2", "race_time_1", "race_time_go" }, tmpCount);
		Assert.Equal(0f, GameStrengthController.SharedController.CurrentPowerValue);
		// Taking the power also leaves this saved flag at 1.
		Assert.Equal(1, PlayerPrefs.GetInt("TallenorPony_ResetPowerValue"));

		// each tip stops the race until the move it shows is made
		Assert.True(PonyHost.Until(() => Ui("LeftTip").activeInHierarchy, 10f));
		// A timeScale of 0 is how the tip holds the race.
		Assert.Equal(0f, Time.timeScale);
		Swipe(-200f, 0f);
		Assert.False(Ui("LeftTip").activeInHierarchy);
		PonyHost.Seconds(0.5f);
		// Precision 1 compares to one decimal place; -LaneWidth is the left lane and 0 the middle
		// lane.
		Assert.Equal(-RaceScene.LaneWidth, Pony.parent.localPosition.x, 1);
		Assert.True(PonyHost.Until(() => Ui("RightTip").activeInHierarchy, 10f));
		Swipe(200f, 0f);
		PonyHost.Seconds(0.5f);
		Assert.Equal(0f, Pony.parent.localPosition.x, 1);
		Assert.True(PonyHost.Until(() => Ui("TopTip").activeInHierarchy, 10f));
		Swipe(0f, 200f);
		Assert.True(HighestJump(0.6f) > 1.5f);

		// the gift tip closes with a tap; the race goes on with the rivals, and the game remembers the tutorial
		Assert.True(PonyHost.Until(() => Ui("BottomTipShield") != null && Ui("BottomTipShield").activeInHierarchy, 10f));
		// Nothing is saved until the last tip closes.
		Assert.False(PlayerPrefs.HasKey("HaveEnteredRace"));
		PonyHost.Tap(Ui("BottomTipShield"));
		PonyHost.Seconds(0.7f);
		Assert.False(Ui("BottomTip").activeInHierarchy);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(PlayerPrefs.HasKey("HaveEnteredRace"));
		float tmpRival = Ui("AI_Character_0").transform.position.z;
		PonyHost.Seconds(1f);
		// Ten units further towards -Z within a second shows that the rival is running.
		Assert.True(Ui("AI_Character_0").transform.position.z < tmpRival - 10f);
		Assert.Empty(PonyHost.Exceptions());

		// the next run of the game races without the tips
		PonyHost.Restart();
		Assert.True(PonyHost.ToMap());
		GameStrengthController.SharedController.AddStrengthValue(100f, 0f);
		Assert.True(PonyHost.EnterFromMap(GameSceneId.Race));
		// PlayerPrefs survive the restart, so the saved mark alone keeps the tips away.
		Assert.False(Ui("TipUI").activeInHierarchy);
		Assert.Null(GameObject.Find("TeachTipParent(Clone)"));
	}

	[Fact]
	public void SwipesSteerAndJumpAndTheButtonsSprintAndTurnTheCamera()
	{
		EnterRace(true);
		UntilRunning();
		Animation tmpAnim = Pony.GetComponent<Animation>();
		Assert.True(tmpAnim.IsPlaying("race_run"));

		// Faster right at the start: the sprint's white speed lines scroll past the pony
		Material tmpLines = Ui("SpeedLine_Small").GetComponent<Renderer>().material;
		PonyHost.Tap(PonyHost.Button(GameButtonId.Race_Faster));
		PonyHost.Seconds(0.3f);
		Color tmpTint = tmpLines.GetColor("_TintColor");
		Assert.True(tmpTint.a > 0.3f && tmpTint.b > 0.9f, "sprint lines " + tmpTint);
		// A non-zero offset means the lines' texture is scrolling.
		Assert.NotEqual(0f, tmpLines.mainTextureOffset.x);

		// the camera button turns the view about the pony, which stays in sight
		Transform tmpCamera = Camera.main.transform;
		for (int i = 0; i < 3; i++)
		{
			Vector3 tmpBefore = tmpCamera.localPosition;
			PonyHost.Tap(PonyHost.Button(GameButtonId.Race_ChangeCamera));
			// Every tap must give a new camera position; z > 0 below keeps the pony in front of
			// the camera.
			Assert.NotEqual(tmpBefore, tmpCamera.localPosition);
			Vector3 tmpView = Camera.main.WorldToViewportPoint(Pony.position + Vector3.up * 0.5f);
			Assert.True(tmpView.z > 0f && tmpView.x > 0f && tmpView.x < 1f && tmpView.y > 0f && tmpView.y < 1f, "pony off screen: " + tmpView);
		}

		// the jump button and a swipe up jump
		PonyHost.Tap(PonyHost.Button(GameButtonId.Race_Jump));
		Assert.True(tmpAnim.IsPlaying("race_jump"));
		Assert.True(HighestJump(0.7f) > 1.5f);
		Swipe(0f, 200f);
		Assert.True(HighestJump(0.7f) > 1.5f);

		// a slip of the finger shorter than a swipe keeps the lane; swipes change it, one lane a swipe
		PonyHost.Drag(Center, Center + new Vector2(-20f, 0f), 3);
		PonyHost.Seconds(0.5f);
		Assert.Equal(0f, Pony.parent.localPosition.x, 1);
		Swipe(-200f, 0f);
		PonyHost.Seconds(0.5f);
		Assert.Equal(-RaceScene.LaneWidth, Pony.parent.localPosition.x, 1);
		// Two swipes from the left lane pass the middle lane and end on the right, one lane for
		// each swipe.
		Swipe(200f, 0f);
		Swipe(200f, 0f);
		PonyHost.Seconds(0.5f);
		Assert.Equal(RaceScene.LaneWidth, Pony.parent.localPosition.x, 1);
		Assert.Empty(PonyHost.Exceptions());
	}

	[Fact]
	public void CoinsPickupsVinesAndRampsActOnThePonyAlongTheTrack()
	{
		EnterRace(true);
		UntilRunning();

		// the pony runs through the track's points, through the turn too; each coin on its way counts
		UntilPast(RaceScene.FirstCoin - 5f);
		// Within 0.05 of the polyline shows that the pony follows the points, the turn included.
		Assert.True(DistanceToTrack(Root.position) < 0.05f);
		Assert.Equal("0", LabelOf("Label - Gold"));
		// Past the last middle-lane coin; e.g. with the first coin at 100, 10 coins 2 apart, it
		// waits past 120.
		UntilPast(RaceScene.FirstCoin + RaceScene.MiddleCoins * RaceScene.CoinSpacing);
		Assert.True(DistanceToTrack(Root.position) < 0.05f);
		Assert.Equal(RaceScene.MiddleCoins.ToString(), LabelOf("Label - Gold"));

		// the shield shows on the pony and takes the vine's blow for it
		UntilPast(RaceScene.ShieldAt + 1f);
		GameObject tmpShield = GameObject.FindWithTag("Shield");
		Assert.NotNull(tmpShield);
		UntilPast(RaceScene.CenterVineAt + 1f);
		Assert.False(tmpShield.activeInHierarchy);
		// No collide animation means the shield took the hit.
		Assert.False(Pony.GetComponent<Animation>().IsPlaying("run_collide"));

		// the magnet glows for 5 seconds and pulls in the coins of the other lanes
		UntilPast(RaceScene.MagnetAt + 1f);
		Material tmpGlow = Ui("Magnet_Line").GetComponent<Renderer>().material;
		PonyHost.Seconds(0.5f);
		Assert.True(tmpGlow.GetColor("_TintColor").a > 0.3f);
		UntilPast(RaceScene.SideCoinsAt + 15f);
		PonyHost.Seconds(0.2f);
		// The pony stays in the middle lane, so the side lanes' coins arrive only through the
		// magnet.
		Assert.Equal((RaceScene.MiddleCoins + 2 * RaceScene.SideCoins).ToString(), LabelOf("Label - Gold"));

		// a vine on the left lane stops the pony for a while
		Swipe(-200f, 0f);
		Assert.True(PonyHost.Until(() => Pony.GetComponent<Animation>().IsPlaying("run_collide"), 3f));
		Vector3 tmpHit = Root.position;
		PonyHost.Seconds(1.5f);
		// Less than 5 units in 1.5 s shows that the vine stopped the pony.
		Assert.True(Vector3.Distance(tmpHit, Root.position) < 5f);
		// Back to the middle lane before the ramp.
		Swipe(200f, 0f);

		// the ramp (its wind streaming) throws the pony up; the fly prop keeps it up high for about five seconds
		UntilPast(RaceScene.RampAt - 3f);
		Material tmpWind = Ui("Ramp_Wind").GetComponent<Renderer>().material;
		float tmpWindAt = tmpWind.mainTextureOffset.x;
		PonyHost.Frames(1);
		// The wind's texture offset changes from one frame to the next while it streams.
		Assert.NotEqual(tmpWindAt, tmpWind.mainTextureOffset.x);
		float tmpTop = 0f;
		PonyHost.Until(() => { tmpTop = Mathf.Max(tmpTop, Root.position.y); return false; }, 1f);
		// An absolute height, so it is measured against GroundY and not Root.
		Assert.True(tmpTop > RaceScene.GroundY + 4f);
		UntilPast(RaceScene.FlyAt - 5f);
		// By this point the magnet's five seconds are over and its glow has faded.
		Assert.True(tmpGlow.GetColor("_TintColor").a < 0.05f);
		UntilPast(RaceScene.FlyAt + 1f);
		PonyHost.Seconds(1f);
		Assert.True(Root.position.y > RaceScene.GroundY + 5f);
		PonyHost.Seconds(3f);
		Assert.True(Root.position.y > RaceScene.GroundY + 5f);
		PonyHost.Seconds(2f);
		// Precision 0 rounds to whole units: back on the ground six seconds after passing the
		// prop.
		Assert.Equal(RaceScene.GroundY, Root.position.y, 0);
		Assert.True(DistanceToTrack(Root.position) < 0.05f);
		Assert.Empty(PonyHost.Exceptions());
	}

	[Fact]
	public void TwoRivalsRunTheTrackAndTheRankAndBarFollowAllThree()
	{
		EnterRace(true);
		UntilRunning();
		PonyHost.Seconds(3f);
		Transform[] tmpRivals = { Ui("AI_Character_0").transform, Ui("AI_Character_1").transform };
		foreach (Transform tmpRival in tmpRivals)
		{
			Assert.NotNull(tmpRival.GetComponent<GameAIPlayerController>());
			// After 3 s each rival is more than 40 units down the track.
			Assert.True(tmpRival.position.z < -40f);
			// A rival's grandparent plays the part that Root plays for the pony and must lie on
			// the same path.
			Assert.True(DistanceToTrack(tmpRival.parent.parent.position) < 0.05f);
		}
		// The rank sprite is "race_rank_" plus the place; the second allows for the UI to catch
		// up.
		Assert.True(PonyHost.Until(() => SpriteOf("Label - Rank") == "race_rank_" + Rank(tmpRivals), 1f));
		Assert.True(Ui("Sprite_pony").transform.localPosition.x > 0f);
		Assert.True(Ui("Sprite_pony_ai_0").transform.localPosition.x > 0f);
		Assert.True(Ui("Sprite_pony_ai_1").transform.localPosition.x > 0f);

		// the pony runs into the left lane's vine: the rivals pass it, the rank says so and their marks pass the pony's
		UntilPast(RaceScene.LeftVineAt - 12f);
		Swipe(-200f, 0f);
		UntilPast(RaceScene.LeftVineAt);
		PonyHost.Seconds(1f);
		Assert.True(Rank(tmpRivals) > 1);
		Assert.True(PonyHost.Until(() => SpriteOf("Label - Rank") == "race_rank_" + Rank(tmpRivals), 1f));
		Assert.True(PonyHost.Until(() =>
		{
			float tmpMark = Ui("Sprite_pony").transform.localPosition.x;
			for (int i = 0; i < tmpRivals.Length; i++)
			{
				// Fails while any rival ahead of the pony has a bar mark that is not to the right
				// of the pony's.
				if (tmpRivals[i].position.z < Pony.position.z && Ui("Sprite_pony_ai_" + i).transform.localPosition.x <= tmpMark)
				{
					return false;
				}
			}
			return true;
		}, 2f));
		Assert.Empty(PonyHost.Exceptions());
	}

	/// <summary>The pony's place: 1 + the rivals ahead (further along the track, towards -Z).</summary>
	static int Rank(Transform[] pRivals)
	{
		int tmpRank = 1;
		foreach (Transform tmpRival in pRivals)
		{
			if (tmpRival.position.z < Pony.position.z)
			{
				tmpRank++;
			}
		}
		return tmpRank;
	}

	[Fact]
	public void TheSecondRivalAcrossTheLineDoesNotCheer()
	{
		EnterRace(true);
		// Seeded again after entering, so the race runs from 22 whatever entering drew from 7.
		Random.InitState(22);
		UntilRunning();

		// the pony runs into the left lane's vine and comes in last; the rivals cross the line a second apart
		UntilPast(RaceScene.LeftVineAt - 12f);
		Swipe(-200f, 0f);
		Transform[] tmpRivals = { Ui("AI_Character_0").transform, Ui("AI_Character_1").transform };
		float tmpLineZ = RaceScene.Middle(RaceScene.EndLineAt).z;
		int tmpFirst = -1;
		// FindIndex gives -1 until a rival is within 5 units of the line; the assignment keeps the
		// index for the next line.
		Assert.True(PonyHost.Until(() => (tmpFirst = System.Array.FindIndex(tmpRivals, t => t.position.z < tmpLineZ + 5f)) >= 0, 40f));
		// With two rivals, 1 - index picks the other one.
		Transform tmpSecond = tmpRivals[1 - tmpFirst];
		// Still more than 20 units short of the line, so the two finish apart.
		Assert.True(tmpSecond.position.z > tmpLineZ + 20f);

		// the second stops further down the track than the first; only the first cheers
		bool[] tmpCheered = new bool[2];
		// OR-ing keeps any frame that played the cheer during the whole 8 s.
		PonyHost.Until(() => { for (int i = 0; i < 2; i++) tmpCheered[i] |= tmpRivals[i].GetComponent<Animation>().IsPlaying("dress_04"); return false; }, 8f);
		Assert.True(tmpSecond.position.z < tmpRivals[tmpFirst].position.z);
		Assert.True(tmpCheered[tmpFirst]);
		Assert.False(tmpCheered[1 - tmpFirst]);
		Assert.Empty(PonyHost.Exceptions());
	}

	[Fact]
	public void PauseMenuContinuesRestartsAndGoesBack()
	{
		EnterRace(true);
		UntilRunning();

		// pause: the menu shows and the race stands still
		PonyHost.Tap(PonyHost.Button(GameButtonId.Race_Pause));
		PonyHost.Seconds(0.6f);
		Assert.True(Ui("SystemUI").activeInHierarchy);
		Vector3 tmpAt = Root.position;
		PonyHost.Seconds(1f);
		// Exact equality: while paused the race does not move at all.
		Assert.Equal(tmpAt, Root.position);

		// continue: the menu closes, 3-2-1 counts down, then the race goes on
		PonyHost.Tap(PonyHost.Button(GameButtonId.Race_Continue));
		PonyHost.Seconds(0.6f);
		Assert.False(Ui("SystemUI").activeInHierarchy);
		Assert.Equal("race_time_3", SpriteOf("Label - CountDown"));
		Assert.True(PonyHost.Until(() => SpriteOf("Label - CountDown") == "race_time_go", 3f));
		// The pony does not move during the resumed countdown either.
		Assert.Equal(tmpAt, Root.position);
		Assert.True(PonyHost.Until(() => Root.position.z < tmpAt.z - 5f, 1.5f));

		// the device's back key pauses too; restart: a new race, from the start line and its countdown
		PonyHost.Back();
		PonyHost.Seconds(0.6f);
		Assert.True(Ui("SystemUI").activeInHierarchy);
		// Kept so that a restart can be told apart by a new manager instance.
		GameRaceSceneManager tmpFirst = GameRaceSceneManager.SharedRaceController;
		PonyHost.Tap(PonyHost.Button(GameButtonId.Race_Restart));
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.Race) && GameRaceSceneManager.SharedRaceController != tmpFirst, 20f));
		// Near the start line again.
		Assert.True(Root.position.z > -1f);
		UntilRunning();

		// leaving the app and coming back pauses too; back: to the map
		Host.Pause(true);
		Host.Pause(false);
		PonyHost.Seconds(0.6f);
		Assert.True(Ui("SystemUI").activeInHierarchy);
		PonyHost.Tap(PonyHost.Button(GameButtonId.Race_Back));
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.Main), 20f));
		// Leaving from the pause menu must leave timeScale at 1 on the map.
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(PonyHost.Exceptions());
	}

	[Fact]
	public void FinishLineShowsTheResultsAndTheWinnerGetsAGiftPer25Coins()
	{
		EnterRace(true);
		int tmpGifts = GameData.SharedData.FeedRemainingCount(GameFeedCategory.Gift);
		UntilRunning();
		Assert.True(PonyHost.Until(() => PonyHost.Button(GameButtonId.Race_Next) != null, 40f));

		// the results: first place, the race's time, its 42 coins and one gift (a gift per 25 coins)
		Assert.True(Ui("StateUI").activeInHierarchy);
		Assert.Equal(Localization.Get("txt_race_win"), SpriteOf("Sprite - FinalRank"));
		// The time is mm:ss and under a minute.
		Assert.Matches("^00:[0-5][0-9]$", LabelOf("Label - TotalTime"));
		int tmpCoins = RaceScene.MiddleCoins + 2 * RaceScene.SideCoins;
		Assert.Equal(tmpCoins.ToString(), LabelOf("Label - TotalScore"));
		// Integer division: 42 coins / 25 gives 1 gift.
		Assert.Equal((tmpCoins / 25).ToString(), LabelOf("Label - TotalGold"));
		Assert.Equal(tmpGifts + tmpCoins / 25, GameData.SharedData.FeedRemainingCount(GameFeedCategory.Gift));

		// Next: back to the map; the gifts are kept for the next run
		PonyHost.Tap(PonyHost.Button(GameButtonId.Race_Next));
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.Main), 20f));
		Assert.Empty(PonyHost.Exceptions());
		PonyHost.Restart();
		PonyHost.Frames(3);
		// Read after a restart, so the gifts must be saved.
		Assert.Equal(tmpGifts + tmpCoins / 25, GameData.SharedData.FeedRemainingCount(GameFeedCategory.Gift));
	}

	[Fact]
	public void RetausPopupRatesAndRemembersNotToShowAgain()
	{
		PonyHost.Start();
		Assert.True(PonyHost.ToMap());
		bool tmpFinished = false;
		GameObject tmpRetaus = Object.Instantiate(Resources.Load("common_retaus")) as GameObject;
		// Subscribed before any frame runs, so the finish event cannot be missed.
		tmpRetaus.GetComponent<GameRetaus>().onRetausProcessFinished += () => tmpFinished = true;
		PonyHost.Frames(2);
		Assert.NotNull(GameObject.Find("RetausPopup(Clone)"));

		// "show later" unticked, then Rate: the store page opens, the popup goes and the choice is kept
		PonyHost.Tap(PonyHost.Button(GameButtonId.Gutaus_Point));
		PonyHost.Tap(PonyHost.Button(GameButtonId.Gutaus_GoGutaus));
		PonyHost.Frames(2);
		Assert.Contains(GamePluginManager.ShareManager.appLinkUrl, Host.OpenedUrls);
		Assert.Null(GameObject.Find("RetausPopup(Clone)"));
		Assert.True(tmpFinished);
		// Unity's == reports a destroyed object as null.
		Assert.True(tmpRetaus == null);
		Assert.Equal(1, PlayerPrefs.GetInt("isShowPopupLater"));
		Assert.Empty(PonyHost.Exceptions());
	}
}
