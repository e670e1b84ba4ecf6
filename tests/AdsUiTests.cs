// Ads and common UI: TorvilorCommon's banner and interstitial, the Torvilor widgets (scene 1's layer tapped on the
// running program), the claim-coin panel, the embedded ad rotation and the NGUI button widgets, each run as the engine or its caller runs it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using PonyExample;
using RenreRia.EmbeddedAdvertising;
using RenreRia.GlobalCommon;
using TORVILOR;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit makes a new instance for every test, so the constructor and Dispose bracket each test.
/// Before it, the channel is GOOGLE_PLAY and the statics are new. After it, the statics are reset
/// again and the cache path variable is cleared.
/// </summary>
public class AdsUiTests : GameTest, IDisposable
{
	public AdsUiTests()
	{
		// The channel is set before the reset, so the statics built on this run see GOOGLE_PLAY.
		NewRun("GOOGLE_PLAY");
		CommonUi.Register();
	}

	void IDisposable.Dispose()
	{
		// Null keeps the channel and only resets the statics, so nothing from this test's run
		// reaches the next one.
		NewRun(null);
		// The embedded-ad test points the temporary cache into its own data folder. Clearing the
		// variable here keeps later tests from inheriting it.
		Environment.SetEnvironmentVariable("PONY_TEMPORARY_CACHE_PATH", null);
		// The inherited Dispose runs last, after the statics are reset.
		Dispose();
	}

	#region helpers

	/// <summary>A new run of the program on pChannel: the game's statics (channel template, store policy, IAP cache, global helper object) start over.</summary>
	static void NewRun(string pChannel)
	{
		// A null channel keeps the one set before, which is what the later runs inside a single
		// test rely on.
		if (pChannel != null) SdkStandIn.Channel = pChannel;
		PonyHost.ResetStatics();
	}

	/// <summary>The mouse goes down (or up) on the object's screen spot under the NGUI camera; one frame.</summary>
	static void Press(Camera pCam, GameObject pObj, bool pDown)
	{
		// The object's world position is mapped to a screen point through the given camera. The
		// mouse is placed there before the button state changes, so the press lands on the object.
		Host.MousePosition = pCam.WorldToScreenPoint(pObj.transform.position);
		Host.SetMouseButton(0, pDown);
		// One frame lets the input code see the new button state, so a Tap takes two frames.
		PonyHost.Frames(1);
	}

	static void Tap(Camera pCam, GameObject pObj)
	{
		Press(pCam, pObj, true);
		Press(pCam, pObj, false);
	}

	static GameObject Find(Component pRoot, string pName)
	{
		return UnityHelper.FindGameObjectByName(pRoot.gameObject, pName);
	}

	static void NoExceptions()
	{
		// These are the exceptions the host caught while running frames. Every test ends by
		// requiring that there are none.
		Assert.Empty(PonyHost.Exceptions());
	}

	#endregion

	#region banner and interstitial

	[Fact]
	public void BannerAndInterstitialShowUntilAdsAreBoughtAwayOrRedeemed()
	{
		// In the recorded calls, Top gives a last argument of -1 and Bottom gives -2. The
		// interstitial flag picks ON_START_PLAYING_LEVEL for true and ON_END_PLAYING_LEVEL for
		// false.
		TorvilorCommon.ShowAds(TorvilorCommon.AdsPosition.Top);
		TorvilorCommon.HideAds();
		TorvilorCommon.ShowAds(TorvilorCommon.AdsPosition.Bottom);
		TorvilorCommon.ShowInsterstitialInOutGame(true);
		TorvilorCommon.ShowInsterstitialInOutGame(false);
		Assert.Equal(new[] { "ShowAds(,5,-2,-1)", "HideAds()", "ShowAds(,5,-2,-2)", "ShowChartboost(ON_START_PLAYING_LEVEL)", "ShowChartboost(ON_END_PLAYING_LEVEL)" }, SdkStandIn.Calls);
		// The last call was a ShowAds after the HideAds, so the banner counts as visible.
		Assert.True(TorvilorCommon.IsAdsRealVisible());

		// the NoAds purchase (game data as the start sets it up), refused then paid: the paid one takes the banner down and no ad shows after it
		GameData.SharedData.Init();
		GamePluginManager tPlugin = GamePluginManager.ShareManager;
		// The RemoveAds product's store id comes from the plugin's own table, so the purchase
		// below goes through the game's real lookup.
		string tNoAds = tPlugin.StoreProductBundleIdentifier(GameStoreProductId.RemoveAds);
		tPlugin.StartCoroutine(tPlugin.StoreKitPurchaseProduct(tNoAds));
		// Three frames let the purchase coroutine finish. This first attempt is made before
		// PurchasesPay is set.
		PonyHost.Frames(3);
		Assert.False(TorvilorCommon.IsAdsRemoved());
		SdkStandIn.PurchasesPay = true;
		tPlugin.StartCoroutine(tPlugin.StoreKitPurchaseProduct(tNoAds));
		PonyHost.Frames(3);
		Assert.True(TorvilorCommon.IsAdsRemoved());
		Assert.False(TorvilorCommon.IsAdsRealVisible());
		// The call list is cleared so the check below sees only calls made after the purchase.
		// Both ShowAds and the interstitial must record nothing.
		SdkStandIn.Calls.Clear();
		TorvilorCommon.ShowAds(TorvilorCommon.AdsPosition.Top);
		TorvilorCommon.ShowInsterstitialInOutGame(true);
		Assert.Empty(SdkStandIn.Calls);

		// a second player with a used redeem code (the info dialog's success path sets the flag): no banner, no interstitial
		Environment.SetEnvironmentVariable("PONY_PERSISTENT_DATA_PATH", Path.Combine(mDataPath, "second"));
		// Fresh starts a new player on the new data path and NewRun resets the statics, so the
		// removal bought above does not carry over. The single recorded call shows ads are back
		// for this player.
		Fresh();
		NewRun(null);
		TorvilorCommon.ShowAds(TorvilorCommon.AdsPosition.Top);
		Assert.Single(SdkStandIn.Calls);
		TorvilorCommon.IsPurchasedRedeem = true;
		TorvilorCommon.ShowAds(TorvilorCommon.AdsPosition.Top);
		TorvilorCommon.ShowInsterstitialInOutGame(false);
		// This is still the one call from before the flag was set: neither the banner nor the
		// interstitial recorded anything after it.
		Assert.Single(SdkStandIn.Calls);
		NoExceptions();
	}

	[Fact]
	public void BannerAvoidingObjectsMoveAsideWhileTheBannerShowsAndBack()
	{
		Canvas tCanvas = CommonUi.BuildCanvas();
		BannerAdsObject tSide = null, tPanel = null;
		NGUIBannerAdsObject tNgui = null;
		Host.BuildScene(() =>
		{
			CommonUi.Ui("BannerControl", tCanvas.transform, typeof(BannerAdsObjControl));
			tSide = CommonUi.Ui("TopBar", tCanvas.transform, typeof(BannerAdsObject)).GetComponent<BannerAdsObject>();
			tSide.m_adsPosition = TorvilorCommon.AdsPosition.Top;
			tSide.transform.localPosition = new Vector3(0f, 300f, 0f);
			tPanel = CommonUi.Ui("Panel", tCanvas.transform, typeof(BannerAdsObject)).GetComponent<BannerAdsObject>();
			tPanel.m_objectType = BannerAdsObject.ObjectType.PanelObject;
			tPanel.m_adsPosition = TorvilorCommon.AdsPosition.Top;
			// The SelfDefLength is empty. The panel's height before the banner is 100, as the
			// checks after HideAds show.
			tPanel.m_selfDefLen = new BannerAdsObject.SelfDefLength();
			tNgui = new GameObject("NguiTopBar").AddComponent<NGUIBannerAdsObject>();
			tNgui.m_adsPosition = TorvilorCommon.AdsPosition.Top;
			tNgui.transform.localPosition = new Vector3(0f, 320f, 0f);
		});
		// Seconds are run rather than frames, because the checks expect each move to be finished
		// within one second.
		PonyHost.Seconds(1f);
		TorvilorCommon.ShowAds(TorvilorCommon.AdsPosition.Top);
		PonyHost.Seconds(1f);
		// The banner height h is read back rather than fixed, so the expected positions follow
		// whatever size is reported.
		float tBanner = TorvilorCommon.GetAdsRealSize().y;
		Assert.True(tBanner > 0f);
		// Worked numbers: TopBar goes from y 300 to 300 + h. The panel moves to y = h and grows
		// from 100 to 100 + h. The NGUI bar goes from 320 to 320 + h.
		Assert.Equal(300f + tBanner, tSide.transform.localPosition.y, 2);
		Assert.Equal(tBanner, tPanel.transform.localPosition.y, 2);
		Assert.Equal(100f + tBanner, ((RectTransform)tPanel.transform).sizeDelta.y, 2);
		Assert.Equal(320f + tBanner, tNgui.transform.localPosition.y, 2);

		TorvilorCommon.HideAds();
		PonyHost.Seconds(1f);
		// After HideAds every object is back at its starting value, so the moves are undone, not
		// repeated.
		Assert.Equal(300f, tSide.transform.localPosition.y, 2);
		Assert.Equal(0f, tPanel.transform.localPosition.y, 2);
		Assert.Equal(100f, ((RectTransform)tPanel.transform).sizeDelta.y, 2);
		Assert.Equal(320f, tNgui.transform.localPosition.y, 2);
		NoExceptions();
	}

	#endregion

	#region scene 1's Torvilor layer: menu, info dialog, buttons

	/// <summary>The program on pChannel up to the cover page.</summary>
	static void Cover(string pChannel = "GOOGLE_PLAY")
	{
		SdkStandIn.Channel = pChannel;
		// The channel is set before Start so the run is built for it. ToCover reports whether the
		// cover page was reached.
		PonyHost.Start();
		Assert.True(PonyHost.ToCover());
	}

	/// <summary>Taps the menu toggle and, once the menu is open, the menu's button pName.</summary>
	static void TapMenu(string pName)
	{
		PonyHost.Tap(PonyHost.Find("OpenCloseBtn"));
		// Half a second lets the menu open before its button is tapped, then one second for that
		// button's action.
		PonyHost.Seconds(0.5f);
		PonyHost.Tap(PonyHost.Find(pName));
		PonyHost.Seconds(1f);
	}

	[Fact]
	public void MenuToggleOpensTheMenuAndItClosesByItself()
	{
		Cover();
		TorvilorPopupMenu tMenu = GameObject.FindObjectOfType<TorvilorPopupMenu>();
		GameObject tForParent = PonyHost.Find("ForParent"), tInfo = PonyHost.Find("Information");
		Assert.False(tForParent.activeSelf);
		Assert.False(tInfo.activeSelf);

		PonyHost.Tap(PonyHost.Find("OpenCloseBtn"));
		PonyHost.Seconds(0.5f);
		Assert.True(tMenu.Open);
		Assert.True(tForParent.activeSelf);
		// When the menu is open, ForParent sits at local y -90 and Information at local x 90.
		Assert.Equal(-90f, tForParent.transform.localPosition.y, 2);
		Assert.True(tInfo.activeSelf);
		Assert.Equal(90f, tInfo.transform.localPosition.x, 2);
		// Worked timing: open at 0.5 s, still open at 5 s, closed by 6 s. So the menu closes
		// itself between five and six seconds after the tap.
		PonyHost.Seconds(4.5f);
		Assert.True(tMenu.Open);
		PonyHost.Seconds(1f);
		Assert.False(tMenu.Open);
		Assert.False(tForParent.activeSelf);
		Assert.False(tInfo.activeSelf);
		NoExceptions();
	}

	[Fact]
	public void ForParentsInTheMenuOpensItsPage()
	{
		Cover();
		TapMenu("ForParent");
		// On GOOGLE_PLAY the android parents page is opened, and tapping a menu item also closes
		// the menu.
		Assert.Equal(new[] { "https://www.torvilor.com/for_parents_android.html" }, Host.OpenedUrls);
		Assert.False(GameObject.FindObjectOfType<TorvilorPopupMenu>().Open);
		NoExceptions();
	}

	[Fact]
	public void InformationOpensTheInfoDialogWhoseRedeemIsRefusedOnHuawei()
	{
		Cover("HUAWEI");
		TapMenu("Information");
		TorvilorInfoDialog tDialog = GameObject.FindObjectOfType<TorvilorInfoDialog>();
		Assert.True(tDialog.IsPopup);
		Assert.Equal("Information", PonyHost.Find("Title").GetComponent<Text>().text);
		var tVisible = new List<string>();
		foreach (Transform tItem in PonyHost.Find("ItemArray").transform)
		{
			if (tItem.gameObject.activeSelf) tVisible.Add(tItem.name);
		}
		// Only active items count. On HUAWEI those are exactly ContactUs, CdKey and RateUs, in
		// child order.
		Assert.Equal("ContactUs CdKey RateUs", string.Join(" ", tVisible));

		// the redeem button goes to the redeem screen, whose code service refuses: nothing is unlocked, the dialog closes
		PonyHost.Tap(PonyHost.Find("CdKey"));
		PonyHost.Seconds(1f);
		// The redeem screen is shown through the SDK. The checks after it find no redeem flag, no
		// ad removal, no FullVersion purchase, and the dialog closed.
		Assert.Contains("RedeemCodeManager.Show(True)", SdkStandIn.Calls);
		Assert.False(TorvilorCommon.IsPurchasedRedeem);
		Assert.False(TorvilorCommon.IsAdsRemoved());
		Assert.False(WJUtils.IsInAppPurchased(StoreTemplate.Tem("FullVersion").IapId));
		Assert.False(tDialog.IsPopup);

		// the other buttons: contact mail and rating through the SDK
		foreach (string tName in new[] { "ContactUs", "RateUs" })
		{
			// The dialog closed after the redeem attempt, so it is reopened through the menu
			// before each button is tapped.
			TapMenu("Information");
			PonyHost.Tap(PonyHost.Find(tName));
			PonyHost.Seconds(1f);
		}
		// Action 10 carries a mail address and a subject joined by a bar, and the subject names
		// the Android version.
		Assert.Contains("CallAction_Void(10,contact@torvilor.com|关于 彩虹梦幻小马!(安卓)的反馈 V1.0)", SdkStandIn.Calls);
		// The rating call uses the HUAWEI template's RATE_URL, so the store page follows the
		// channel.
		Assert.Contains("PromptForRating(,," + CommonTemplate.Tem("HUAWEI").RATE_URL + ",False)", SdkStandIn.Calls);
		NoExceptions();
	}

	[Fact]
	public void MoreExcitingAndStoreButtonsFollowTheChannel()
	{
		// GOOGLE_PLAY: no more-exciting button; the store button stays until everything is bought
		Cover();
		Assert.False(PonyHost.Find("MoreExciting").activeSelf);
		GameObject tStore = PonyHost.Find("Store");
		Assert.True(tStore.activeSelf);
		TorvilorCommon.SetInAppPurchased(StoreTemplate.Tem("FullVersion").IapId, true);
		PonyHost.Seconds(0.5f);
		// Buying FullVersion destroys the store button. Unity's == on a destroyed object is true
		// against null, so the reference compares equal to null.
		Assert.True(tStore == null);

		// OPPO (no in-app store): the more-exciting button opens the SDK's page; the store button shows only while offline
		Fresh();
		Cover("OPPO");
		PonyHost.Tap(PonyHost.Find("MoreExciting"));
		Assert.Contains("CallAction_Void(11,)", SdkStandIn.Calls);
		tStore = PonyHost.Find("Store");
		Assert.True(tStore.activeSelf);
		Host.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		PonyHost.Seconds(0.5f);
		// On OPPO the store button hides within half a second of the host reporting a network.
		Assert.False(tStore.activeSelf);
		NoExceptions();
	}

	[Fact]
	public void MoreGamesButtonShowsAndShakesOnTheMainSceneOnlyWhileOnline()
	{
		Cover();
		GameObject tButton = GameObject.FindObjectOfType<TorvilorMoreGame>().m_childObject;
		PonyHost.Seconds(0.6f);
		// After 0.6 s offline the button is hidden. Online it shows with a nonzero z rotation from
		// its shake. Entering Dressup from the map hides it again.
		Assert.False(tButton.activeSelf);
		Host.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		PonyHost.Seconds(0.6f);
		Assert.True(tButton.activeSelf);
		Assert.NotEqual(0f, tButton.transform.localEulerAngles.z);
		Assert.True(PonyHost.EnterFromMap(GameSceneId.Dressup));
		PonyHost.Seconds(0.6f);
		Assert.False(tButton.activeSelf);
		NoExceptions();
	}

	[Fact]
	public void CrossPromoButtonShowsItsLocationOnceReadyAndOnline()
	{
		Cover();
		CrossPromoButton tPromo = GameObject.FindObjectOfType<CrossPromoButton>();
		Assert.False(tPromo.CrossPromoBtn.activeSelf);
		// ready but offline: hidden, and a tap shows nothing
		SdkStandIn.LoadLocation("BUTTON_PAGEABLE");
		PonyHost.Frames(2);
		Assert.False(tPromo.CrossPromoBtn.activeSelf);
		PonyHost.Tap(tPromo.gameObject);
		Assert.DoesNotContain("ShowLocation(BUTTON_PAGEABLE)", SdkStandIn.Calls);

		Host.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		PonyHost.Frames(2);
		Assert.True(tPromo.CrossPromoBtn.activeSelf);
		PonyHost.Tap(tPromo.gameObject);
		Assert.Contains("ShowLocation(BUTTON_PAGEABLE)", SdkStandIn.Calls);
		// Besides showing the location, an online tap logs the click as an event.
		Assert.Contains("LogEvent(Main_cp_button_click)", SdkStandIn.Calls);
		NoExceptions();
	}

	#endregion

	#region rewards

	[Fact]
	public void ClaimCoinPlaysTheRewardVideoAndReportsWhetherItWasWatched()
	{
		CommonUi.BuildCanvas();
		var tResults = new List<int>();
		// The callback receives 0 when the video was not watched and 1 when it was, once per tap.
		ClaimCoinScriptEx tPanel = ClaimCoinManagerEx.Show(true, new Texture2D(64, 64), 50, r => tResults.Add(r));
		PonyHost.Seconds(0.5f);
		Assert.True(tPanel.getBtn.gameObject.activeSelf);
		Assert.Equal("+50", tPanel.countText.text);
		Assert.Equal("Want more coins?", tPanel.coinText.text);

		PonyHost.Tap(tPanel.getBtn.gameObject);
		PonyHost.Frames(3);
		Assert.Contains("PlayGetFreeRewardVideo(claimCoinKey)", SdkStandIn.Calls);
		// RewardVideoReady is false at first, so the first tap reports 0.
		Assert.Equal(new[] { 0 }, tResults);
		SdkStandIn.RewardVideoReady = true;
		PonyHost.Tap(tPanel.getBtn.gameObject);
		PonyHost.Frames(3);
		Assert.Equal(new[] { 0, 1 }, tResults);
		// a later video that is not watched grants nothing, although this key was unlocked once
		SdkStandIn.RewardVideoReady = false;
		PonyHost.Tap(tPanel.getBtn.gameObject);
		PonyHost.Frames(3);
		Assert.Equal(new[] { 0, 1, 0 }, tResults);

		PonyHost.Seconds(2.5f);
		// The close tap comes after a further 2.5 s. Half a second later the panel is destroyed,
		// which Unity's == null reports.
		PonyHost.Tap(tPanel.closeTextBtn.gameObject);
		PonyHost.Seconds(0.5f);
		Assert.True(tPanel == null);
		NoExceptions();
	}

	[Fact]
	public void FiveStarRateOpensTheStorePageAndMarksTheGameReviewedOnReturn()
	{
		// The app-config reply is set before the panel is built, with ifButtShow true and a close
		// countdown of 1, so the reply is in place when the panel asks for it.
		SdkStandIn.ActionReplies[(int)TallenorMessage.SDK_ACT_GET_APP_CONFIG_PARAM] = "{\"ifButtShow\":true,\"buttCloseCountdown\":1}";
		Canvas tCanvas = CommonUi.BuildCanvas();
		TorvilorFiveStarRateScript tRate = CommonUi.BuildFiveStarRate(tCanvas.transform);
		PonyHost.Seconds(0.5f);
		// A scale of 1 after half a second shows the panel has appeared.
		Assert.Equal(1f, tRate.transform.localScale.x, 3);

		PonyHost.Tap(tRate.gameObject);
		Assert.Contains("ShowMessageBox(Please check your network connection.)", SdkStandIn.Calls);
		Assert.Empty(Host.OpenedUrls);
		Host.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		PonyHost.Tap(tRate.gameObject);
		// An offline tap gives only the network message. Online, the tap opens the market page for
		// the package.
		Assert.Equal(new[] { "market://details?id=com.torvilor.cocopony" }, Host.OpenedUrls);

		// back at once: not rated yet; back after six seconds in the store: rated, and the panel goes
		Host.Focus(false);
		Host.Focus(true);
		PonyHost.Frames(1);
		Assert.Equal(0, PlayerPrefs.GetInt("Is_Reviewed_Store", 0));
		Assert.True(tRate != null);
		// Worked case: returning at once is under six seconds, so Is_Reviewed_Store stays 0.
		// Back-dating the stored time by six seconds makes the next focus count as a review.
		PlayerPrefs.SetString("FiveStartRewardTime", DateTime.Now.AddSeconds(-6).ToString());
		Host.Focus(true);
		PonyHost.Frames(1);
		Assert.Equal(1, PlayerPrefs.GetInt("Is_Reviewed_Store", 0));
		Assert.True(tRate == null);

		// once rated, the panel does not show again
		tRate = CommonUi.BuildFiveStarRate(tCanvas.transform);
		PonyHost.Frames(2);
		// Once Is_Reviewed_Store is 1, a new panel removes itself within two frames.
		Assert.True(tRate == null);
		NoExceptions();
	}

	[Fact]
	public void GoldFlyCarriesItsCoinsToTheTarget()
	{
		Canvas tCanvas = CommonUi.BuildCanvas();
		RectTransform tTarget = (RectTransform)CommonUi.Ui("CoinCounter", tCanvas.transform).transform;
		tTarget.localPosition = new Vector3(300f, 300f, 0f);
		TorvilorUtilGold tGold = CommonUi.BuildGoldFly(tCanvas.transform, tTarget);
		tGold.AddGoldTween(100);
		// AddGoldTween(100) adds ten coins beside the From child, giving 1 + 10 children. The
		// first coin starts at local y -200.
		Assert.Equal(1 + 10, tGold.transform.childCount);
		Assert.Equal(-200f, tGold.transform.GetChild(1).localPosition.y, 2);
		PonyHost.Seconds(1.23f);
		foreach (Transform tCoin in tGold.transform)
		{
			if (tCoin.name == "From") continue;
			// By 1.23 s every coin is within 0.01 of the target's world position. Another 0.2 s
			// removes them, leaving only From.
			Assert.True(Vector3.Distance(tTarget.position, tCoin.position) < 0.01f);
		}
		PonyHost.Seconds(0.2f);
		Assert.Equal(1, tGold.transform.childCount);
		NoExceptions();
	}

	#endregion

	#region text and effects

	[Fact]
	public void TextSetterTakesItsTextFromTheTemplateAndTheBreathingEffectScales()
	{
		Canvas tCanvas = CommonUi.BuildCanvas();
		TorvilorTextSetter tSetter = CommonUi.Ui("Title", tCanvas.transform, typeof(Text)).AddComponent<TorvilorTextSetter>();
		tSetter.m_tempKey = "info:1";
		TorvilorEffectRespiratory tEffect = CommonUi.Ui("Star", tCanvas.transform).AddComponent<TorvilorEffectRespiratory>();
		PonyHost.Frames(1);
		Text tText = tSetter.GetComponent<Text>();
		// The template text is applied within one frame. An unknown key leaves the last text in
		// place rather than blanking it.
		Assert.Equal("Information", tText.text);
		tSetter.TempKey = "no such key";
		Assert.Equal("Information", tText.text);

		// Worked cycle: the scale starts at 0.95, reaches 1.05 after 1.5 s and is back at 0.95
		// after another 1.5 s. That is a 3-second period, checked over one and a half cycles.
		Assert.Equal(0.95f, tEffect.transform.localScale.x, 3);
		PonyHost.Seconds(1.5f);
		Assert.Equal(1.05f, tEffect.transform.localScale.x, 2);
		PonyHost.Seconds(1.5f);
		Assert.Equal(0.95f, tEffect.transform.localScale.x, 2);
		PonyHost.Seconds(1.5f);
		Assert.Equal(1.05f, tEffect.transform.localScale.x, 2);
		NoExceptions();
	}

	#endregion

	#region embedded ad rotation

	/// <summary>An ad index (version 0.1) at pFolder/pName.json of apps with content image and icon PNGs of the given widths.</summary>
	static string ServeIndex(string pFolder, string pName, string pTime, params int[] pWidths)
	{
		Directory.CreateDirectory(pFolder);
		var tApps = new List<string>();
		for (int i = 0; i < pWidths.Length; i++)
		{
			string tImage = Path.Combine(pFolder, pName + "_app" + i + ".png");
			// Each app gets one PNG, 4 pixels high and pWidths[i] wide, used as both icon and
			// content image. The shown width therefore tells which app is on screen.
			File.WriteAllBytes(tImage, new Texture2D(pWidths[i], 4).EncodeToPNG());
			// Ids start at 1, so app i has id i + 1.
			tApps.Add("{\"id\":" + (i + 1) + ",\"bundle_id\":\"com.example.app" + i + "\",\"name\":{\"en\":\"App " + i + "\"},\"icon\":\"file://" + tImage + "\",\"content_image\":{\"en\":\"file://" + tImage + "\"}}");
		}
		string tIndex = Path.Combine(pFolder, pName + ".json");
		// The index has main_app_id 0 and loop_delay 2. The last part of the embedded-ad test
		// rewrites main_app_id to 1.
		File.WriteAllText(tIndex, "{\"version\":\"0.1\",\"time\":\"" + pTime + "\",\"main_app_id\":0,\"loop_delay\":2,\"more_apps\":[" + string.Join(",", tApps) + "]}");
		// A file URL lets the download code read the local index.
		return "file://" + tIndex;
	}

	/// <summary>The width of the image the ad display shows now (the material's layer that the mix ratio shows).</summary>
	static int ShownWidth(TallenorAdFadeDisplay pDisplay)
	{
		Material tMat = pDisplay.adMaterial;
		// A _MixRatio below 0.5 means the main texture is the one showing, otherwise the second.
		// No texture gives 0, which marks an image that failed.
		Texture tShown = tMat.GetTexture(tMat.GetFloat("_MixRatio") < 0.5f ? "_MainTex" : "_SecondTex");
		return tShown != null ? tShown.width : 0;
	}

	[Fact]
	public void EmbeddedAdsDownloadTheirIndexCacheItAndCycleTheAppsImages()
	{
		string tCache = Path.Combine(mDataPath, "cache"), tServer = Path.Combine(mDataPath, "server");
		Environment.SetEnvironmentVariable("PONY_TEMPORARY_CACHE_PATH", tCache);
		// The ads index has apps 8 and 16 wide, and the shelf index has apps 24 and 32 wide.
		string tAdUrl = ServeIndex(tServer, "ads", "2026-01-01 10:00:00", 8, 16);
		string tShelfUrl = ServeIndex(tServer, "shelf", "2026-02-01 10:00:00", 24, 32);
		var tIcons = new List<int>();
		// The shelf's icon display is replaced by ShowIcon, which records each icon's width.
		TallenorAppShelfIconController.DisplayAdCoroutneFunc = t => ShowIcon(t, tIcons);

		Host.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		TallenorAdFadeDisplay tDisplay = CommonUi.BuildAdDisplay(null);
		PonyHost.Frames(1);
		TallenorAdController.InitAd(tAdUrl);
		TallenorAppShelfIconController.InitAd(tShelfUrl);
		PonyHost.Seconds(1.5f);
		Assert.Equal(8, ShownWidth(tDisplay));
		PonyHost.Seconds(3f);
		// Worked timing: width 8 at 1.5 s, 16 at 4.5 s and 8 again at 7.5 s. The two ad apps
		// alternate every three seconds, and the shelf icons go 24, 32, 24.
		Assert.Equal(16, ShownWidth(tDisplay));
		PonyHost.Seconds(3f);
		Assert.Equal(8, ShownWidth(tDisplay));
		Assert.Equal(new[] { 24, 32, 24 }, tIcons.GetRange(0, 3));
		// Each index is cached in the temporary cache under its name plus "_.json".
		Assert.True(File.Exists(Path.Combine(tCache, "ads_.json")));
		Assert.True(File.Exists(Path.Combine(tCache, "shelf_.json")));

		// the next run is offline and the server is gone: both show their cached images
		Fresh();
		NewRun(null);
		Directory.Delete(tServer, true);
		tIcons.Clear();
		// The hook is set again for the new run, which began with NewRun.
		TallenorAppShelfIconController.DisplayAdCoroutneFunc = t => ShowIcon(t, tIcons);
		tDisplay = CommonUi.BuildAdDisplay(null);
		PonyHost.Frames(1);
		TallenorAdController.InitAd(tAdUrl);
		TallenorAppShelfIconController.InitAd(tShelfUrl);
		PonyHost.Seconds(1.5f);
		Assert.Equal(8, ShownWidth(tDisplay));
		// Within 1.5 s offline, the ad shows its first cached app and the shelf shows only its
		// first icon.
		Assert.Equal(new[] { 24 }, tIcons);

		// online again, the main app's image that failed once is fetched at the next turn
		Fresh();
		NewRun(null);
		Host.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		string tMainUrl = ServeIndex(tServer, "main", "2026-03-01 10:00:00", 8);
		string tMainIndex = new Uri(tMainUrl).LocalPath;
		// Id 1 is app0, the only app, so it becomes the main app. Moving its image away makes the
		// first fetch fail.
		File.WriteAllText(tMainIndex, File.ReadAllText(tMainIndex).Replace("\"main_app_id\":0", "\"main_app_id\":1"));
		string tMainImage = Path.Combine(tServer, "main_app0.png");
		File.Move(tMainImage, tMainImage + ".away");
		tDisplay = CommonUi.BuildAdDisplay(null);
		PonyHost.Frames(1);
		TallenorAdController.InitAd(tMainUrl);
		PonyHost.Seconds(1.5f);
		// ShownWidth returns 0 because no texture is shown yet.
		Assert.Equal(0, ShownWidth(tDisplay));
		File.Move(tMainImage + ".away", tMainImage);
		PonyHost.Seconds(3f);
		// With the image back, the next turn within three seconds shows width 8.
		Assert.Equal(8, ShownWidth(tDisplay));
		NoExceptions();
	}

	static IEnumerator ShowIcon(Texture2D pIcon, List<int> pShown)
	{
		// Records the icon's width and yields once, standing in for the shelf's icon coroutine.
		pShown.Add(pIcon.width);
		yield return null;
	}

	#endregion

	#region NGUI button widgets

	[Fact]
	public void IdButtonsShowThePressAndReportTheirIdWhenClicked()
	{
		Camera tCam = CommonUi.BuildNguiRoot();
		Transform tRoot = tCam.transform.parent;
		// The store button sits at x -200 and the music button at x 200, so the presses cannot hit
		// each other.
		GameUISpriteIDButton tStore = CommonUi.BuildIdButton(tRoot, GameButtonId.Common_Store, new Vector3(-200f, 0f, 0f), "btn_store", "btn_store_down");
		GameUISwitchSpriteIDButton tMusic = CommonUi.BuildIdSwitchButton(tRoot, GameButtonId.Common_Music, new Vector3(200f, 0f, 0f), "btn_music_on", "btn_music_off");
		// wired as GameSceneManagerBase wires them: presses set Pressed, clicks go to ProcessButtonClick by id
		var tClicked = new List<GameButtonId>();
		tStore.onWidgetPressed += (b, d) => b.Pressed = d;
		tStore.onWidgetClicked += b => tClicked.Add(((IGameUIButtonIdentifier)b).ButtonId);
		tMusic.onWidgetPressed += (b, d) => b.Pressed = d;
		// The music click also flips IsOn, and the switch's sprite follows IsOn.
		tMusic.onWidgetClicked += b => { tClicked.Add(((IGameUIButtonIdentifier)b).ButtonId); tMusic.IsOn = !tMusic.IsOn; };
		PonyHost.Frames(2);
		UISprite tStoreSprite = tStore.GetComponent<UISprite>(), tMusicSprite = tMusic.GetComponent<UISprite>();
		Assert.Equal("btn_store", tStoreSprite.spriteName);

		Press(tCam, tStore.gameObject, true);
		// Pressing swaps to the down sprite without a click. Releasing restores the sprite and
		// reports one click.
		Assert.Equal("btn_store_down", tStoreSprite.spriteName);
		Assert.Empty(tClicked);
		Press(tCam, tStore.gameObject, false);
		Assert.Equal("btn_store", tStoreSprite.spriteName);
		Assert.Equal("Common_Store", string.Join(" ", tClicked));

		Press(tCam, tMusic.gameObject, true);
		// The switch button scales to 1.1 while pressed instead of swapping sprites. Its first
		// click turns IsOn off, and a full tap turns it back on.
		Assert.Equal(1.1f, tMusic.transform.localScale.x, 3);
		Press(tCam, tMusic.gameObject, false);
		Assert.Equal(1f, tMusic.transform.localScale.x, 3);
		Assert.False(tMusic.IsOn);
		Assert.Equal("btn_music_off", tMusicSprite.spriteName);
		Tap(tCam, tMusic.gameObject);
		Assert.Equal("btn_music_on", tMusicSprite.spriteName);
		Assert.Equal("Common_Store Common_Music Common_Music", string.Join(" ", tClicked));
		NoExceptions();
	}

	[Fact]
	public void ScreenMaskFadesAndCatchesTapsAndTransitionPlayerAppearsAndDisappears()
	{
		Camera tCam = CommonUi.BuildNguiRoot();
		TallenorUIScreenMask tMask = CommonUi.BuildScreenMask(tCam.transform.parent);
		int tTaps = 0;
		tMask.onMaskClicked += () => tTaps++;
		PonyHost.Frames(1);
		// as GameSceneLockMask: collider on, fade to half black, a tap outside the popup reaches the callback
		tMask.ColliderEnabled = true;
		tMask.StartCoroutine(tMask.FadeMask(new Color(0f, 0f, 0f, 0.5f), 0.3f));
		PonyHost.Seconds(0.15f);
		// Worked fade: 0.3 s to alpha 0.5. At 0.15 s alpha is between 0.1 and 0.4, and by 0.45 s
		// it is 0.5.
		Assert.InRange(tMask.MaskColor.a, 0.1f, 0.4f);
		PonyHost.Seconds(0.3f);
		Assert.Equal(0.5f, tMask.MaskColor.a, 3);
		Tap(tCam, tMask.gameObject);
		Assert.Equal(1, tTaps);
		tMask.ColliderEnabled = false;
		Tap(tCam, tMask.gameObject);
		// With the collider off, a tap no longer reaches the callback, so the count stays 1.
		Assert.Equal(1, tTaps);

		// a panel without clips appears at once; with coroutine transitions (the dress icon panel) after they end
		TallenorUITransitionPlayer tPanel = new GameObject("Panel").AddComponent<TallenorUITransitionPlayer>();
		var tEvents = new List<string>();
		tPanel.onUIAppeared += p => tEvents.Add("appeared");
		tPanel.onUIDisappeared += p => tEvents.Add("disappeared");
		tPanel.Appear();
		// Without transition functions, Appear and Disappear change state at once.
		Assert.True(tPanel.IsShowed);
		tPanel.Disappear();
		Assert.True(tPanel.IsHided);
		// Each transition waits 0.5 × (1 − t) and then calls end. The checks at 0.25 s and 0.75 s
		// bracket a wait of up to half a second.
		tPanel.appearCoroutneFunc = (t, end) => Wait(0.5f * (1f - t), end);
		tPanel.disappearCoroutneFunc = (t, end) => Wait(0.5f * (1f - t), end);
		tPanel.Appear();
		PonyHost.Seconds(0.25f);
		Assert.False(tPanel.IsShowed);
		PonyHost.Seconds(0.5f);
		Assert.True(tPanel.IsShowed);
		tPanel.Disappear();
		// Disappear is still running right after the call and finishes within 0.6 s.
		Assert.False(tPanel.IsHided);
		PonyHost.Seconds(0.6f);
		Assert.True(tPanel.IsHided);
		// Each transition fires its event exactly once, for the instant pair and the delayed pair
		// alike.
		Assert.Equal(new[] { "appeared", "disappeared", "appeared", "disappeared" }, tEvents);
		NoExceptions();
	}

	static IEnumerator Wait(float pSeconds, Action pEnd)
	{
		yield return new WaitForSeconds(pSeconds);
		// Calling pEnd after the wait is what marks the transition finished.
		pEnd();
	}

	#endregion
}
