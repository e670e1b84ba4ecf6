// The shower (spa) jobs, each from the program's start, entering from the map and washing the pony with touches.
using System;
using System.Linq;
using PonyExample;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test here begins with Enter, so each one starts from a fresh program start and a map entry
/// into the spa. The helpers below look objects up by name or type on each call instead of caching
/// them, so they see the scene as it is at that moment.
/// </summary>
public class ShowerTests : GameTest
{
	#region helpers

	/// <summary>Starts the program, taps the spa building on the map and waits until the pony can be washed.</summary>
	static void Enter()
	{
		PonyHost.Start();
		// EnterFromMap's result is asserted, so a failed entry stops the test here instead of at a
		// later null lookup.
		Assert.True(PonyHost.EnterFromMap(GameSceneId.Shower));
		PonyHost.Seconds(0.2f);
	}

	static GameShowerCureListData List
	{
		// The scene is searched again on each access, so this returns null if no checklist object
		// exists, and every Tick call repeats the search.
		get { return GameObject.FindObjectOfType<GameShowerCureListData>(); }
	}

	static GameObject Tool(ShowerToolType pType)
	{
		// GameObject.Find returns only active objects, so an inactive tool gives null here.
		return GameObject.Find(ShowerScene.ToolName(pType));
	}

	/// <summary>The tool's tick on the checklist.</summary>
	static GameObject Tick(ShowerToolType pType)
	{
		GameShowerCureListData tmpList = List;
		// The ticks must follow the order of ShowerScene.Tools, because the tool's index there
		// picks its tick: index 0 gets combFinishObj and index 7 gets perfumeFinishObj. A tool
		// missing from Tools gives index -1, and the array access then throws
		// IndexOutOfRangeException.
		GameObject[] tmpTicks =
		{
			tmpList.combFinishObj, tmpList.shampooFinishObj, tmpList.nozzleFinishObj, tmpList.towelFinishObj,
			tmpList.blowerFinishObj, tmpList.brushFinishObj, tmpList.flourFinishObj, tmpList.perfumeFinishObj,
		};
		return tmpTicks[Array.IndexOf(ShowerScene.Tools, pType)];
	}

	static int Stuck(ShowerColliderType pType)
	{
		// FindObjectsOfType skips inactive objects, so a leaf or hair that is deactivated or
		// destroyed drops out of the count.
		return GameObject.FindObjectsOfType<GameShowerColliderData>().Count(d => d.selfShowerColliderType == pType);
	}

	static void NoExceptions()
	{
		// Fails the test if any error the host collected mentions "Exception", whatever part of
		// the program logged it.
		Assert.DoesNotContain(Host.Errors, e => e.Contains("Exception"));
	}

	/// <summary>
	/// Each call replaces all touches with this single finger and advances exactly one frame, so n
	/// Moved calls make a drag of n frames. deltaTime matches the host's frame time.
	/// </summary>
	static void Finger(Vector2 pPos, TouchPhase pPhase)
	{
		Touch tmpTouch = new Touch();
		tmpTouch.position = pPos;
		tmpTouch.rawPosition = pPos;
		tmpTouch.phase = pPhase;
		tmpTouch.deltaTime = PonyHost.FrameTime;
		tmpTouch.tapCount = 1;
		Host.SetTouches(tmpTouch);
		PonyHost.Frames(1);
	}

	/// <summary>Picks the tool up and rubs it row by row over the pony's flank until pDone holds (or pSeconds pass), then lets go.</summary>
	static void Rub(ShowerToolType pType, Func<bool> pDone, float pSeconds)
	{
		// The rub area comes from the clone's mesh bounds in screen space. It starts 180 px left
		// of and 60 px above the bottom centre, is 420 px wide, and is 40 px shorter than the
		// body's screen height. For example, a bottom at (400, 200) and a top at y 500 give x 220
		// to 640 and y 260 to 520.
		Bounds tmpBody = GameObject.Find("Stooge").GetComponentInChildren<MeshCollider>().bounds;
		Vector3 tmpLow = Camera.main.WorldToScreenPoint(tmpBody.center - Vector3.up * tmpBody.extents.y);
		Vector3 tmpHigh = Camera.main.WorldToScreenPoint(tmpBody.center + Vector3.up * tmpBody.extents.y);
		Rect tmpArea = new Rect(tmpLow.x - 180f, tmpLow.y + 60f, 420f, tmpHigh.y - tmpLow.y - 40f);
		Vector2 tmpPos = PonyHost.ScreenPosition(Tool(pType));
		// The touch begins on the tool itself, so the tool is picked up before the rub starts.
		Finger(tmpPos, TouchPhase.Began);
		// The time limit is checked only between rows, and tmpFrames counts only Moved frames. A
		// row that has started therefore runs to its end, or until pDone holds, even after
		// pSeconds have passed. pDone is also checked before each step.
		for (int tmpRow = 0, tmpFrames = 0; !pDone() && tmpFrames * PonyHost.FrameTime < pSeconds; tmpRow++)
		{
			// Rows run from the top of the area downward in 11 equal gaps and wrap after 12. With
			// y from 260 to 520, row 0 is at 520, row 1 at about 496.4, row 11 at 260, and row 12
			// is back at 520.
			float tmpY = tmpArea.yMax - (tmpRow % 12) * tmpArea.height / 11f;
			// Each row first moves straight up or down at the current x to the row's height. It
			// then moves across to the left edge on even rows and the right edge on odd rows,
			// which traces a zigzag.
			foreach (Vector2 tmpTarget in new[] { new Vector2(tmpPos.x, tmpY), new Vector2(tmpRow % 2 == 0 ? tmpArea.xMin : tmpArea.xMax, tmpY) })
			{
				for (; tmpPos != tmpTarget && !pDone(); tmpFrames++)
				{
					// MoveTowards steps at most 28 px per frame and lands exactly on the target
					// once within reach, which ends the inner loop.
					tmpPos = Vector2.MoveTowards(tmpPos, tmpTarget, 28f);
					Finger(tmpPos, TouchPhase.Moved);
				}
			}
		}
		// The finger lifts wherever the rub stopped, which releases the tool there.
		Finger(tmpPos, TouchPhase.Ended);
	}

	/// <summary>Washes with the tool until its line is ticked; the finish sparkle plays as the line ticks.</summary>
	static void Wash(ShowerToolType pType)
	{
		// The tick is both the stop condition and the assertion, so the rub ends on the frame the
		// line ticks and the sparkle is checked right after, before the 1 s pause. The 20 s limit
		// bounds a step that never ticks.
		Rub(pType, () => Tick(pType).activeSelf, 20f);
		Assert.True(Tick(pType).activeSelf, pType + " not ticked");
		Assert.True(GameObject.Find("FinishedParticle").GetComponent<ParticleSystem>().isPlaying, pType + " without its finish sparkle");
		PonyHost.Seconds(1f);
	}

	#endregion

	[Fact]
	public void EnteringShowsTheStuckPonyAndAnEmptyChecklist()
	{
		Enter();
		// Application.loadedLevelName names the loaded scene. The music is read from the clip on
		// the shared controller's AudioSource.
		Assert.Equal("Shower", Application.loadedLevelName);
		Assert.Equal("pony_BgMusic_Spa_Hospital", GameMainController.SharedController.GetComponent<AudioSource>().clip.name);

		// the pony is washed as a clone with five layers: stain shown, water, towel and blush clear, its own skin below
		GameObject tmpStooge = GameObject.Find("Stooge");
		// The scene's own character is hidden while the clone is shown.
		Assert.False(GameMainController.SharedController.SceneCharacterTrans.gameObject.activeSelf);
		Material[] tmpLayers = tmpStooge.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterials;
		// Only the alphas of the first four materials are checked; the fifth, the pony's skin,
		// needs only a texture.
		Assert.Equal(new[] { 1f, 0f, 0f, 0f }, tmpLayers.Take(4).Select(m => m.color.a));
		Assert.NotNull(tmpLayers[4].mainTexture);

		// seven leaves and five hairs hang on the clone's bones
		GameShowerColliderData[] tmpStuck = GameObject.FindObjectsOfType<GameShowerColliderData>().Where(d => d.selfShowerColliderType != ShowerColliderType.Body).ToArray();
		Assert.Equal(7, tmpStuck.Count(d => d.selfShowerColliderType == ShowerColliderType.LeafType));
		Assert.Equal(5, tmpStuck.Count(d => d.selfShowerColliderType == ShowerColliderType.Hair));
		// parent.parent is the bone, so each stuck item hangs two levels below a transform whose
		// name starts with that prefix. All of them lie under the clone, not under the hidden
		// character.
		Assert.All(tmpStuck, d => Assert.StartsWith("Horse001", d.transform.parent.parent.name));
		Assert.All(tmpStuck, d => Assert.True(d.transform.IsChildOf(tmpStooge.transform)));

		Assert.True(GameObject.Find("SpriteCheckList").activeInHierarchy);
		Assert.Equal("0%", List.targetProgressLabel.text);
		Assert.Equal(0f, List.targetProgressSlider.value);
		Assert.All(ShowerScene.Tools, t => Assert.False(Tick(t).activeSelf));
		NoExceptions();
	}

	[Fact]
	public void ToolStepsTickTheirLinesInOrder()
	{
		Enter();
		// The towel layer's colour is taken before any washing, to compare with it after the
		// nozzle.
		Color tmpTowelColor = GameObject.Find("Stooge").GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterials[2].color;

		Wash(ShowerToolType.Shower_MessionComb);
		Assert.Equal(0, Stuck(ShowerColliderType.LeafType));
		// One step of eight is 12.5%, and the label reads 12%, so the fraction is dropped. The 87%
		// further down is 7 of 8 steps, or 87.5%.
		Assert.Equal("12%", List.targetProgressLabel.text);

		// out of order: the nozzle before the shampoo, the towel before the nozzle do nothing; nor does a finished tool used again
		Rub(ShowerToolType.Shower_MessionNozzle, () => false, 3f);
		Wash(ShowerToolType.Shower_MessionShampoo);
		Rub(ShowerToolType.Shower_MessionTowel, () => false, 3f);
		Rub(ShowerToolType.Shower_MessionShampoo, () => false, 3f);
		PonyHost.Seconds(0.5f);
		Assert.False(Tick(ShowerToolType.Shower_MessionNozzle).activeSelf);
		Assert.False(Tick(ShowerToolType.Shower_MessionTowel).activeSelf);
		// 25% is two steps of eight, so the three extra rubs added no progress.
		Assert.Equal("25%", List.targetProgressLabel.text);

		Wash(ShowerToolType.Shower_MessionNozzle);
		Color tmpWet = GameObject.Find("Stooge").GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterials[2].color;
		// Alpha is zeroed on both sides, so only the tint must match. After the nozzle the towel
		// layer may change in alpha but keeps its RGB.
		Assert.Equal(new Color(tmpTowelColor.r, tmpTowelColor.g, tmpTowelColor.b, 0f), new Color(tmpWet.r, tmpWet.g, tmpWet.b, 0f));
		Wash(ShowerToolType.Shower_MessionTowel);
		Wash(ShowerToolType.Shower_MessionBlower);
		Wash(ShowerToolType.Shower_MessionBrush);
		// Brushing leaves no active hair.
		Assert.Equal(0, Stuck(ShowerColliderType.Hair));
		Wash(ShowerToolType.Shower_MessionFlour);
		Assert.Equal("87%", List.targetProgressLabel.text);
		// The slider is compared to three decimals against 7/8 = 0.875.
		Assert.Equal(0.875f, List.targetProgressSlider.value, 3);
		NoExceptions();
	}

	[Fact]
	public void EighthStepEndsWithFireworksAGiftKeptForTheNextRunAndTheMap()
	{
		Enter();
		// The number of gifts left before the run, used to check that exactly one is added and
		// kept.
		int tmpGifts = GameData.SharedData.FeedRemainingCount(GameFeedCategory.Gift);
		// With a reward video ready, the tap on the free-unlock cover after the first four tools
		// is granted, as LockedToolAsksTheRewardVideo shows. The last four tools can then be used.
		SdkStandIn.RewardVideoReady = true;
		foreach (ShowerToolType tmpType in ShowerScene.Tools.Take(4))
		{
			Wash(tmpType);
		}
		PonyHost.Tap(GameObject.Find("Sprite_GetFree"));
		PonyHost.Frames(3);
		foreach (ShowerToolType tmpType in ShowerScene.Tools.Skip(4))
		{
			Wash(tmpType);
		}
		Assert.Equal("100%", List.targetProgressLabel.text);

		// The gift card may take up to 6 s to appear after the eighth step.
		Assert.True(PonyHost.Until(() => GameObject.Find("GiftCard(Clone)") != null, 6f));
		Assert.Equal("Bottom", GameObject.Find("Fireworks(Clone)").transform.parent.name);
		Assert.Equal("Top", GameObject.Find("Congratulation(Clone)").transform.parent.name);
		Assert.Equal(tmpGifts + 1, GameData.SharedData.FeedRemainingCount(GameFeedCategory.Gift));
		PonyHost.Seconds(1.2f);
		// The gift button is tapped 1.2 s after the card appears, and it must lead back to the map
		// within 20 s.
		PonyHost.Tap(GameObject.Find("Button_Gift"));
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.Main), 20f));
		NoExceptions();

		// Restart begins a new run. The count still includes the added gift, so the gift outlives
		// the run.
		PonyHost.Restart();
		PonyHost.Frames(2);
		Assert.Equal(tmpGifts + 1, GameData.SharedData.FeedRemainingCount(GameFeedCategory.Gift));
	}

	[Fact]
	public void ChecklistOpensAndClosesAndBackOrLeaveReturnToTheMap()
	{
		Enter();
		GameObject tmpBoard = List.targetListParentObj;
		// Opens the board by tapping the checklist, then closes it with pClose, waiting 0.6 s
		// after each. It returns true only if the board showed with ads hidden, and afterwards is
		// hidden with ads visible again.
		Func<Action, bool> tmpOpenThenClose = pClose =>
		{
			PonyHost.Tap(GameObject.Find("SpriteCheckList"));
			PonyHost.Seconds(0.6f);
			bool tmpShown = tmpBoard.activeSelf && !WJUtils.IsAdsVisible();
			pClose();
			PonyHost.Seconds(0.6f);
			return tmpShown && !tmpBoard.activeSelf && WJUtils.IsAdsVisible();
		};
		Assert.True(tmpOpenThenClose(() => PonyHost.Tap(GameObject.Find("Button_Close"))));
		// A tap at (150, 300), away from the board, also closes it.
		Assert.True(tmpOpenThenClose(() => PonyHost.TapScreen(new Vector2(150f, 300f))));
		Assert.True(tmpOpenThenClose(PonyHost.Back));
		// Here the back key only closed the board; the scene stays the spa.
		Assert.Equal(GameSceneId.Shower, GameMainController.SharedController.CurrentSceneId);

		// With the board already closed, back leaves the spa for the map.
		PonyHost.Back();
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.Main), 20f));

		// the next run: the spa again (its manager's singleton was destroyed with the last one), left with the leave button
		PonyHost.Restart();
		Assert.True(PonyHost.EnterFromMap(GameSceneId.Shower));
		PonyHost.Seconds(0.2f);
		PonyHost.Tap(GameObject.Find("Button_Leave"));
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.Main), 20f));
		NoExceptions();
	}

	[Fact]
	public void TappingARisingBubblePopsIt()
	{
		Enter();
		GameObject tmpBubble = null;
		Vector2 tmpPos = Vector2.zero;
		// Looks for a camera-facing object whose screen point lies inside x 120 to 800 and y 60 to
		// 650. It also requires that a ray from the camera through that point hits this object
		// first, so the tap reaches it and not something in front. It records the object and the
		// point.
		Func<bool> tmpFound = () =>
		{
			foreach (GameObjectLookAtMainCamera tmpCandidate in GameObject.FindObjectsOfType<GameObjectLookAtMainCamera>())
			{
				Vector3 tmpScreen = Camera.main.WorldToScreenPoint(tmpCandidate.transform.position);
				RaycastHit tmpHit;
				if (tmpScreen.x > 120f && tmpScreen.x < 800f && tmpScreen.y > 60f && tmpScreen.y < 650f
					&& Physics.Raycast(Camera.main.ScreenPointToRay(tmpScreen), out tmpHit) && tmpHit.transform == tmpCandidate.transform)
				{
					tmpBubble = tmpCandidate.gameObject;
					// Assigning the Vector3 to a Vector2 drops the depth, so only x and y are
					// tapped later.
					tmpPos = tmpScreen;
					return true;
				}
			}
			return false;
		};
		// Bubbles rise over time, so the search waits up to 10 s for one to enter the area.
		Assert.True(PonyHost.Until(tmpFound, 10f));
		PonyHost.TapScreen(tmpPos);
		// Popping deactivates the bubble and spawns an explosion clone.
		Assert.False(tmpBubble.activeSelf);
		Assert.NotNull(GameObject.Find("BubbleExplosion(Clone)"));
		NoExceptions();
	}

	[Fact]
	public void LockedToolAsksTheRewardVideo()
	{
		Enter();
		// Paging up brings the perfume and its free-unlock cover into view; the 1 s wait lets the
		// page settle.
		PonyHost.Tap(GameObject.Find("Button_PageUp"));
		PonyHost.Seconds(1f);
		GameObject tmpGetFree = GameObject.Find("Sprite_GetFree");
		GameObject tmpPerfume = Tool(ShowerToolType.Shower_MessionPerfume);
		Assert.True(tmpGetFree.activeInHierarchy);
		// Touches the perfume and drags it left in three 100 px steps at y 400. It records whether
		// the tool left its place before the finger lifts, then waits 0.5 s.
		Func<bool> tmpPickedUp = () =>
		{
			Vector3 tmpHome = tmpPerfume.transform.position;
			Finger(PonyHost.ScreenPosition(tmpPerfume), TouchPhase.Began);
			Finger(new Vector2(800f, 400f), TouchPhase.Moved);
			Finger(new Vector2(700f, 400f), TouchPhase.Moved);
			Finger(new Vector2(600f, 400f), TouchPhase.Moved);
			bool tmpMoved = tmpPerfume.transform.position != tmpHome;
			Finger(new Vector2(600f, 400f), TouchPhase.Ended);
			PonyHost.Seconds(0.5f);
			return tmpMoved;
		};

		// refused by default: the cover stays, and a drag on the tool takes the cover, not the tool
		PonyHost.Tap(tmpGetFree);
		PonyHost.Frames(3);
		Assert.True(tmpGetFree.activeSelf);
		Assert.False(tmpPickedUp());

		// granted once a video is ready and watched
		SdkStandIn.RewardVideoReady = true;
		PonyHost.Tap(tmpGetFree);
		PonyHost.Frames(3);
		// The SDK call is recorded by name together with its argument.
		Assert.Contains("PlayGetFreeRewardVideo(TallenorAdRewardVideo)", SdkStandIn.Calls);
		// Once granted, the cover is hidden and the perfume follows the drag.
		Assert.False(tmpGetFree.activeSelf);
		Assert.True(tmpPickedUp());
		NoExceptions();
	}
}
