/*
 * Drives the hospital scene from program start through simulated touches and checks the scene
 * objects after each step. Every test begins with Enter, which waits until the scene's private
 * play status reads PlayFlow. Gestures are built from Touch, which feeds one synthetic touch per
 * frame and records the finger in the static mFinger, so Press, Move, Hold, DragOnto and Release
 * must run in that order for positions and deltas to be right. Mission helpers drag a tool and
 * then poll until the checklist's finish object for that mission is active. Every test asserts
 * that no exceptions were recorded.
 */
using System.Linq;
using System.Reflection;
using PonyExample;
using UnityEngine;
using Xunit;

/// <summary>The hospital jobs from the program's start: the hospital building on the map, then the tools dragged and the buttons tapped as a player does.</summary>
public class HospitalTests : GameTest
{
	/// <summary>
	/// Last position fed to a touch. It is static and never reset, so the first Press of a test
	/// measures its delta from wherever the previous test lifted the finger.
	/// </summary>
	static Vector2 mFinger;

	#region steps

	/// <summary>Start, the map, a tap on the hospital; waits until the tools take drags.</summary>
	static GameHospitalSceneManager Enter()
	{
		PonyHost.Start();
		Assert.True(PonyHost.EnterFromMap(GameSceneId.Hospital), "the hospital plays");
		GameHospitalSceneManager tmpScene = GameHospitalSceneManager.SharedHospitalController;
		// The play status is private, so it is read through reflection; its ToString must print
		// PlayFlow, which is what the next line polls for with a limit of 5.
		FieldInfo tmpStatus = typeof(GameHospitalSceneManager).GetField("mPlayStatus", BindingFlags.Instance | BindingFlags.NonPublic);
		Assert.True(PonyHost.Until(() => tmpStatus.GetValue(tmpScene).ToString() == "PlayFlow", 5f));
		return tmpScene;
	}

	static GameHospitalCureListData List
	{
		// Searched anew on each access, so it always reflects the loaded scene and yields null
		// once the scene is gone.
		get { return Object.FindObjectOfType<GameHospitalCureListData>(); }
	}

	static GameObject Patient
	{
		get { return GameObject.Find("Stooge"); }
	}

	static Vector2 At(string pName)
	{
		return PonyHost.ScreenPosition(PonyHost.Find(pName));
	}

	static void Touch(Vector2 pPos, TouchPhase pPhase)
	{
		// Each call sets exactly one touch and advances one frame, so the game reads this touch
		// alone. Example: with mFinger at (100,200), Touch((40,200), Moved) sends a delta of
		// (-60,0) and leaves mFinger at (40,200).
		Touch tmpTouch = new Touch();
		tmpTouch.position = pPos;
		tmpTouch.deltaPosition = pPos - mFinger;
		tmpTouch.deltaTime = PonyHost.FrameTime;
		tmpTouch.tapCount = 1;
		tmpTouch.phase = pPhase;
		mFinger = pPos;
		Host.SetTouches(tmpTouch);
		PonyHost.Frames(1);
	}

	static void Press(Vector2 pPos)
	{
		Touch(pPos, TouchPhase.Began);
	}

	static void Move(Vector2 pPos)
	{
		Touch(pPos, TouchPhase.Moved);
	}

	/// <summary>The finger stays down (rubbing a little, so that what it drags keeps hearing it).</summary>
	static void Hold(float pSeconds)
	{
		for (float t = 0f; t < pSeconds; t += PonyHost.FrameTime)
		{
			// The offset flips with frame parity, so every frame gets a Moved phase with a nonzero
			// delta. The finger swings between its start and one pixel off on each axis. With a
			// 1/60 frame, Hold(0.2f) sends about 12 touches.
			Move(mFinger + (Time.frameCount % 2 == 0 ? Vector2.one : -Vector2.one));
		}
	}

	static void Release()
	{
		Touch(mFinger, TouchPhase.Ended);
	}

	/// <summary>Picks the tool up from its slot and brings its working tip onto a spot, the finger still down.</summary>
	static void DragTool(string pTool, Vector2 pTo)
	{
		Vector2 tmpFrom = At("Tool_" + pTool);
		Press(tmpFrom);
		// Taking a 60-pixel step left of the slot gives the pickup a Moved phase near the slot
		// before the jump to the target.
		Move(tmpFrom + new Vector2(-60f, 0f));
		Move(pTo);
		Hold(0.2f);
	}

	/// <summary>Drags what the finger holds until the thing (which follows the finger) lies on the target.</summary>
	static void DragOnto(GameObject pThing, Vector2 pTarget)
	{
		// Shifts the finger by the gap between the thing and the target, which assumes the thing
		// follows the finger one to one. Example: thing at (300,400), target (500,100), finger
		// (320,410) gives a finger at (520,110).
		Move(mFinger + (pTarget - PonyHost.ScreenPosition(pThing)));
	}

	/// <summary>Scrolls the tool menu to its second page.</summary>
	static void SecondPage()
	{
		PonyHost.Tap(PonyHost.Find("Arrow_Down"));
		// Leaves time for the menu to finish scrolling before any tool on the second page is
		// looked up.
		PonyHost.Seconds(1f);
	}

	static void NoExceptions()
	{
		Assert.Empty(PonyHost.Exceptions());
	}

	#endregion

	#region missions

	static void Thermometer()
	{
		DragTool("Thermometer", At("ThermometerCheck"));
		// Checked while the finger is still down, before the Release.
		Assert.True(Patient.GetComponent<Animation>().IsPlaying("cure_thermometer"));
		Release();
		Assert.True(PonyHost.Until(() => List.thermometerFinishObj.activeSelf, 6f));
	}

	static void Tweezers()
	{
		// The tray is taken as the point 150 local units along x from Left, projected through the
		// camera that renders Left.
		Vector2 tmpTray = PonyHost.CameraFor(PonyHost.Find("Left")).WorldToScreenPoint(PonyHost.Find("Left").transform.TransformPoint(150f, 0f, 0f));
		for (int i = 0; i < 3; i++)
		{
			GameObject tmpThorn = PonyHost.Find("Thorn_" + i);
			DragTool("Clip", At("Thorn_" + i));
			// A thorn held by the clip is hidden. After the hold over the tray it must reappear
			// parented under Left.
			Assert.False(tmpThorn.activeSelf);
			Move(tmpTray);
			Hold(0.7f);
			Assert.True(tmpThorn.activeSelf);
			Assert.Equal("Left", tmpThorn.transform.parent.name);
			Release();
			PonyHost.Seconds(0.6f);
		}
		Assert.True(PonyHost.Until(() => List.clipFinishObj.activeSelf, 3f));
	}

	/// <summary>Rubs (gauze) or sprays the three spots of this name with the tool until they have faded away.</summary>
	static void FadeSpots(string pTool, string pSpot, System.Func<GameObject> pTick)
	{
		Vector2 tmpFrom = At("Tool_" + pTool);
		// A single press covers all three spots. The finger only moves to the next spot once the
		// current one is inactive.
		Press(tmpFrom);
		Move(tmpFrom + new Vector2(-60f, 0f));
		for (int i = 0; i < 3; i++)
		{
			GameObject tmpSpot = PonyHost.Find(pSpot + "_" + i);
			Move(At(pSpot + "_" + i));
			Assert.True(PonyHost.Until(() => !tmpSpot.activeSelf, 2f), pSpot + " " + i + " fades away");
		}
		Release();
		// pTick is a function, so the finish object is looked up on each poll rather than when
		// FadeSpots is called.
		Assert.True(PonyHost.Until(() => pTick().activeSelf, 3f));
	}

	static void Injection()
	{
		DragTool("Injection", At("InjectionCheck"));
		Assert.True(Patient.GetComponent<Animation>().IsPlaying("cure_pain02"));
		Release();
		Assert.True(PonyHost.Until(() => List.injectionFinishObj.activeSelf, 5f));
	}

	/// <summary>The heart monitor on the chest; returns the heartbeats its wave drew.</summary>
	static int HeartMonitor()
	{
		UISprite tmpWave = PonyHost.Find("Sprite_HeartWave").GetComponent<UISprite>();
		DragTool("Echometer", At("EchometerCheck"));
		Release();
		int tmpBeats = 0;
		bool tmpFull = false;
		Assert.True(PonyHost.Until(() =>
		{
			// Counts rising edges with hysteresis: a beat is counted when the fill passes 0.9, and
			// the wave counts as full until the fill drops to 0.1 or below. Example: fills 0.2,
			// 0.95, 0.5, 0.05, 0.92 give 2 beats. Beats are only seen when Until polls, so they
			// are sampled at the polling rate.
			if (!tmpFull && tmpWave.fillAmount > 0.9f) tmpBeats++;
			tmpFull = tmpWave.fillAmount > 0.9f || (tmpFull && tmpWave.fillAmount > 0.1f);
			return List.echometerFinishObj.activeSelf;
		}, 6f));
		return tmpBeats;
	}

	static void Medicine(GameHospitalSceneManager pScene)
	{
		// The red face starts fully opaque and must reach alpha 0 within 0.3 of the finish object
		// showing.
		Assert.Equal(1f, pScene.FaceRedMaterial.color.a);
		DragTool("Medicine", At("ThermometerCheck"));
		Assert.True(Patient.GetComponent<Animation>().IsPlaying("cure_medicine"));
		Release();
		Assert.True(PonyHost.Until(() => List.medicineFinishObj.activeSelf, 6f));
		Assert.True(PonyHost.Until(() => pScene.FaceRedMaterial.color.a == 0f, 0.3f), "the red face has faded");
	}

	/// <summary>Plasters on the three wounds (the first design chosen by pFirst when given), then, once set, each dragged into the tray.</summary>
	static GameHospitalWoundplastController Plasters(System.Action<GameHospitalWoundplastController> pFirst = null)
	{
		GameHospitalWoundplastController tmpTool = Object.FindObjectOfType<GameHospitalWoundplastController>();
		// The design is chosen by wound index. When pFirst is given, it handles wound 0 instead of
		// Design0.
		string[] tmpDesigns = { "Design0", "Design1", "Design6" };
		for (int i = 0; i < 3; i++)
		{
			DragTool("Woundplast", At("Wound_" + i));
			Release();
			// Designs are only tapped once the plate accepts clicks, and the next wound waits
			// until the plate has closed.
			Assert.True(PonyHost.Until(() => tmpTool.mIsCanClick, 2f), "the plate of designs opens");
			if (i == 0 && pFirst != null)
			{
				pFirst(tmpTool);
			}
			else
			{
				PonyHost.Tap(PonyHost.Find(tmpDesigns[i]));
			}
			Assert.True(PonyHost.Until(() => !tmpTool.mIsShowPlate, 2f));
			Assert.True(tmpTool.targetWoundplastDatas[i].gameObject.activeSelf && !PonyHost.Find("Wound_" + i).activeSelf, "a plaster covers wound " + i);
		}
		// The wait comes before any plaster is peeled off.
		PonyHost.Seconds(10.5f);
		Vector2 tmpTray = PonyHost.CameraFor(PonyHost.Find("Left")).WorldToScreenPoint(PonyHost.Find("Left").transform.TransformPoint(150f, 0f, 0f));
		foreach (GameHospitalWoundplastData tmpPlaster in tmpTool.targetWoundplastDatas)
		{
			Press(PonyHost.ScreenPosition(tmpPlaster.gameObject));
			// Like DragTool, the first step moves away from the pickup before DragOnto aims the
			// plaster at the tray.
			Move(mFinger + new Vector2(-60f, 0f));
			DragOnto(tmpPlaster.gameObject, tmpTray);
			Hold(0.7f);
			Release();
			PonyHost.Seconds(0.7f);
			// A local y below -900 is what this file takes as the plaster being in the tray, here
			// and in the closing test.
			Assert.True(tmpPlaster.transform.localPosition.y < -900f, "the plaster went into the tray");
		}
		Assert.True(PonyHost.Until(() => List.woundplastFinishObj.activeSelf, 3f));
		return tmpTool;
	}

	/// <summary>The X-ray machine over the pony until it finds the broken spot, then each bone piece dropped on its place.</summary>
	static void XRay()
	{
		GameHospitalXRayController tmpTool = Object.FindObjectOfType<GameHospitalXRayController>();
		// Exactly one of XRayCollider0 to XRayCollider2 must exist; Single throws if there are
		// none or more than one.
		GameObject tmpSpot = Enumerable.Range(0, 3).Select(i => GameObject.Find("XRayCollider" + i)).Single(o => o != null);
		// The machine is first brought onto Blot_1 rather than the hidden spot, and two Stationary
		// frames let it settle under the finger.
		DragTool("XRay", At("Blot_1"));
		Touch(mFinger, TouchPhase.Stationary);
		Touch(mFinger, TouchPhase.Stationary);
		Assert.True(tmpTool.targetXRayMachineObj.activeSelf, "the machine follows the finger");
		Assert.True(Vector2.Distance(mFinger, PonyHost.ScreenPosition(tmpTool.targetXRayMachineObj)) < 0.01f);
		Vector3 tmpMachine = tmpTool.targetXRayMachineObj.transform.localPosition;
		// The bone panel's clip offset must match the machine's local x and y, so the bone view
		// window moves with the machine.
		Assert.Equal(new Vector2(tmpMachine.x, tmpMachine.y), tmpTool.targetXRayBonePanel.clipOffset);
		Move(PonyHost.ScreenPosition(tmpSpot));
		Hold(0.2f);
		Release();
		// Passing true includes inactive children, so the splice component is found while its
		// panel is still hidden; its parent is the panel being tracked.
		GameObject tmpBones = PonyHost.Find("Center").GetComponentInChildren<GameHospitalSpliceBones>(true).transform.parent.gameObject;
		Assert.True(PonyHost.Until(() => tmpBones.activeSelf, 3f), "the splice panel opens");
		PonyHost.Seconds(0.6f);
		for (int i = 0; i < 3; i++)
		{
			GameObject tmpBone = tmpBones.transform.Find("Bone_" + i).gameObject;
			Press(PonyHost.ScreenPosition(tmpBone));
			// Bones are lifted with a 60-pixel upward step, and a white sprite afterwards means
			// the bone was placed.
			Move(mFinger + new Vector2(0f, 60f));
			DragOnto(tmpBone, PonyHost.ScreenPosition(tmpBones.transform.Find("BonePlace_" + i).gameObject));
			Hold(0.1f);
			Release();
			PonyHost.Seconds(0.3f);
			Assert.Equal(Color.white, tmpBone.GetComponent<UISprite>().color);
		}
		Assert.True(PonyHost.Until(() => List.xRayFinishObj.activeSelf, 3f));
		Assert.True(PonyHost.Until(() => !tmpBones.activeSelf && !tmpSpot.activeSelf, 1f), "the panel closes, the spot is done");
	}

	#endregion

	[Fact]
	public void Scene_ClonesThePatientShowsTheChecklistAndTicksEachMission()
	{
		GameHospitalSceneManager tmpScene = Enter();
		Assert.Equal("Hospital", Application.loadedLevelName);
		// The map character is hidden while the patient clone plays its idle animation.
		Assert.False(PonyHost.Controller.SceneCharacterTrans.gameObject.activeSelf);
		Assert.True(Patient.GetComponent<Animation>().IsPlaying("cure_idle"));
		Assert.Equal("0%", List.targetProgressLabel.text);

		PonyHost.Tap(PonyHost.Find("SpriteCheckList"));
		PonyHost.Seconds(0.6f);
		Assert.True(List.IsCheckListShow && List.grayBgObj.activeSelf);
		PonyHost.Back();
		PonyHost.Seconds(0.6f);
		Assert.False(List.IsCheckListShow || List.targetListParentObj.activeSelf);

		Thermometer();
		PonyHost.Tap(PonyHost.Find("SpriteCheckList"));
		PonyHost.Seconds(0.6f);
		// Nine missions take the finale to 100%; one of nine is 11.1%, which the label shows as
		// 11%.
		Assert.Equal("11%", List.targetProgressLabel.text);
		PonyHost.Tap(PonyHost.Find("Button_Continue"));
		PonyHost.Seconds(0.6f);
		Assert.False(List.IsCheckListShow);
		PonyHost.Tap(PonyHost.Find("SpriteCheckList"));
		PonyHost.Seconds(0.6f);
		PonyHost.Tap(PonyHost.Find("Button_CloseCheckList"));
		PonyHost.Seconds(0.6f);
		Assert.False(List.IsCheckListShow);
		// The list is played directly on the patient, and its first animation must start at once.
		Patient.GetComponent<GameAnimPlayerController>().PlayAnimationList(GameCharacterAnimType.Hospital_MessionAllComplete, AnimListPlayMode.OneByOneCycle);
		Assert.True(Patient.GetComponent<Animation>().IsPlaying("cure_recovery"), "a list plays without a list-to-list call before it");

		PonyHost.Back();
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.Main), 20f), "the back key leads to the map");
		NoExceptions();
	}

	[Fact]
	public void Tweezers_PullEachThornIntoTheTray()
	{
		Enter();
		Tweezers();
		NoExceptions();
	}

	[Fact]
	public void Gauze_RubsTheThreeBlotsAway()
	{
		Enter();
		FadeSpots("Gauze", "Blot", () => List.washFinishObj);
		NoExceptions();
	}

	[Fact]
	public void SyringeAndThermometer_OnTheirSpotsPlayTheirAnimationsAndFinish()
	{
		Enter();
		Thermometer();
		SecondPage();
		Injection();
		NoExceptions();
	}

	[Fact]
	public void Spray_FadesTheThreeScars()
	{
		Enter();
		FadeSpots("Spray", "Scar", () => List.sprayFinishObj);
		NoExceptions();
	}

	[Fact]
	public void HeartMonitor_OnTheChestPlaysThreeHeartbeats()
	{
		Enter();
		SecondPage();
		Assert.Equal(3, HeartMonitor());
		NoExceptions();
	}

	[Fact]
	public void Medicine_FadesTheRedFace()
	{
		GameHospitalSceneManager tmpScene = Enter();
		SecondPage();
		Medicine(tmpScene);
		NoExceptions();
	}

	[Fact]
	public void Plasters_CoverTheWoundsThenGoIntoTheTray_ALockedDesignAsksTheRewardVideo()
	{
		Enter();
		GameHospitalWoundplastController tmpTool = Plasters(t =>
		{
			GameObject tmpLocked = PonyHost.Find("Design3");
			Assert.True(tmpLocked.transform.Find("GetFree").gameObject.activeSelf);
			PonyHost.Tap(tmpLocked);
			// Offline, tapping a locked design only records a message box call. The test then
			// marks the network as reachable.
			Assert.Contains(SdkStandIn.Calls, c => c.StartsWith("ShowMessageBox("));
			Host.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			PonyHost.Tap(tmpLocked);
			PonyHost.Frames(2);
			Assert.Contains("PlayGetFreeRewardVideo(PlasteDesign3)", SdkStandIn.Calls);
			// While RewardVideoReady is unset, the video request leaves the design locked and the
			// plate open. Once it is set, the third tap chooses the design.
			Assert.True(t.mIsShowPlate && tmpLocked.transform.Find("GetFree").gameObject.activeSelf, "refused: still locked");
			SdkStandIn.RewardVideoReady = true;
			PonyHost.Tap(tmpLocked);
			Assert.True(PonyHost.Until(() => !t.mIsShowPlate, 2f), "granted: the design is chosen");
			Assert.False(tmpLocked.transform.Find("GetFree").gameObject.activeSelf);
		});
		// Wound 0 shows design 3, chosen through the video, and wound 1 shows the Design1 sprite
		// from the default taps.
		Assert.Equal("Hospital_woundplast_3", tmpTool.targetWoundplastDatas[0].targetChangeUISprite.spriteName);
		Assert.Equal("Hospital_woundplast_1", tmpTool.targetWoundplastDatas[1].targetChangeUISprite.spriteName);
		// The unlock is kept after the design has been chosen.
		Assert.True(WJUtils.IsGetFreeUnlocked("PlasteDesign3"));
		NoExceptions();
	}

	[Fact]
	public void XRay_FindsTheBrokenSpotAndTheBonesAreSpliced()
	{
		Enter();
		SecondPage();
		XRay();
		NoExceptions();
	}

	[Fact]
	public void Finale_AfterEveryMissionAGiftIsKeptAndTheMapReturns()
	{
		GameHospitalSceneManager tmpScene = Enter();
		// The gift count taken before the missions must rise by exactly one and stay that way
		// after a restart back to the cover.
		int tmpGifts = GameData.SharedData.FeedRemainingCount(GameFeedCategory.Gift);
		Thermometer();
		Tweezers();
		FadeSpots("Gauze", "Blot", () => List.washFinishObj);
		FadeSpots("Spray", "Scar", () => List.sprayFinishObj);
		Plasters();
		// A pause separates the plaster tray drags from the injection.
		PonyHost.Seconds(1f);
		Injection();
		HeartMonitor();
		Medicine(tmpScene);
		XRay();
		Assert.Equal("100%", List.targetProgressLabel.text);
		Assert.True(PonyHost.Until(() => PonyHost.Find("hospital_congratulation(Clone)") != null, 4f), "the celebration plays");
		// The fireworks clone must be placed under Bottom.
		Assert.Equal("Bottom", PonyHost.Find("hospital_fireworks(Clone)").transform.parent.name);
		Assert.True(PonyHost.Until(() => PonyHost.Find("Button_Gift") != null, 10f), "the gift shows");
		PonyHost.Seconds(1.5f);
		Assert.Equal(tmpGifts + 1, GameData.SharedData.FeedRemainingCount(GameFeedCategory.Gift));
		PonyHost.Tap(PonyHost.Find("Button_Gift"));
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.Main), 20f), "back on the map");
		NoExceptions();

		PonyHost.Restart();
		Assert.True(PonyHost.ToCover());
		Assert.Equal(tmpGifts + 1, GameData.SharedData.FeedRemainingCount(GameFeedCategory.Gift));
	}

	[Fact]
	public void DroppedOffItsSpot_AToolGoesBackToItsSlotAndTheHomeButtonLeaves()
	{
		Enter();
		GameObject tmpClip = PonyHost.Find("Tool_Clip");
		// Any point away from a thorn counts as off its spot; (512,700) is used here.
		DragTool("Clip", new Vector2(512f, 700f));
		Release();
		PonyHost.Seconds(0.5f);
		// A dropped tool returns to its slot at local zero, its collider is enabled again, the
		// menu shield is hidden, and no thorn is affected.
		Assert.Equal(Vector3.zero, tmpClip.transform.localPosition);
		Assert.True(tmpClip.GetComponent<Collider>().enabled && !PonyHost.Find("ShieldMenus").activeSelf, "the tools take touches again");
		Assert.True(Enumerable.Range(0, 3).All(i => PonyHost.Find("Thorn_" + i).activeSelf) && !List.clipFinishObj.activeSelf);
		PonyHost.Tap(PonyHost.Find("Button_Home"));
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.Main), 20f), "the home button leads to the map");
		NoExceptions();
	}

	[Fact]
	public void Closing_ThePlateLaysNoPlasterAndTheBackKeyClosesThePlateAndTheBonePanel()
	{
		Enter();
		GameHospitalWoundplastController tmpTool = Object.FindObjectOfType<GameHospitalWoundplastController>();
		for (int i = 0; i < 2; i++)
		{
			DragTool("Woundplast", At("Wound_0"));
			Release();
			Assert.True(PonyHost.Until(() => tmpTool.mIsCanClick, 2f));
			// The first round closes the plate with its button and the second with the back key.
			// Neither may lay a plaster, so the wound stays visible and the plaster stays in the
			// tray.
			if (i == 0) PonyHost.Tap(PonyHost.Find("Button_ClosePlate"));
			else PonyHost.Back();
			Assert.True(PonyHost.Until(() => !tmpTool.mIsShowPlate, 2f));
			Assert.True(PonyHost.Find("Wound_0").activeSelf && tmpTool.targetWoundplastDatas[0].transform.localPosition.y < -900f, "no plaster laid");
		}

		SecondPage();
		GameObject tmpSpot = Enumerable.Range(0, 3).Select(i => GameObject.Find("XRayCollider" + i)).Single(o => o != null);
		// Dropping the X-ray straight on the spot is enough to open the splice panel.
		DragTool("XRay", PonyHost.ScreenPosition(tmpSpot));
		Release();
		GameObject tmpBones = PonyHost.Find("Center").GetComponentInChildren<GameHospitalSpliceBones>(true).transform.parent.gameObject;
		Assert.True(PonyHost.Until(() => tmpBones.activeSelf, 3f));
		PonyHost.Seconds(0.6f);
		PonyHost.Back();
		Assert.True(PonyHost.Until(() => !tmpBones.activeSelf, 2f), "the back key closes the bone panel");
		// The back key closes only the panel: the scene stays on Hospital and the X-ray mission
		// stays unfinished.
		Assert.True(PonyHost.ScenePlaying(GameSceneId.Hospital) && !List.xRayFinishObj.activeSelf);
		NoExceptions();
	}
}
