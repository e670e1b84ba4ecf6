/*
 * Drives the scene lock, mini store, store scene and photo scene through PonyHost taps, back
 * presses and hand-built touches. It then checks scenes, labels, files and the calls that
 * SdkStandIn records. SdkStandIn properties set by each test choose the channel, the product
 * prices and whether purchases pay. One test restarts the program to check that a paid unlock
 * carries into the next run. The mini store counts as shown while its close button exists, and a
 * locked scene is recognised by its GameSceneLockMask or its Unlock it button.
 */
using System.IO;
using System.Linq;
using PonyExample;
using UnityEngine;
using Xunit;

/// <summary>Scene locks, mini store, store scene and purchases; the photo scene and its screenshot.</summary>
public class StorePhotoTests : GameTest
{
	/// <summary>
	/// Product ids expected in the recorded purchase calls and used as keys for the prices the
	/// store shows.
	/// </summary>
	const string PhotoIap = "com.torvilor.cocopony.unlockphoto";
	const string ShowerIap = "com.torvilor.cocopony.unlockshower";

	#region scene lock and mini store

	[Fact]
	public void LockedPhotoOnHuawei_ShowsMaskAndMiniStore_CloseThenMapLeadsToTheMap()
	{
		// With this channel set, Photo is locked: entering from the map shows the lock mask with
		// the mini store above it.
		SdkStandIn.Channel = "HUAWEI";
		PonyHost.Start();
		Assert.True(PonyHost.EnterFromMap(GameSceneId.Photo));
		Assert.True(PonyHost.Until(MiniStoreShown, 3f), "the mini store opens over the lock mask");
		Assert.NotNull(GameObject.FindObjectOfType<GameSceneLockMask>());
		// The single-unlock button shows the photo product's sprite, so the mini store offers the
		// scene that was entered.
		Assert.Equal("store_unlock_photo", PonyHost.Find("Button_UnlockSingle").GetComponent<UISprite>().spriteName);

		PonyHost.Tap(PonyHost.Button(GameButtonId.Store_Close));
		// Closing the mini store leaves the lock mask, found by its Unlock it button, and keeps
		// the current scene as Photo.
		Assert.True(PonyHost.Until(() => !MiniStoreShown() && PonyHost.Button(GameButtonId.SceneLock_UnlockIt) != null, 2f), "the lock mask is back");
		Assert.Equal(GameSceneId.Photo, PonyHost.Controller.CurrentSceneId);
		PonyHost.Tap(PonyHost.Button(GameButtonId.SceneLock_UnlockIt));
		Assert.True(PonyHost.Until(MiniStoreShown, 2f), "Unlock it opens the mini store again");
		PonyHost.Tap(PonyHost.Button(GameButtonId.Store_Close));
		// After the second close, the map button is waited for before it is tapped.
		Assert.True(PonyHost.Until(() => PonyHost.Button(GameButtonId.Common_Map) != null, 2f));

		PonyHost.Tap(PonyHost.Button(GameButtonId.Common_Map));
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.Main)));
		AssertNoExceptions();
	}

	[Fact]
	public void DefaultChannel_PhotoIsOpenButStoreIsLocked_BackClosesMiniStoreThenMask()
	{
		// No channel is set here, so Photo opens without a mask, while the Store scene opened from
		// Photo comes up locked with the mini store.
		PonyHost.Start();
		Assert.True(PonyHost.EnterFromMap(GameSceneId.Photo));
		PonyHost.Seconds(1f);
		Assert.Null(GameObject.FindObjectOfType<GameSceneLockMask>());

		PonyHost.Tap(PonyHost.Button(GameButtonId.Common_Store));
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.Store) && MiniStoreShown()), "store and mini store");
		// no product unlocks the Store: the mini store shows neither the full nor the single unlock
		Assert.False(PonyHost.Find("Button_UnlockFull").activeSelf);
		Assert.False(PonyHost.Find("Button_UnlockSingle").activeSelf);

		// The first back closes only the mini store and leaves the mask. One frame later, the
		// second back leaves the store for the map.
		PonyHost.Back();
		Assert.True(PonyHost.Until(() => !MiniStoreShown() && PonyHost.Button(GameButtonId.SceneLock_UnlockIt) != null, 2f), "mask back");
		PonyHost.Frames(1);
		PonyHost.Back();
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.Main)), "main");
		AssertNoExceptions();
	}

	[Fact]
	public void MiniStore_RefusedPurchaseKeepsTheLock_PaidPurchaseUnlocksForTheNextRun()
	{
		SdkStandIn.Channel = "HUAWEI";
		PonyHost.Start();
		Assert.True(PonyHost.EnterFromMap(GameSceneId.Photo));
		Assert.True(PonyHost.Until(MiniStoreShown, 3f));
		GameObject tmpProduct = PonyHost.Find("Button_UnlockSingle");

		// The first tap comes while purchases are refused: the call is still recorded, but the
		// mini store stays and the scene stays locked.
		PonyHost.Tap(tmpProduct);
		PonyHost.Seconds(1f);
		Assert.Contains("PurchaseInApp(" + PhotoIap + ")", SdkStandIn.Calls);
		Assert.True(MiniStoreShown(), "a refused purchase leaves the mini store up");
		Assert.False(GameData.SharedData.IsSceneAllowEnter(GameSceneId.Photo));

		SdkStandIn.PurchasesPay = true;
		PonyHost.Tap(tmpProduct);
		// Once purchases pay, the mask and the mini store both close within 3 s and the scene
		// becomes enterable.
		Assert.True(PonyHost.Until(() => GameObject.FindObjectOfType<GameSceneLockMask>() == null && !MiniStoreShown(), 3f));
		Assert.True(GameData.SharedData.IsSceneAllowEnter(GameSceneId.Photo));

		// After Restart, with the same channel set again, Photo opens without a mask, so the
		// unlock carries into the next run.
		PonyHost.Restart();
		SdkStandIn.Channel = "HUAWEI";
		Assert.True(PonyHost.EnterFromMap(GameSceneId.Photo));
		PonyHost.Seconds(1f);
		Assert.Null(GameObject.FindObjectOfType<GameSceneLockMask>());
		AssertNoExceptions();
	}

	#endregion

	#region store scene

	[Fact]
	public void Store_ListsPrices_BuysAndRestores_BackReturnsToTheSceneItCameFrom()
	{
		SdkStandIn.Channel = "HUAWEI";
		// Prices are keyed by product id and set before Start; each store label shows its own
		// product's price.
		SdkStandIn.Prices[PhotoIap] = "$0.99";
		SdkStandIn.Prices[ShowerIap] = "$1.99";
		PonyHost.Start();
		Assert.True(PonyHost.EnterFromMap(GameSceneId.Photo));
		Assert.True(PonyHost.Until(MiniStoreShown, 3f));
		PonyHost.Tap(PonyHost.Button(GameButtonId.Store_Shop));
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.Store)));
		PonyHost.Frames(2);
		Assert.Equal("$0.99", PriceLabel("scenelimitation_photo").text);
		Assert.Equal("$1.99", PriceLabel("scenelimitation_shower").text);
		// No god-mode button is shown in this run.
		Assert.Null(PonyHost.Button(GameButtonId.Store_GodMode));

		SdkStandIn.PurchasesPay = true;
		// The price label's parent is the product button, which is what gets tapped.
		PonyHost.Tap(PriceLabel("scenelimitation_photo").transform.parent.gameObject);
		PonyHost.Seconds(1f);
		string tmpUnlocked = Localization.Get("txt_store_product_unlocked");
		// A bought product's label changes to the localized unlocked text, while the other product
		// keeps its price.
		Assert.Equal(tmpUnlocked, PriceLabel("scenelimitation_photo").text);
		Assert.Equal("$1.99", PriceLabel("scenelimitation_shower").text);

		// the store keeps the Bath as bought (an earlier purchase on this account): Restore brings it back
		WJUtils.SetInAppPurchased(ShowerIap, true);
		PonyHost.Tap(PonyHost.Button(GameButtonId.Store_Restore));
		PonyHost.Seconds(1f);
		// Restore calls RestoreInApp on the SDK, and the shower label then turns to the unlocked
		// text too.
		Assert.Contains("RestoreInApp()", SdkStandIn.Calls);
		Assert.Equal(tmpUnlocked, PriceLabel("scenelimitation_shower").text);

		// Back from the store returns to Photo, the scene it was opened from, which now has no
		// mask.
		PonyHost.Tap(PonyHost.Button(GameButtonId.Common_Back));
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.Photo)));
		PonyHost.Seconds(1f);
		Assert.Null(GameObject.FindObjectOfType<GameSceneLockMask>());
		AssertNoExceptions();
	}

	[Fact]
	public void StoreFromTheMapOnHuawei_ShowsMapNotBack_BackKeyReturnsToTheMap()
	{
		SdkStandIn.Channel = "HUAWEI";
		PonyHost.Start();
		// Entered straight from the map, the store has no lock mask and shows a Map button instead
		// of Back; the back key then returns to the map.
		Assert.True(PonyHost.EnterFromMap(GameSceneId.Store));
		PonyHost.Frames(2);
		Assert.Null(GameObject.FindObjectOfType<GameSceneLockMask>());
		Assert.NotNull(PonyHost.Button(GameButtonId.Common_Map));
		Assert.Null(PonyHost.Button(GameButtonId.Common_Back));

		PonyHost.Back();
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.Main)));
		AssertNoExceptions();
	}

	#endregion

	#region photo scene

	[Fact]
	public void Photo_PonyMovesScalesAndTurnsWithinLimits_BackgroundsScrollSwitchToCameraAndAlbum()
	{
		// The camera list is set before Start to two devices, back first then front, and the
		// camera checks below rely on that order.
		WebCamTexture.hostDevices = new[] { new WebCamDevice("Back Camera", false), new WebCamDevice("Front Camera", true) };
		PonyHost.Start();
		Assert.True(PonyHost.EnterFromMap(GameSceneId.Photo));
		PonyHost.Seconds(1f);

		// the pony: dragged to the top right corner it stops at the code's limits; pinched, its scale stays within 0.1..0.5; turned by two fingers
		Transform tmpRoot = GameObject.FindWithTag("Scene_Character_Root").transform;
		Transform tmpPony = GameObject.FindWithTag("Player").transform;
		Vector3 tmpPonyScreen = Camera.main.WorldToScreenPoint(tmpRoot.GetComponent<Collider>().bounds.center);
		// The drag aims 5 px inside the top right corner over 10 frames, and the root must stop at
		// its limits instead of following.
		PonyHost.Drag(tmpPonyScreen, new Vector2(Screen.width - 5f, Screen.height - 5f), 10);
		// The x limit grows with the screen's aspect: at 1024 by 768, 0.65 × 1.3333 / 1.7747396 ≈
		// 0.488. Only the size of x is checked, and y must stop at 0.45, both to three decimals.
		float tmpMaxX = 0.65f * Screen.width / Screen.height / 1.7747396f;
		Assert.Equal(tmpMaxX, Mathf.Abs(tmpRoot.position.x), 3);
		Assert.Equal(0.45f, tmpRoot.position.y, 3);
		// Spreading two fingers from 100 to 700 px apart caps the scale at 0.5, and closing them
		// to 60 px floors it at 0.1.
		PonyHost.Pinch(new Vector2(300f, 300f), 100f, 700f, 10);
		Assert.Equal(0.5f, tmpRoot.localScale.x, 3);
		PonyHost.Pinch(new Vector2(300f, 300f), 700f, 60f, 10);
		Assert.Equal(0.1f, tmpRoot.localScale.x, 3);
		Quaternion tmpTurn = tmpPony.localRotation;
		// A 200 px two-finger drag must turn the pony by more than 45°, measured on the pony's own
		// transform rather than the root.
		TwoFingerDrag(new Vector2(300f, 300f), new Vector2(500f, 300f), 10);
		Assert.True(Quaternion.Angle(tmpTurn, tmpPony.localRotation) > 45f);

		// the backgrounds: a drag, a swipe, next and previous each bring the other image to the middle
		string tmpFirst = MiddleBackground().mainTexture.name;
		// Each background change is followed by a 2.5 s wait before the middle image is read.
		PonyHost.Drag(new Vector2(700f, 100f), new Vector2(200f, 100f), 10);
		PonyHost.Seconds(2.5f);
		Assert.NotEqual(tmpFirst, MiddleBackground().mainTexture.name);
		PonyHost.Swipe(new Vector2(800f, 100f), new Vector2(500f, 100f));
		PonyHost.Seconds(2.5f);
		Assert.Equal(tmpFirst, MiddleBackground().mainTexture.name);
		PonyHost.Tap(PonyHost.Button(GameButtonId.Photo_ImageNext));
		PonyHost.Seconds(2.5f);
		Assert.NotEqual(tmpFirst, MiddleBackground().mainTexture.name);
		PonyHost.Tap(PonyHost.Button(GameButtonId.Photo_ImagePrev));
		PonyHost.Seconds(2.5f);
		Assert.Equal(tmpFirst, MiddleBackground().mainTexture.name);

		// the camera background: back camera first, the camera button turns to the front one, the mode button back to the images
		PonyHost.Tap(PonyHost.Button(GameButtonId.Photo_ModeSwitch));
		// The mode switch waits 3.5 s, longer than the scrolls. The cast to WebCamTexture throws
		// InvalidCastException if the middle texture is still an image.
		PonyHost.Seconds(3.5f);
		Assert.Equal("Back Camera", ((WebCamTexture)MiddleBackground().mainTexture).deviceName);
		PonyHost.Tap(PonyHost.Button(GameButtonId.Photo_CameraSwitch));
		PonyHost.Seconds(2.5f);
		Assert.Equal("Front Camera", ((WebCamTexture)MiddleBackground().mainTexture).deviceName);
		PonyHost.Tap(PonyHost.Button(GameButtonId.Photo_ModeSwitch));
		PonyHost.Seconds(3.5f);
		// Switching the mode again brings back the image that was shown before the camera.
		Assert.Equal(tmpFirst, MiddleBackground().mainTexture.name);

		// the album: the picked picture becomes the background in the middle
		string tmpAlbum = AlbumFolder();
		Directory.CreateDirectory(tmpAlbum);
		// A 32 by 16 PNG goes into the album folder, so the picked picture is recognised by its
		// width of 32.
		File.WriteAllBytes(Path.Combine(tmpAlbum, "picked.png"), new Texture2D(32, 16).EncodeToPNG());
		PonyHost.Tap(PonyHost.Button(GameButtonId.Photo_ImageAlbum));
		PonyHost.Seconds(1f);
		Assert.Equal(32, MiddleBackground().mainTexture.width);
		AssertNoExceptions();
	}

	[Fact]
	public void Shoot_WritesThePngSavesItToTheAlbumAndShowsAPreviewThatTapOrBackCloses()
	{
		PonyHost.Start();
		Assert.True(PonyHost.EnterFromMap(GameSceneId.Photo));
		PonyHost.Seconds(1f);

		PonyHost.Tap(PonyHost.Button(GameButtonId.Common_Shoot));
		Assert.True(PonyHost.Until(PreviewShown, 3f));
		// The shot's path comes from the controller, and the file must decode as an image exactly
		// the size of the screen.
		string tmpPath = PonyHost.Controller.ScreenshotPath;
		Texture2D tmpShot = new Texture2D(2, 2);
		Assert.True(tmpShot.LoadImage(File.ReadAllBytes(tmpPath)));
		Assert.Equal(Screen.width, tmpShot.width);
		Assert.Equal(Screen.height, tmpShot.height);
		// Exactly one PNG must be in the album folder after the first shot.
		Assert.Single(Directory.GetFiles(AlbumFolder(), "*.png"));
		Assert.Equal(Screen.width, PonyHost.Find("Texture_Photo").GetComponent<UITexture>().mainTexture.width);

		// A tap at (100, 100) closes the preview; the second shot is closed with back instead, and
		// the scene stays Photo.
		PonyHost.TapScreen(new Vector2(100f, 100f));
		Assert.True(PonyHost.Until(() => !PreviewShown(), 2f));

		PonyHost.Tap(PonyHost.Button(GameButtonId.Common_Shoot));
		Assert.True(PonyHost.Until(PreviewShown, 3f));
		PonyHost.Back();
		Assert.True(PonyHost.Until(() => !PreviewShown(), 2f));
		Assert.Equal(GameSceneId.Photo, PonyHost.Controller.CurrentSceneId);
		AssertNoExceptions();
	}

	#endregion

	#region helpers

	static bool MiniStoreShown()
	{
		// The mini store counts as shown while its close button can be found.
		return PonyHost.Button(GameButtonId.Store_Close) != null;
	}

	static bool PreviewShown()
	{
		// The preview is found by the name of its clone.
		return PonyHost.Find("UI - Photo Preview(Clone)") != null;
	}

	/// <summary>The price label of the store's product whose bundle id ends with pProduct.</summary>
	static UILabel PriceLabel(string pProduct)
	{
		// First throws InvalidOperationException when no product button's name ends with pProduct;
		// when several do, the first one found is used.
		return GameObject.FindObjectsOfType<GameUIStoreProductSpriteButton>().First(b => b.name.EndsWith(pProduct)).priceLabel;
	}

	/// <summary>The background image the player sees: the one in the middle of the background root.</summary>
	static UITexture MiddleBackground()
	{
		// The image nearest the root's centre in local x wins. On a tie, OrderBy keeps the order
		// that GetComponentsInChildren returned.
		return GameObject.FindWithTag("Scene_Background_Root").GetComponentsInChildren<UITexture>()
			.OrderBy(t => Mathf.Abs(t.transform.localPosition.x)).First();
	}

	/// <summary>The device's photo album: the channel's album folder.</summary>
	static string AlbumFolder()
	{
		// The folder lies under Application.persistentDataPath, so the tests can write and read it
		// with plain file calls.
		return Path.Combine(Application.persistentDataPath, TorvilorUtil.CommonTemp.SAVETO_ALBUM_FOLDER);
	}

	static void AssertNoExceptions()
	{
		// Fails the test on any collected error that mentions "Exception".
		Assert.DoesNotContain(Host.Errors, e => e.Contains("Exception"));
	}

	/// <summary>Two fingers side by side moved together from pFrom to pTo.</summary>
	static void TwoFingerDrag(Vector2 pFrom, Vector2 pTo, int pFrames)
	{
		// The fingers sit 60 px above and below the centre, 120 px apart, and move in step.
		Vector2 tmpGap = new Vector2(0f, 60f);
		Fingers(pFrom, tmpGap, TouchPhase.Began);
		// i runs from 1 to pFrames, so the last Moved frame lands exactly on pTo. With 10 frames
		// from (300, 300) to (500, 300), each step is 20 px and the whole drag takes 12 frames,
		// Began and Ended included.
		for (int i = 1; i <= pFrames; i++)
		{
			Fingers(Vector2.Lerp(pFrom, pTo, (float)i / pFrames), tmpGap, TouchPhase.Moved);
		}
		Fingers(pTo, tmpGap, TouchPhase.Ended);
	}

	static void Fingers(Vector2 pCenter, Vector2 pGap, TouchPhase pPhase)
	{
		// Both touches are set in the same frame, with finger ids 0 and 1 to tell them apart, and
		// then exactly one frame passes.
		Host.SetTouches(Finger(0, pCenter - pGap, pPhase), Finger(1, pCenter + pGap, pPhase));
		PonyHost.Frames(1);
	}

	static Touch Finger(int pId, Vector2 pPos, TouchPhase pPhase)
	{
		// Builds one touch with the given id; tapCount is 1 and deltaTime equals the host's frame
		// time, as in the shower tests' single-finger helper.
		Touch tmpTouch = new Touch();
		tmpTouch.fingerId = pId;
		tmpTouch.position = pPos;
		tmpTouch.rawPosition = pPos;
		tmpTouch.phase = pPhase;
		tmpTouch.tapCount = 1;
		tmpTouch.deltaTime = PonyHost.FrameTime;
		return tmpTouch;
	}

	#endregion
}
