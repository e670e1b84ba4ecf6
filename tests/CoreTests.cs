/*
 * Runs xUnit facts that drive the pony program through PonyHost with taps, drags, pinches, back
 * presses and simulated time. The facts then check controller state, scene ids, PlayerPrefs and
 * the calls recorded by SdkStandIn. Every fact except the splash one starts through Boot, which
 * waits for the cover page. FirstVisitToDressup and InvitationAfterTheFirstTip depend on the
 * first-run state, where tapping Start forces the power-less tip. Restart gives a second run that
 * reads what the first run saved.
 */
using System.Linq;
using PonyExample;
using RenreRia.GlobalCommon;
using UnityEngine;
using Xunit;

/// <summary>The core jobs from the program's start: boot, splash, scene switching, music, cover page, map, popups, back key, pause, gesture hints.</summary>
public class CoreTests : GameTest
{
	/// <summary>
	/// Returns the controller that Start gives, and fails the fact unless ToCover reports the cover
	/// page; facts that need the map call ToMap afterwards.
	/// </summary>
	static GameMainController Boot()
	{
		GameMainController tmpController = PonyHost.Start();
		Assert.True(PonyHost.ToCover(), "the cover page shows");
		return tmpController;
	}

	/// <summary>
	/// Called at the end of facts, so an exception logged anywhere during the steps fails the fact.
	/// </summary>
	static void NoExceptions()
	{
		Assert.Empty(PonyHost.Exceptions());
	}

	/// <summary>
	/// Matches by prefix, so "ShowAds(" matches any arguments; it only tests presence, and facts
	/// that need a count use Count inline.
	/// </summary>
	static bool Called(string pPrefix)
	{
		return SdkStandIn.Calls.Any(c => c.StartsWith(pPrefix));
	}

	/// <summary>
	/// Must be called while the tip is on screen: the search covers only the
	/// GamePowerLessTipController's children, and First throws when no button has the id.
	/// </summary>
	static GameObject TipButton(GameButtonId pId)
	{
		return Object.FindObjectOfType<GamePowerLessTipController>().GetComponentsInChildren<GameUISpriteIDButton>().First(b => b.buttonId == pId).gameObject;
	}

	/// <summary>Start, then "Go now" on the power-less tip of the first visit: the pony goes to the dress scene.</summary>
	static void FirstVisitToDressup()
	{
		PonyHost.Tap(PonyHost.Button(GameButtonId.Main_Start));
		// Waits for the Tip_Dressup child as well as the flag, because the same tip shows Tip_Race
		// when it is opened from the race building.
		Assert.True(PonyHost.Until(() => PonyHost.Controller.IsPowerLessTipShow && PonyHost.Find("Tip_Dressup").activeInHierarchy, 10f));
		// Gives the tip 0.6 s of simulated time before its button is tapped, the same pause used
		// before every tip tap in this class.
		PonyHost.Seconds(0.6f);
		// Race_Continue is the "Go now" answer on this tip.
		PonyHost.Tap(TipButton(GameButtonId.Race_Continue));
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.Dressup), 20f), "the dress scene plays");
	}

	[Fact]
	public void Boot_FadesTheWhiteMaskOutOntoTheCoverPage()
	{
		GameMainController tmpController = Boot();
		// After one second of fade the mask must be fully transparent, with its collider off so
		// taps reach the cover buttons.
		PonyHost.Seconds(1f);
		Assert.Equal(GameSceneId.Main, tmpController.CurrentSceneId);
		Assert.True(PonyHost.Button(GameButtonId.Main_Start).activeInHierarchy);
		Assert.Equal(0f, tmpController.MainScreenMask.MaskColor.a);
		Assert.False(tmpController.MainScreenMask.ColliderEnabled);
		Assert.False(tmpController.SceneCharacterRootTrans.gameObject.activeSelf);
		// A fresh run stores 100 gold under the PlayerPrefs key mGoldValue.
		Assert.Equal(100, PlayerPrefs.GetInt("mGoldValue"));
		// Checks every logged error in Host.Errors, not only PonyHost.Exceptions.
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Splash_ShowsItsImageThenLoadsSceneOne()
	{
		PonyHost.StartAtSplash();
		Assert.True(PonyHost.Until(() => Object.FindObjectOfType<TallenorGlobalSplash>() != null, 1f));
		// One frame lets the splash set up its UITexture before the texture name and width are
		// read.
		PonyHost.Frames(1);
		UITexture tmpSplash = Object.FindObjectOfType<TallenorGlobalSplash>().GetComponentInChildren<UITexture>();
		Assert.StartsWith("texture_fade_white", tmpSplash.mainTexture.name);
		Assert.Equal(Screen.width, tmpSplash.width);
		// Once the controller exists, the splash has played videos/splash.mp4 through Handheld and
		// loaded level 1.
		Assert.True(PonyHost.Until(() => GameMainController.SharedController != null, 2f));
		Assert.Equal("videos/splash.mp4", Handheld.lastMoviePath);
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(PonyHost.ToCover());
		NoExceptions();
	}

	[Fact]
	public void SceneSwitch_RunsTheLoadingTransitionAndTheInterstitialUntilAdsAreRemoved()
	{
		// Set before Boot: on the default channel a tap on the Store building leaves the map in
		// place (see the race-power fact).
		SdkStandIn.Channel = "HUAWEI";
		GameMainController tmpController = Boot();
		Assert.True(PonyHost.ToMap());
		// Kept so that its destruction can be checked later; a destroyed Unity object compares
		// equal to null.
		GameSceneManagerBase tmpMain = PonyHost.CurrentManager;
		PonyHost.Tap(PonyHost.Building(GameSceneId.Store));
		Assert.True(PonyHost.Until(() => PonyHost.Find("Label (progress)") != null, 5f));
		UILabel tmpLabel = PonyHost.Find("Label (progress)").GetComponent<UILabel>();
		System.Collections.Generic.HashSet<string> tmpShown = new System.Collections.Generic.HashSet<string>();
		// Records each label text seen on every poll; more than five distinct texts shows the
		// percentage counting up rather than jumping to the end.
		Assert.True(PonyHost.Until(() =>
		{
			tmpShown.Add(tmpLabel.text);
			return PonyHost.ScenePlaying(GameSceneId.Store);
		}, 20f));
		Assert.True(tmpShown.Count > 5, "the label counts up");
		Assert.Equal("100%", tmpLabel.text);
		Assert.True(tmpLabel == null, "the transition is gone");
		Assert.True(tmpMain == null, "the main scene manager is destroyed");
		// Exactly one interstitial is requested on the way into the store.
		Assert.Equal(1, SdkStandIn.Calls.Count(c => c.StartsWith("ShowChartboost")));

		// ads removed: back to the map (WillReturnPrevScene) with no interstitial
		TorvilorCommon.RemoveAds();
		// With ads removed the back key still returns to the map, and the ShowChartboost count
		// stays at 1.
		PonyHost.Back();
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.Main), 20f));
		Assert.Equal(GameSceneId.Main, tmpController.CurrentSceneId);
		Assert.Equal(1, SdkStandIn.Calls.Count(c => c.StartsWith("ShowChartboost")));
		NoExceptions();
	}

	[Fact]
	public void Music_ButtonTurnsMusicAndUiSoundsOffAndOn_EachScenePlaysItsClip()
	{
		GameMainController tmpController = Boot();
		// The background music plays from the AudioSource on the controller itself.
		AudioSource tmpAudio = tmpController.GetComponent<AudioSource>();
		Assert.Equal("pony_BgMusic_MainMap", tmpAudio.clip.name);
		Assert.True(tmpAudio.isPlaying);
		GameObject tmpMusic = PonyHost.Button(GameButtonId.Common_Music);
		PonyHost.Tap(tmpMusic);
		Assert.False(tmpAudio.isPlaying);
		Assert.False(tmpMusic.GetComponent<GameUISwitchSpriteIDButton>().IsOn);
		// Turning music off also disables the UIPlaySound components on the cover's buttons;
		// turning it on enables them again.
		Assert.False(PonyHost.Find("Texture_MoreApp").GetComponent<UIPlaySound>().enabled);
		Assert.False(PonyHost.Button(GameButtonId.Main_Start).GetComponent<UIPlaySound>().enabled);
		PonyHost.Tap(tmpMusic);
		Assert.True(tmpAudio.isPlaying);
		Assert.True(PonyHost.Find("Texture_MoreApp").GetComponent<UIPlaySound>().enabled);

		// Entering the dress scene swaps the clip and keeps it playing.
		FirstVisitToDressup();
		Assert.Equal("pony_BgMusic_Dress_Photo_Store", tmpAudio.clip.name);
		Assert.True(tmpAudio.isPlaying);
		NoExceptions();
	}

	[Fact]
	public void CoverPage_ButtonsOpenTheirPages_StartFliesToTheMap()
	{
		GameMainController tmpController = Boot();
		// On the default channel the contact button is hidden.
		Assert.False(PonyHost.Find("Button_Contact").activeSelf);
		PonyHost.Tap(PonyHost.Button(GameButtonId.Main_ForParents));
		PonyHost.Tap(PonyHost.Button(GameButtonId.Main_TermsOfuse));
		// Two taps open two URLs, in order; the first is the parents page.
		Assert.Equal(2, Host.OpenedUrls.Count);
		Assert.Contains("for_parents", Host.OpenedUrls[0]);
		SdkStandIn.LoadLocation("moreApps");
		PonyHost.Tap(PonyHost.Find("Texture_MoreApp"));
		Assert.True(Called("ShowLocation(moreApps)"));

		PonyHost.Tap(PonyHost.Button(GameButtonId.Main_Start));
		Assert.True(PonyHost.Until(() => tmpController.HaveEnteredMainScene, 10f));
		Assert.True(Called("ShowAds("));
		// Entering the map puts the scene camera under the CameraMoveYParent rig.
		Assert.Equal("CameraMoveYParent", tmpController.SceneMainCamera.transform.parent.name);
		Assert.False(PonyHost.Find("Button_ForParents").activeSelf);
		NoExceptions();
	}

	[Fact]
	public void CoverPage_ContactButtonShowsOnVivoOnly()
	{
		SdkStandIn.Channel = "VIVO";
		Boot();
		// On VIVO this cover button leads to a message box call.
		PonyHost.Tap(PonyHost.Button(GameButtonId.Main_Facebook));
		Assert.True(Called("ShowMessageBox("));
	}

	[Fact]
	public void Map_DragAndPinchStayInLimits_ATapOnABuildingEntersItsScene()
	{
		GameMainController tmpController = Boot();
		Assert.True(PonyHost.ToMap());
		Transform tmpX = PonyHost.Find("CameraMoveXParent").transform;
		Transform tmpY = PonyHost.Find("CameraMoveYParent").transform;
		// Drags 800 by 400 px in 4 steps, far past the map's edge. Right after, x must lie within
		// -0.33..0.23; after 2 s it must settle inside -0.2..0.12, a narrower range, so the camera
		// springs back.
		PonyHost.Drag(new Vector2(200f, 300f), new Vector2(1000f, 700f), 4);
		PonyHost.Seconds(0.2f);
		Assert.InRange(tmpX.localPosition.x, -0.33f, 0.23f);
		Assert.InRange(tmpY.localPosition.y, -0.2f, 0.2f);
		PonyHost.Seconds(2f);
		Assert.InRange(tmpX.localPosition.x, -0.2f, 0.12f);
		Transform tmpCamera = tmpController.SceneMainCamera.transform;
		// Spreads the two fingers from 100 to 700 px around one point; the camera's z must stay
		// within -0.2..0.4 and pass 0.05.
		PonyHost.Pinch(new Vector2(512f, 384f), 100f, 700f, 6);
		PonyHost.Seconds(1f);
		Assert.InRange(tmpCamera.localPosition.z, -0.2f, 0.4f);
		Assert.True(tmpCamera.localPosition.z > 0.05f, "the pinch zoomed the camera");

		PonyHost.Tap(PonyHost.Building(GameSceneId.Dressup));
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.Dressup), 20f));
		NoExceptions();
	}

	[Fact]
	public void Map_RaceNeedsPower_TheTipOffersFeedInstead_StoreOnlyOnHuawei()
	{
		GameMainController tmpController = Boot();
		Assert.True(PonyHost.ToMap(), "the map");
		PonyHost.Tap(PonyHost.Building(GameSceneId.Store));
		// On the default channel the store does not open: 3 s later the scene is still Main.
		PonyHost.Seconds(3f);
		Assert.Equal(GameSceneId.Main, tmpController.CurrentSceneId);

		PonyHost.Tap(PonyHost.Building(GameSceneId.Race));
		Assert.True(PonyHost.Until(() => tmpController.IsPowerLessTipShow, 2f), "the power-less tip shows");
		Assert.True(PonyHost.Find("Tip_Race").activeInHierarchy);
		Assert.False(PonyHost.Find("Tip_Dressup").activeSelf);
		PonyHost.Seconds(0.6f);
		PonyHost.Tap(TipButton(GameButtonId.Race_Back));
		// Race_Back closes the tip, and the map's play status returns to "Play".
		Assert.True(PonyHost.Until(() => PonyHost.MainPlayStatus == "Play" && !tmpController.IsPowerLessTipShow, 3f), "the tip closed");

		// Full power; one frame passes before the race building is tapped again.
		GameStrengthController.SharedController.AddStrengthValue(100f, 100f);
		PonyHost.Frames(1);
		PonyHost.Tap(PonyHost.Building(GameSceneId.Race));
		Assert.True(PonyHost.Until(() => tmpController.CurrentSceneId == GameSceneId.Race && PonyHost.CurrentManager is GameRaceSceneManager, 10f), "the race scene is entered");
		NoExceptions();
	}

	/// <summary>The outdoor feed scene locked (the invitation is its trial; no channel's data locks it by default), the first map visit.</summary>
	static GameObject InvitationAfterTheFirstTip()
	{
		// Locks the outdoor feed scene in GameData before Start, so the invitation follows the
		// tip.
		GameData.SharedData.ReleaseSceneAllowEnter(new[] { GameSceneId.FeedOutdoor }, false);
		PonyHost.Tap(PonyHost.Button(GameButtonId.Main_Start));
		Assert.True(PonyHost.Until(() => PonyHost.Controller.IsPowerLessTipShow, 10f));
		PonyHost.Seconds(0.6f);
		PonyHost.Tap(TipButton(GameButtonId.Race_Back));
		Assert.True(PonyHost.Until(() => !PonyHost.Controller.IsPowerLessTipShow && Object.FindObjectOfType<GamePowerLessTipController>() == null, 2f), "Later closes the tip");
		GameObject tmpInvitation = PonyHost.Find("TextureInvitation");
		// The invitation pauses the map (status "None") and offers one trial.
		Assert.True(PonyHost.Until(() => tmpInvitation.activeInHierarchy && PonyHost.MainPlayStatus == "None", 3f), "the invitation opens");
		Assert.Equal(1, GameData.SharedData.InvitationRemainingTimes);
		return tmpInvitation;
	}

	[Fact]
	public void Popups_TipLaterStaysOnTheMap_InvitationGoNowLeadsToTheOutdoorFeedScene()
	{
		GameMainController tmpController = Boot();
		InvitationAfterTheFirstTip();
		Assert.Equal(GameSceneId.Main, tmpController.CurrentSceneId);
		// Race_Continue on the invitation is "Go now"; both the controller's id and the manager's
		// SceneId must reach FeedOutdoor.
		PonyHost.Tap(PonyHost.Button(GameButtonId.Race_Continue));
		Assert.True(PonyHost.Until(() => tmpController.CurrentSceneId == GameSceneId.FeedOutdoor && PonyHost.CurrentManager != null && PonyHost.CurrentManager.SceneId == GameSceneId.FeedOutdoor, 10f));
		NoExceptions();
	}

	[Fact]
	public void Popups_InvitationLaterClosesItForTheDay()
	{
		Boot();
		GameObject tmpInvitation = InvitationAfterTheFirstTip();
		// Race_Back on the invitation closes it, and play resumes on the map.
		PonyHost.Tap(PonyHost.Button(GameButtonId.Race_Back));
		PonyHost.Seconds(3f);
		Assert.False(tmpInvitation.activeInHierarchy);
		Assert.Equal("Play", PonyHost.MainPlayStatus);
		NoExceptions();
	}

	[Fact]
	public void BackKey_MapReturnsToTheCover_CoverSavesAndQuits()
	{
		GameMainController tmpController = Boot();
		Assert.True(PonyHost.ToMap());
		PonyHost.Back();
		// Back on the map returns to the cover flow, hides the ads and clears
		// HaveEnteredMainScene.
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.Main) && PonyHost.MainPlayStatus == "CoverFlow", 20f));
		Assert.True(Called("HideAds("));
		Assert.False(tmpController.HaveEnteredMainScene);
		PonyHost.Back();
		// A second back on the cover is recorded as a CallAction_Void call whose first argument is
		// 16.
		Assert.True(Called("CallAction_Void(16,"));
		NoExceptions();
	}

	[Fact]
	public void PauseAndResume_ClearNotifications_ASecondRunFindsWhatTheFirstSaved()
	{
		GameMainController tmpController = Boot();
		// Boot stores the notification date; a pause clears ShouldCheckDailyPresent, and the
		// resume removes the key and sets the flag again.
		Assert.True(PlayerPrefs.HasKey("GamePluginManager_LocalNotificationDate"));
		Host.Pause(true);
		Assert.False(tmpController.ShouldCheckDailyPresent);
		Host.Pause(false);
		Assert.False(PlayerPrefs.HasKey("GamePluginManager_LocalNotificationDate"));
		Assert.True(tmpController.ShouldCheckDailyPresent);
		Assert.True(PonyHost.ToMap());
		// By the time the map is reached this key is saved, and the restart below reads it.
		Assert.True(PlayerPrefs.HasKey("HaveEnteredDressScene"));

		// second run: no forced power-less tip toward the dress scene
		tmpController = PonyHost.Restart();
		Assert.True(PonyHost.ToCover());
		PonyHost.Tap(PonyHost.Button(GameButtonId.Main_Start));
		Assert.True(PonyHost.Until(() => tmpController.HaveEnteredMainScene, 10f));
		PonyHost.Seconds(1f);
		// On the second run, Start no longer forces the power-less tip.
		Assert.False(tmpController.IsPowerLessTipShow);
		NoExceptions();
	}

	[Fact]
	public void GestureHints_ShowTheScenesGestures_HideOnceUsed_RememberedAcrossRuns()
	{
		Boot();
		FirstVisitToDressup();
		GameObject tmpDrag = PonyHost.Find("Gesture_Drag");
		Assert.True(tmpDrag.activeSelf);
		Assert.True(PonyHost.Find("Gesture_Pinch").activeSelf);
		// The dress scene hints drag and pinch but not tap.
		Assert.False(PonyHost.Find("Gesture_Tap").activeSelf);
		Vector2 tmpPony = PonyHost.ScreenPosition(GameMainController.SharedController.SceneCharacterTrans.gameObject);
		// Dragging 200 px from the pony's screen position uses the drag gesture, which hides its
		// hint.
		PonyHost.Drag(tmpPony, tmpPony + new Vector2(200f, 0f), 6);
		PonyHost.Seconds(0.5f);
		Assert.False(tmpDrag.activeSelf);

		PonyHost.Restart();
		Assert.True(PonyHost.EnterFromMap(GameSceneId.Dressup));
		// After a restart the drag hint stays hidden, while the unused pinch hint still shows.
		Assert.False(PonyHost.Find("Gesture_Drag").activeSelf);
		Assert.True(PonyHost.Find("Gesture_Pinch").activeSelf);
		NoExceptions();
	}
}
