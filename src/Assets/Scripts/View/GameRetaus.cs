/*
 * Runs a one-off popup flow at startup and then removes itself. Start reads a saved preference, or
 * a first-new-version flag on GameData, to decide whether to show the preview popup. If the popup
 * is skipped, destroyRetaus fires onRetausProcessFinished and destroys this object at once. The
 * popup's appear and disappear callbacks set mRetausPopupIsShowing, which gates every preview
 * button handler, and the disappear callback tears the popup down and saves the switch choice. The
 * feedback button swaps in a second popup gated by mFeedBackPopupIsShowing; the close, link,
 * feedback-close and back-key paths all end in destroyRetaus.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using com.selrenex.GamePluginNet;
using RenreRia.GlobalCommon;
using RenreRia.GlobalCommon.DataProcCore;
using RenreRia.CoinCore;

public class GameRetaus : MonoBehaviour {
	//retaus秀出popup前的任何开始流程都结束后
	public delegate void OnRetausProcessFinished ();
	/// <summary>
	/// Invoked by destroyRetaus just before this GameObject is destroyed. When the popup is
	/// skipped, the coroutine reaches the callback without yielding, inside Start, so subscribers
	/// must be attached before Start runs.
	/// </summary>
	public OnRetausProcessFinished onRetausProcessFinished;
	/// <summary>
	/// Both prefabs need a TallenorUITransitionPlayer on their root, because the show methods fetch
	/// it with GetComponent and use the result directly.
	/// </summary>
	public GameObject previewPopupObjectPrefab;
	public GameObject feedbackPopupObjectPrefab;
	//判断当前retaus popup是否显示中
	private bool mRetausPopupIsShowing = false;
	//判断当前feedback popup是否显示中
	private bool mFeedBackPopupIsShowing = false;
	//gutaus是否秀出popup的标志
	private bool mIsShowPopupLater = true;
	/// <summary>
	/// Cached from GameMainController.SharedController in Start; the show and hide methods use it
	/// for the screen root, the mask and the music setting.
	/// </summary>
	private GameMainController mMainController = null;
	//previewPopup的UI transition component
	private TallenorUITransitionPlayer mPreviewPopup = null;
	//previewPopup的game object实例
	private GameObject previewPopupObj = null;
	//feedbackPopup的UI transition component
	private TallenorUITransitionPlayer mFeedBackPopup = null;
	//feedbackPopup的game object实例
	private GameObject feedbackPopupObj = null;
	void Start () {
		mMainController = GameMainController.SharedController;
		// PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install shows the popup. The
		// stored value is inverted, with 0 meaning show and 1 meaning skip, matching the write in
		// OnPreviewPopupDisappeared.
		mIsShowPopupLater = PlayerPrefs.GetInt ("isShowPopupLater") == 0 ? true : false;
		Debug.LogWarning ("mIsShowPopupLater :" + mIsShowPopupLater);
		// The first new-version check forces the popup even if the player opted out, then clears
		// the flag so the popup is forced only that once.
		if (GameData.SharedData.IsFristCheckNewVersion) {
			mIsShowPopupLater = true;
			GameData.SharedData.IsFristCheckNewVersion = false;
		}
		if (mIsShowPopupLater) {
			showRetausPopup ();
		} else {
			// The string overload of StartCoroutine finds the coroutine by name, so renaming
			// destroyRetaus breaks this call and the others like it.
			StartCoroutine ("destroyRetaus");
		}
	}
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Waits at most one end-of-frame, and only if a popup flag is still set; with no yield, the
	/// callback and Destroy run synchronously inside the StartCoroutine call.
	/// </summary>
	IEnumerator destroyRetaus()
	{
		//若目前retaus popup或feedback popup为显示中（只会停留一个frame）
		if (mRetausPopupIsShowing || mFeedBackPopupIsShowing) {
			//等待update的结束
			yield return new WaitForEndOfFrame();
		}
		//调用检查更新流程结束后的callback
		if (this.onRetausProcessFinished != null) {
			this.onRetausProcessFinished();
		}
		//销毁自身的GameObject
		GameObject.Destroy (this.gameObject);
	}

	//显示popup
	void showRetausPopup() {
		//将previewPopupObject实例化至UI root节点下
		previewPopupObj = TallenorGlobalDefs.AddChild (mMainController.ScreenRootTrans.gameObject, this.previewPopupObjectPrefab);
		//获得previewPopup的的UI transition component
		mPreviewPopup = this.previewPopupObj.GetComponent<TallenorUITransitionPlayer> ();
		//设置popup外观与消失时的callback方法
		mPreviewPopup.onUIAppeared += OnPreviewPopupAppeared;
		mPreviewPopup.onUIDisappeared += OnPreviewPopupDisappeared;
		//取得popup下所有子节点中带有GameUISpriteIDButton的所有的节点
		foreach (GameUISpriteIDButton previewPopupBoardSpriteIDButton in this.mPreviewPopup.GetComponentsInChildren<GameUISpriteIDButton>()) {
			//设置按钮的点击事件
			previewPopupBoardSpriteIDButton.onWidgetClicked += OnPreviewPopupButtonClicked;
			//设置按钮的按下事件
			previewPopupBoardSpriteIDButton.onWidgetPressed += OnPreviewPopupButtonPressed;
			//将每个按钮的transition component中的sound on/off设定和全局设定（从mainController取得）同步
			UIPlaySound previewPopupSound = previewPopupBoardSpriteIDButton.GetComponent<UIPlaySound>();
			if (previewPopupSound != null) {
				// Buttons without UIPlaySound are skipped. The music setting is read only once
				// here, so a later change does not reach a popup that is already open.
				previewPopupSound.enabled = mMainController.MusicIsOn;
			}
		}
		//左右按钮的设置
		foreach (GameUISwitchSpriteIDButton previewPopupSwitchSpriteButton in this.mPreviewPopup.GetComponentsInChildren<GameUISwitchSpriteIDButton>()) {
			//设置按钮的点击事件
			previewPopupSwitchSpriteButton.onWidgetClicked += OnPreviewPopupSwitchButtonClicked;
			//设置按钮的按下事件
			previewPopupSwitchSpriteButton.onWidgetPressed += OnPreviewPopupSwitchButtonPressed;
			//将每个按钮的transition component中的sound on/off设定和全局设定（从mainController取得）同步
			UIPlaySound newPopupSound = previewPopupSwitchSpriteButton.GetComponent<UIPlaySound>();
			if (newPopupSound != null) {
				newPopupSound.enabled = mMainController.MusicIsOn;
			}
		}
		//让mask可以变為可以点击
		mMainController.MainScreenMask.ColliderEnabled = true;
		//渐变mask的颜色(淡化)
		mMainController.ScreenFadeMask (new Color (0.0f, 0.0f, 0.0f, 0.75f), 0.3f);
		//调用popup出现的transition
		mPreviewPopup.Appear ();
	}

	//隐藏popup
	void HideRetausPopup()
	{
		//去除popup外观与消失时的callback方法
		mPreviewPopup.onUIAppeared -= OnPreviewPopupAppeared;
		mPreviewPopup.onUIDisappeared -= OnPreviewPopupDisappeared;
		//清除ui按钮绑定的事件
		foreach (GameUISpriteIDButton previewPopupButton in this.mPreviewPopup.GetComponentsInChildren<GameUISpriteIDButton>()) {
			previewPopupButton.onWidgetClicked -= OnPreviewPopupButtonClicked;
			previewPopupButton.onWidgetPressed -= OnPreviewPopupButtonPressed;
		}
		//全局mask取消点击事件
		mMainController.MainScreenMask.ColliderEnabled = false;
		//渐变全局mask的颜色（展示）
		mMainController.ScreenFadeMask (Color.clear, 0.3f);
		//摧毁此游戏对象
		Destroy (this.previewPopupObj);
	}

	/// <summary>
	/// Until this fires, the preview button handlers ignore input, so clicks during the appear
	/// transition do nothing.
	/// </summary>
	void OnPreviewPopupAppeared( TallenorUITransitionPlayer pPanel )
	{
		//设定目前retaus已出现状态为true
		mRetausPopupIsShowing = true;
	}
	
	void OnPreviewPopupDisappeared( TallenorUITransitionPlayer pPanel )
	{
		//隐藏popup
		HideRetausPopup();
		// The choice is written after teardown. Whatever the switch left in mIsShowPopupLater is
		// stored inverted, so turning it off stores 1 and the next Start skips the popup unless
		// the first-check flag is set.
		Debug.LogWarning ("SetInt :" + mIsShowPopupLater);
		//设定key-value pair
		PlayerPrefs.SetInt ("isShowPopupLater", mIsShowPopupLater ? 0 : 1);
		//保存信息
		PlayerPrefs.Save ();
		//设定目前retaus已消失状态为false
		mRetausPopupIsShowing = false;
	}

	//设置检查下次版本按钮的转换事件
	void OnPreviewPopupSwitchButtonClicked(TallenorUIWidget<TallenorUISwitchSpriteButtonData> pItem)
	{
		if(!mRetausPopupIsShowing) {
			return;
		}
		GameUISwitchSpriteIDButton atBtn = (GameUISwitchSpriteIDButton)pItem;
		switch(atBtn.buttonId)
		{
		case GameButtonId.Gutaus_Point:
			// Flips the switch and copies its new state into mIsShowPopupLater, which is saved
			// only when the preview popup disappears; switches with other ids are ignored.
			atBtn.IsOn = !atBtn.isOn;
			mIsShowPopupLater = atBtn.isOn;
			break;
		}
	}
	//设置检查下次按钮的按下事件
	void OnPreviewPopupSwitchButtonPressed(TallenorUIWidget<TallenorUISwitchSpriteButtonData> pItem, bool pIsDown)
	{
		if(!mRetausPopupIsShowing) {
			return;
		}
		// Press visuals follow the same showing gate as the click handlers.
		pItem.Pressed = pIsDown;
	}
	//设置弹出画面中的按钮转换事件
	void OnPreviewPopupButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
	{
		//如果retaus popup没出面，就直接返回
		if(!mRetausPopupIsShowing) {
			return;
		}
		//取得button的id
		switch(((GameUISpriteIDButton)pItem).buttonId)
		{
			//关闭popup
		case GameButtonId.Gutaus_Close:
			//关闭popup的transition
			mPreviewPopup.Disappear();
			//销毁retausPopup
			StartCoroutine ("destroyRetaus");
			break;
			//进入反馈popup
		case GameButtonId.Gutaus_FeedBack:
			//关闭popup的transition
			mPreviewPopup.Disappear();
			//弹出反馈popup
			StartCoroutine ("showFeedBackPopup");
			// Feedback does not start destroyRetaus. showFeedBackPopup waits until the disappear
			// callback clears mRetausPopupIsShowing, so the two popups never show together.
			break;
			//跳转至gutaus连结
		case GameButtonId.Gutaus_GoGutaus:
			//关闭popup的transition
			mPreviewPopup.Disappear();
			// The link opens as the disappear transition starts, and destroyRetaus then ends the
			// flow without waiting for the player to come back.
			Application.OpenURL(GamePluginManager.ShareManager.appLinkUrl);
			//销毁retausPopup
			StartCoroutine ("destroyRetaus");
			break;
		}
	}
	//设置按钮的按下事件
	void OnPreviewPopupButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
	{
		if(!mRetausPopupIsShowing) {
			return;
		}
		pItem.Pressed = pIsDown;
	}
	//显示反馈popup
	IEnumerator showFeedBackPopup()
	{
		//若retaus popup隐藏完成之前，不做显示反馈popup
		while (mRetausPopupIsShowing) {
			// Unlike destroyRetaus, this polls every frame with no limit, so the feedback popup
			// appears only after the preview disappear callback has run.
			yield return new WaitForEndOfFrame();
		}
		//将feedBackPopupObject实例化
		feedbackPopupObj = TallenorGlobalDefs.AddChild (mMainController.ScreenRootTrans.gameObject, this.feedbackPopupObjectPrefab);
		//获得transition component
		mFeedBackPopup = this.feedbackPopupObj.GetComponent<TallenorUITransitionPlayer> ();
		//设置popup外观与消失时的callback方法
		mFeedBackPopup.onUIAppeared += OnFeedBackPopupAppeared;
		// Wiring mirrors showRetausPopup but uses the feedback handlers.
		mFeedBackPopup.onUIDisappeared += OnFeedBackPopupDisappeared;
		//取得popup下所有子节点中带有GameUISpriteIDButton的所有的节点
		foreach (GameUISpriteIDButton feedBackPopupSpriteIDButton in this.mFeedBackPopup.GetComponentsInChildren<GameUISpriteIDButton>()) {
			//设置按钮的点击事件
			feedBackPopupSpriteIDButton.onWidgetClicked += OnFeedBackPopupButtonClicked;
			//设置按钮的按下事件
			feedBackPopupSpriteIDButton.onWidgetPressed += OnFeedBackPopupButtonPressed;
			//将每个按钮的transition component中的sound on/off设定和全局设定（从mainController取得）同步
			UIPlaySound feedBackPopupSound = feedBackPopupSpriteIDButton.GetComponent<UIPlaySound>();
			if (feedBackPopupSound != null) {
				feedBackPopupSound.enabled = mMainController.MusicIsOn;
			}
		}
		//让mask可以变為可以点击
		mMainController.MainScreenMask.ColliderEnabled = true;
		//渐变mask的颜色(淡化)
		mMainController.ScreenFadeMask (new Color (0.0f, 0.0f, 0.0f, 0.75f), 0.3f);
		//调用popup出现的transition
		mFeedBackPopup.Appear ();
	}

	//隐藏反馈的popup
	void hideFeedBackPopup()
	{
		//去除popup外观与消失时的callback方法
		mFeedBackPopup.onUIAppeared -= OnPreviewPopupAppeared;
		mFeedBackPopup.onUIDisappeared -= OnPreviewPopupDisappeared;
		//清除ui按钮绑定的事件
		foreach (GameUISpriteIDButton feedBackPopupButton in this.mFeedBackPopup.GetComponentsInChildren<GameUISpriteIDButton>()) {
			feedBackPopupButton.onWidgetClicked -= OnFeedBackPopupButtonClicked;
			feedBackPopupButton.onWidgetPressed -= OnFeedBackPopupButtonPressed;
		}
		//全局mask取消点击事件
		mMainController.MainScreenMask.ColliderEnabled = false;
		//渐变全局mask的颜色（展示）
		mMainController.ScreenFadeMask (Color.clear, 0.3f);
		//摧毁此游戏对象
		Destroy (this.feedbackPopupObj);
	}
	
	/// <summary>
	/// Gates the feedback button handlers, which stay inert until the appear transition completes.
	/// </summary>
	void OnFeedBackPopupAppeared( TallenorUITransitionPlayer pPanel )
	{
		mFeedBackPopupIsShowing = true;
	}
	
	/// <summary>
	/// Runs when the feedback disappear transition ends; unlike the preview path, no preference is
	/// saved here.
	/// </summary>
	void OnFeedBackPopupDisappeared( TallenorUITransitionPlayer pPanel )
	{
		//隐藏popup
		hideFeedBackPopup();
		//设定目前feedback已消失状态为false
		mFeedBackPopupIsShowing = false;
	}
	//设置弹出画面中的按钮转换事件
	void OnFeedBackPopupButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
	{
		// Clicks before the appear transition completes are ignored, and only FeedBack_Close below
		// is acted on.
		if(!mFeedBackPopupIsShowing) {
			return;
		}
		//取得button的id
		switch(((GameUISpriteIDButton)pItem).buttonId)
		{
			//关闭popup
		case GameButtonId.FeedBack_Close:
			//关闭popup的transition
			mFeedBackPopup.Disappear();
			//销毁retausPopup
			StartCoroutine ("destroyRetaus");
			break;
		}
	}
	void OnFeedBackPopupButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
	{
		if(!mFeedBackPopupIsShowing) {
			return;
		}
		pItem.Pressed = pIsDown;
	}

	//android下点按返回键的事件
	public void ProcessBackEvent() {
		//若retaus的popup为显示中
		if (mRetausPopupIsShowing) {
			//关闭popup的transition
			mPreviewPopup.Disappear();
			//销毁retausPopup
			StartCoroutine ("destroyRetaus");
			// Returning here means one back press closes at most one popup, the preview first;
			// with neither popup showing, the call does nothing.
			return;
		}
		//若feedback的popup为显示中
		if (mFeedBackPopupIsShowing) {
			//关闭popup的transition
			mFeedBackPopup.Disappear();
			//销毁retausPopup
			StartCoroutine ("destroyRetaus");
		}
	}
}
