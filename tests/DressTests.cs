using System;
using System.Linq;
using System.Reflection;
using PonyExample;
using RenreRia.DressOrganization;
using RenreRia.GlobalCommon;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The dress-up scene entered from the map: dress data and basic dress, tabs and icons, locked items, gestures, colour slider; the makeup test levels.</summary>
public class DressTests : GameTest
{
	#region helpers

	static object Field(object pObj, string pName)
	{
		// DeclaredOnly plus walking BaseType reaches private fields of base classes, which
		// GetField on the derived type alone does not return.
		for (Type t = pObj.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo tmpField = t.GetField(pName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (tmpField != null) return tmpField.GetValue(pObj);
		}
		// Null when no type in the chain declares the field.
		return null;
	}

	/// <summary>The dress scene plays and waits for the player: icons shown, nothing loading or moving.</summary>
	static bool Idle()
	{
		GameDressSceneManager tmpScene = Object.FindObjectOfType<GameDressSceneManager>();
		GameObject tmpIcons = GameObject.FindWithTag("UIPanel_DressIcon");
		return tmpScene != null && PonyHost.ScenePlaying(GameSceneId.Dressup) && Field(tmpScene, "mPlayStatus").ToString() == "DressPlay"
			&& !(bool)Field(tmpScene, "mContentIsFocusing") && tmpIcons != null && tmpIcons.GetComponent<TallenorUITransitionPlayer>().IsShowed;
	}

	/// <summary>Starts the program (or its next run) and enters the dress scene from the map's building.</summary>
	static void Enter(bool pNextRun = false)
	{
		if (pNextRun) PonyHost.Restart();
		else PonyHost.Start();
		Assert.True(PonyHost.EnterFromMap(GameSceneId.Dressup));
		Assert.True(PonyHost.Until(Idle, 10f));
	}

	static void Tap(Component pTarget)
	{
		PonyHost.Tap(pTarget.gameObject);
		Assert.True(PonyHost.Until(Idle, 10f));
	}

	static GameUIDressCategoryFrameSpriteButton Tab(string pName)
	{
		return Object.FindObjectsOfType<GameUIDressCategoryFrameSpriteButton>().Single(b => b.ItemData.Name == pName);
	}

	static GameUIDressIconSpriteButton[] Icons()
	{
		return Object.FindObjectsOfType<GameUIDressIconSpriteButton>().Where(b => b.gameObject.activeInHierarchy).ToArray();
	}

	static GameUIDressIconSpriteButton Icon(string pItem)
	{
		// The clear icon has no item data, so it is found by object name. Single fails the test
		// when an item is missing or shown twice.
		return Icons().Single(b => pItem == "__Clear" ? b.name == pItem : b.ItemData != null && b.ItemData.itemInfo.name == pItem);
	}

	static string[] IconNames()
	{
		// Ordinal order keeps the comparison with literal arrays stable. '_' (95) sorts before 'a'
		// (97), so "__Clear" comes first.
		return Icons().Select(b => b.ItemData == null ? b.name : b.ItemData.itemInfo.name).OrderBy(n => n, StringComparer.Ordinal).ToArray();
	}

	static Transform Pony
	{
		get { return GameObject.FindWithTag("Player").transform; }
	}

	/// <summary>The renderer of a dressed model on the pony, or null.</summary>
	static SkinnedMeshRenderer Worn(string pAsset)
	{
		return Pony.GetComponentsInChildren<SkinnedMeshRenderer>().FirstOrDefault(r => r.name == pAsset);
	}

	static string WornHair()
	{
		// Only two hairs exist, and the basic one can be either, so hair_002 is taken whenever
		// hair_001 is not worn.
		return Worn("asset_hair_001") != null ? "hair_001" : "hair_002";
	}

	static string MainTexture(string pAsset)
	{
		return Worn(pAsset).material.GetTexture("_MainTex").name;
	}

	static Vector2 OnScreen(Vector3 pWorld)
	{
		Vector3 tmpScreen = Camera.main.WorldToScreenPoint(pWorld);
		return new Vector2(tmpScreen.x, tmpScreen.y);
	}

	/// <summary>A model's height on the screen.</summary>
	static float ScreenHeight(Renderer pModel)
	{
		Bounds tmpBounds = pModel.bounds;
		// Screen y grows upward, so the top of the bounds minus the bottom gives a positive height
		// in pixels.
		return OnScreen(tmpBounds.center + Vector3.up * tmpBounds.extents.y).y - OnScreen(tmpBounds.center - Vector3.up * tmpBounds.extents.y).y;
	}

	/// <summary>A mouse click on an OnGUI button of TestMakeupController (GUI space: y from the top).</summary>
	static void ClickGui(float pX, float pY)
	{
		// Flips the GUI y, which counts from the top, into mouse y, which counts from the bottom.
		Host.ClickMouse(0, new Vector3(pX, Screen.height - pY, 0f));
		PonyHost.Frames(2);
	}

	static Color CanvasCentre()
	{
		return ((Texture2D)GameObject.Find("Pony Face").GetComponent<Renderer>().material.mainTexture).GetPixel(128, 128);
	}

	#endregion

	[Fact]
	public void BootLoadsPacksAndDressesPonyInBasicItemsBeforeDressSceneStarts()
	{
		Enter();
		string[] tmpWorn = Pony.GetComponentsInChildren<SkinnedMeshRenderer>().Select(r => r.name).OrderBy(n => n, StringComparer.Ordinal).ToArray();
		string tmpHair = "asset_" + WornHair();
		// The hair entry is built from the worn hair because the basic hair differs between runs.
		Assert.Equal(new[] { "asset_body_001", "asset_eyecolor_001", "asset_eyelash_001", tmpHair, "asset_tail_001" }, tmpWorn);
		Assert.Equal("pony_bone", Worn("asset_body_001").rootBone.name);
		Assert.Equal("tex_" + WornHair(), MainTexture(tmpHair));
		// the skin tab (shown first) marks the basic skin the body wears
		string tmpSkin = Icons().Single(b => b.Selected).ItemData.itemInfo.name;
		Assert.Contains(tmpSkin, new[] { "skin_white", "skin_pink" });
		// Substring(5) drops "skin_": "skin_pink" gives "tex_body_001_pink".
		Assert.Equal("tex_body_001_" + tmpSkin.Substring(5), MainTexture("asset_body_001"));
		Assert.Empty(PonyHost.Exceptions());
	}

	[Fact]
	public void TabsShowTheirItemsAndIconsDressThePony()
	{
		// an earlier version marked the necklace (item 3 of the party pack) newly unlocked
		PlayerPrefs.SetString("new_unlock_flag_style_party_001", Convert.ToBase64String(new byte[] { 1 << 3 }));
		PlayerPrefs.Save();
		Enter();
		Tap(Icon("skin_blue"));
		Assert.Equal("tex_body_001_blue", MainTexture("asset_body_001"));

		// crown, eye shadow and tattoo make the party suit: its effect plays when the last one goes on
		ParticleSystem tmpEffect = GameObject.FindWithTag("Scene_Character_ParticleEffect").GetComponent<ParticleSystem>();
		Tap(Tab("accessories"));
		Assert.Equal(new[] { "__Clear", "crown_001", "necklace_001" }, IconNames());
		Assert.True(Icon("necklace_001").newTarget.gameObject.activeSelf);
		Tap(Icon("crown_001"));
		Tap(Tab("eyeshadow"));
		Tap(Icon("eyeshadow_001"));
		Assert.False(tmpEffect.isPlaying);
		Tap(Tab("tattoo"));
		Tap(Icon("tattoo_001"));
		Assert.NotNull(Worn("asset_tattoo_001"));
		Assert.True(tmpEffect.isPlaying);

		// the other hair takes the worn one's slot; tapped again it comes off
		Tap(Tab("hair"));
		Assert.Equal(new[] { "hair_001", "hair_002" }, IconNames());
		string tmpOld = WornHair();
		string tmpNew = tmpOld == "hair_001" ? "hair_002" : "hair_001";
		Tap(Icon(tmpNew));
		Assert.NotNull(Worn("asset_" + tmpNew));
		Assert.Null(Worn("asset_" + tmpOld));
		Assert.True(Icon(tmpNew).Selected);
		Tap(Icon(tmpNew));
		Assert.Null(Worn("asset_" + tmpNew));

		// trying the necklace takes its new mark; the clear icon takes off the tab's items
		Tap(Tab("accessories"));
		Tap(Icon("necklace_001"));
		Assert.False(Icon("necklace_001").newTarget.gameObject.activeSelf);
		Assert.NotNull(Worn("asset_necklace_001"));
		Tap(Icon("__Clear"));
		Assert.Null(Worn("asset_necklace_001"));
		Assert.Null(Worn("asset_crown_001"));
		Assert.NotNull(Worn("asset_tattoo_001"));

		Enter(true);
		Tap(Tab("accessories"));
		Assert.False(Icon("necklace_001").newTarget.gameObject.activeSelf);
		Assert.Empty(PonyHost.Exceptions());
	}

	[Fact]
	public void LockedItemUnlocksOnlyWhenTheRewardVideoIsWatched()
	{
		Enter();
		Tap(Tab("dress"));
		Assert.False(Icon("dress_001").Locked);
		Assert.True(Icon("dress_002").Locked);
		// A locked item shows either its lock mark or its get-free mark.
		Assert.True(Icon("dress_002").lockTarget.gameObject.activeSelf || Icon("dress_002").getFreeTarget.gameObject.activeSelf);
		// With no reward video ready, a tap leaves the item locked and undressed.
		Tap(Icon("dress_002"));
		Assert.True(Icon("dress_002").Locked);
		Assert.Null(Worn("asset_dress_002"));

		SdkStandIn.RewardVideoReady = true;
		PonyHost.Tap(Icon("dress_002").gameObject);
		// The wait is on the unlock itself, which follows the reward video.
		Assert.True(PonyHost.Until(() => !Icon("dress_002").Locked, 5f));
		Assert.Contains(SdkStandIn.Calls, c => c.StartsWith("PlayGetFreeRewardVideo"));
		Tap(Icon("dress_002"));
		Assert.NotNull(Worn("asset_dress_002"));

		Enter(true);
		Tap(Tab("dress"));
		Assert.False(Icon("dress_002").Locked);
		Assert.Empty(PonyHost.Exceptions());
	}

	[Fact]
	public void PonyGesturesSelectTurnZoomAndPanAndNextBackLeave()
	{
		Enter();
		string tmpHair = WornHair();
		PonyHost.TapScreen(OnScreen(Worn("asset_" + tmpHair).bounds.center));
		Assert.True(PonyHost.Until(Idle, 10f));
		Assert.True(Tab("hair").Selected);
		Assert.True(Icon(tmpHair).Selected);

		float tmpYaw = Pony.localEulerAngles.y;
		PonyHost.Drag(new Vector2(400f, 300f), new Vector2(600f, 300f), 10);
		// A 200-pixel drag to the right turns the pony by about -90 degrees. DeltaAngle keeps the
		// check right across the 0/360 wrap.
		Assert.InRange(Mathf.DeltaAngle(tmpYaw, Pony.localEulerAngles.y), -100f, -80f);

		// the pinch and the pan change what shows: the dressed hair's height and place on the screen
		SkinnedMeshRenderer tmpHairModel = Worn("asset_" + tmpHair);
		float tmpFocused = ScreenHeight(tmpHairModel);
		float tmpMax = GameMainController.SharedController.SceneContentScaleMaxRatio;
		PonyHost.Pinch(new Vector2(512f, 384f), 100f, 130f, 10);
		float tmpPinched = ScreenHeight(tmpHairModel);
		// A small pinch grows the hair by at least 5%, and never past the content's maximum scale
		// ratio.
		Assert.InRange(tmpPinched, tmpFocused * 1.05f, tmpFocused * tmpMax);
		PonyHost.Pinch(new Vector2(512f, 384f), 60f, 380f, 20);
		float tmpZoomed = ScreenHeight(tmpHairModel);
		Assert.True(tmpZoomed > tmpPinched * 1.05f, tmpPinched + " -> " + tmpZoomed);
		float tmpY = OnScreen(tmpHairModel.bounds.center).y;
		PonyHost.Drag(new Vector2(500f, 300f), new Vector2(500f, 360f), 10);
		// The drag moves upward on the screen, and the hair's centre must follow by more than 20
		// pixels.
		Assert.True(OnScreen(tmpHairModel.bounds.center).y - tmpY > 20f, tmpY + " -> " + OnScreen(tmpHairModel.bounds.center).y);
		// pinched back to the content's own scale: the height of the full zoom over its ratio
		PonyHost.Pinch(new Vector2(512f, 384f), 380f, 60f, 20);
		Assert.InRange(ScreenHeight(tmpHairModel), tmpZoomed / tmpMax * 0.9f, tmpZoomed / tmpMax * 1.1f);

		PonyHost.Tap(PonyHost.Button(GameButtonId.Common_Next));
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.Main), 20f));
		Enter(true);
		PonyHost.Tap(PonyHost.Button(GameButtonId.Common_Back));
		Assert.True(PonyHost.Until(() => PonyHost.ScenePlaying(GameSceneId.Main), 20f));
		Assert.Empty(PonyHost.Exceptions());
	}

	[Fact]
	public void ColourSliderTintsTheDressedHairFromThePalette()
	{
		Enter();
		GameObject tmpSlider = PonyHost.Find("Slider - DressColor");
		Assert.False(tmpSlider.activeInHierarchy);
		Tap(Tab("hair"));
		Assert.True(tmpSlider.activeInHierarchy);

		UISlider tmpBar = tmpSlider.GetComponent<UISlider>();
		Vector3[] tmpCorners = tmpBar.backgroundWidget.worldCorners;
		Camera tmpUiCamera = PonyHost.CameraFor(tmpSlider);
		// NGUI lists world corners as bottom-left, top-left, top-right, bottom-right. These
		// midpoints are the middles of the bar's left and right edges.
		Vector2 tmpLeft = tmpUiCamera.WorldToScreenPoint((tmpCorners[0] + tmpCorners[1]) / 2f);
		Vector2 tmpRight = tmpUiCamera.WorldToScreenPoint((tmpCorners[2] + tmpCorners[3]) / 2f);
		Material tmpHair = Worn("asset_" + WornHair()).material;
		// The drag ends halfway along the bar, so the value lands near 0.5.
		PonyHost.Drag(Vector2.Lerp(tmpLeft, tmpRight, 0.2f), Vector2.Lerp(tmpLeft, tmpRight, 0.5f), 6);
		PonyHost.Frames(2);
		Assert.InRange(tmpBar.value, 0.45f, 0.55f);
		// The slider value is cut to 1/256 steps before the palette lookup: 0.503 gives
		// (int)128.77 = 128, and 128/256 = 0.5.
		Color tmpExpected = DressScene.HueColor((int)(256 * tmpBar.value) / 256f);
		Color tmpTint = tmpHair.GetColor("_Graycolor");
		Assert.True(Mathf.Abs(tmpTint.r - tmpExpected.r) + Mathf.Abs(tmpTint.g - tmpExpected.g) + Mathf.Abs(tmpTint.b - tmpExpected.b) < 0.02f, tmpTint.ToString());
		Assert.Equal(1f, tmpTint.a);

		// The drag ends 20 pixels left of the bar, so the value clamps to 0. At 0 the tint's alpha
		// is 0.
		PonyHost.Drag(Vector2.Lerp(tmpLeft, tmpRight, 0.5f), tmpLeft - new Vector2(20f, 0f), 6);
		PonyHost.Frames(2);
		Assert.Equal(0f, tmpBar.value);
		Assert.Equal(0f, tmpHair.GetColor("_Graycolor").a);
		Assert.Empty(PonyHost.Exceptions());
	}

	[Fact]
	public void MakeupTestLevelsPaintStepEraseResetAndPaintThroughTheKit()
	{
		DressScene.RegisterMakeupLevels();
		Application.LoadLevel(0);
		PonyHost.Frames(2);
		Vector2 tmpFace = OnScreen(Vector3.zero);
		Vector2 tmpStroke = new Vector2(30f, 0f);
		// the mask step paints its green where the finger goes
		PonyHost.Drag(tmpFace - tmpStroke, tmpFace + tmpStroke, 6);
		Assert.True(CanvasCentre().g > 0.7f && CanvasCentre().r < 0.4f, CanvasCentre().ToString());
		// erase mode: the showerhead follows the finger and washes the mask off
		ClickGui(960f, 686f);
		PonyHost.Drag(tmpFace - tmpStroke, tmpFace + tmpStroke, 6);
		Assert.True(CanvasCentre().r > 0.95f, CanvasCentre().ToString());
		// the next step (eye shadow) dims the eyelash and paints its purple on its own layer, which Rest wipes
		ClickGui(992f, 527f);
		Assert.Equal(0.3f, GameObject.Find("Eyelash").GetComponent<Renderer>().material.GetFloat("_Alpha"));
		PonyHost.Drag(tmpFace - tmpStroke, tmpFace + tmpStroke, 6);
		Assert.True(CanvasCentre().g < 0.4f && CanvasCentre().b > 0.7f, CanvasCentre().ToString());
		ClickGui(960f, 633f);
		Assert.True(CanvasCentre().g > 0.95f, CanvasCentre().ToString());

		// "Scene" loads the next level: TestMakeupScene paints a tap through TestMainController's kit, a drag beside the face turns it
		ClickGui(960f, 739f);
		Assert.Equal(DressScene.MakeupSceneLevel, Application.loadedLevelName);
		PonyHost.Frames(2);
		PonyHost.TapScreen(tmpFace);
		PonyHost.Frames(1);
		Assert.True(CanvasCentre().r > 0.9f && CanvasCentre().g < 0.7f, CanvasCentre().ToString());
		Transform tmpContent = GameObject.Find("Scene Content Root").transform;
		PonyHost.Drag(new Vector2(150f, 384f), new Vector2(350f, 384f), 10);
		// DeltaAngle from 0 reads 350° as -10°, so only a real turn of more than 45° passes.
		Assert.True(Mathf.Abs(Mathf.DeltaAngle(0f, tmpContent.eulerAngles.y)) > 45f, tmpContent.eulerAngles.ToString());
		Assert.Empty(PonyHost.Exceptions());
	}
}
