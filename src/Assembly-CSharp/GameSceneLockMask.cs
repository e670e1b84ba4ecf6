/*
 * Runs a modal scene-lock overlay and reports how the user left it. ShowLockMask first waits until
 * no other screen popup is showing, then claims the popup flag. It places the mask prefab under
 * the screen root, hooks up its buttons and darkens the screen. After half a second it tries to
 * open the mini store on its own. It then polls mSceneLockMaskIsProcessing, which is cleared by
 * the exit button, the back event, a store result that enters the store or completes a purchase,
 * or the countdown reaching midnight. Once it is cleared, everything is undone,
 * onSceneLockMaskProcessFinished receives the chosen button id, and the component destroys its own
 * game object. While mMiniStoreIsProcessing is set, clicks are ignored and back events go to the
 * store.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using RenreRia.GlobalCommon;

public class GameSceneLockMask : MonoBehaviour {
	#region - Custom Delegates -
	/////////////////////////
	// Custom Delegate 	//
	/////////////////////////
	public delegate void OnSceneLockMaskProcessFinished(GameButtonId pButtonId);
	#endregion /* Custom Delegates */
	
	#region - Callback Objects -
	/////////////////////
	// Callback Object //
	/////////////////////
	public OnSceneLockMaskProcessFinished onSceneLockMaskProcessFinished;
	#endregion /* Callback Objects */
	
	#region - Interface Objects -
	////////////////////////
	// Unity Interfaces //
	////////////////////////
	// MiniStore物体的预设名称
	public string miniStoreObjectPrefabName = "common_mini_store";

	// 场景锁定遮罩的预设
	public GameObject lockMaskObjectPrefab;
	#endregion /* Interface Objects */
	
	#region - Monobehaviour Methods -
	/////////////////////
	// Monobehaviours  //
	/////////////////////
	private void Start() {
		mMainController = GameMainController.SharedController;
		mClickedButtonId = GameButtonId.None;
		mSceneLockMaskIsProcessing = false;
		mMiniStoreIsProcessing = false;

		// This coroutine controls the component's whole lifetime and ends by destroying the
		// component's game object.
		StartCoroutine(ShowLockMask());
	}

	// Update is called once per frame
	private void Update () {
	
	}
	#endregion /* Monobehaviours */
	
	#region - Coroutines -
	//////////////////
	// Coroutines   //
	//////////////////

	// 显示锁定遮罩界面
	private IEnumerator ShowLockMask() {
		yield return new WaitForEndOfFrame();

		// 锁定主界面弹出框
		while (mMainController.ScreenPopupIsShowing) {
			yield return new WaitForEndOfFrame();
		}
		// The flag is released only during teardown, after the wait loop below ends.
		mMainController.ScreenPopupIsShowing = true;

		// 开始执行锁定遮罩显示处理
		mSceneLockMaskIsProcessing = true;

		// 加载锁定界面
		if (mLockMasktObj != null) {
			GameObject.Destroy(mLockMasktObj);
		}
		// mLockMasktObj is destroyed at teardown. Any leftover mask from an earlier run is removed
		// first.
		mLockMasktObj = TallenorGlobalDefs.AddChild(mMainController.ScreenRootTrans.gameObject, lockMaskObjectPrefab);

		// 配置界面按钮和剩余时间标签
		GameUISpriteIDButton leftTimeButton = null;
		// The array is kept so that exactly these buttons are unhooked after the lock ends.
		GameUISpriteIDButton[] buttons = mLockMasktObj.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach (GameUISpriteIDButton iButton in buttons) {
			if (iButton.buttonId == GameButtonId.SceneLock_LeftTime) {
				leftTimeButton = iButton;
			}

			iButton.onWidgetClicked += OnSpriteButtonClicked;
			iButton.onWidgetPressed += OnSpriteButtonPressed;

			// 针对音效播放时使用删除按钮音效的适配
			UIPlaySound playSoundComponent = iButton.GetComponent<UIPlaySound>();
			if (playSoundComponent != null) {
				// Button click sounds follow the music setting.
				playSoundComponent.enabled = mMainController.MusicIsOn;
			}
		}

		if (leftTimeButton != null) {
			// The midnight countdown is shown only for the scene that equals
			// InvitationAllowSceneId. In any other scene, the lock ends only through a button, a
			// back event or a store result.
			if (OwenerSceneId == GameData.SharedData.InvitationAllowSceneId) {
				leftTimeButton.gameObject.SetActive(true);
				UILabel LeftTimeLabel = leftTimeButton.GetComponentInChildren<UILabel>();
				StartCoroutine(UpdateRemainingTimeLabel(LeftTimeLabel));
			}
			else {
				leftTimeButton.gameObject.SetActive(false);
			}
		}

		// 激活界面蒙层
		mMainController.MainScreenMask.ColliderEnabled = true;
		// The mask's local position is saved so teardown can restore it. While the lock runs, the
		// mask sits at the screen root origin at z 0.01.
		Vector3 savedScreenMaskPos = mMainController.MainScreenMask.transform.localPosition;
		mMainController.MainScreenMask.transform.localPosition = new Vector3(0, 0, 0.01f);
		// Fades to half-opaque black over 0.3 seconds. Teardown fades back to clear over the same
		// time.
		mMainController.ScreenFadeMask(new Color(0, 0, 0, 0.5f), 0.3f);

		// 更新商品信息并尝试进入商店
		mMiniStoreIsProcessing = true;
		// The store flag is set before this delay, so clicks are ignored during the half second
		// and during the store check.
		yield return new WaitForSeconds(0.5f);
		// The store attempt is started without being awaited, so the polling loop begins at once.
		StartCoroutine(UpdateProductInfosAndEnterStore());

		// 等待锁定显示处理完毕
		while (mSceneLockMaskIsProcessing) {
			yield return new WaitForEndOfFrame();
		}

		// 清除界面按钮的事件处理
		foreach (GameUISpriteIDButton iButton in buttons) {
			// Handlers are removed before the mask is destroyed, so nothing on it can call back
			// into this component.
			iButton.onWidgetClicked -= OnSpriteButtonClicked;
			iButton.onWidgetPressed -= OnSpriteButtonPressed;
		}

		// 停止蒙层
		mMainController.ScreenFadeMask(Color.clear, 0.3f);

		// 释放锁定遮罩任务
		mMainController.ScreenPopupIsShowing = false;
		mMainController.MainScreenMask.ColliderEnabled = false;
		mMainController.MainScreenMask.transform.localPosition = savedScreenMaskPos;
		GameObject.Destroy(mLockMasktObj);

		if (onSceneLockMaskProcessFinished != null) {
			// The callback receives Common_Map for exit, back or countdown end, Common_Store when
			// the store was entered, and Store_Mini_BuySucceed after a purchase.
			onSceneLockMaskProcessFinished(mClickedButtonId);
		}
		GameObject.Destroy(gameObject);
		// Destroy takes effect only at the end of the frame, so this reset still runs.
		mClickedButtonId = GameButtonId.None;
	}

	// 更新界面剩余时间的标签
	private IEnumerator UpdateRemainingTimeLabel(UILabel pRemainingTimeLabel) {
		yield return new WaitForEndOfFrame();
		// The label is looked up with GetComponentInChildren and may be absent; if so, no
		// countdown runs and the lock cannot end by time.
		if (pRemainingTimeLabel == null) {
			yield break;
		}

		// 获取明天零点时间
		DateTime tomorrowZeroTime = DateTime.Today.AddDays(1);
		// 计算明天时间与当前时间的差值
		TimeSpan leftTime = tomorrowZeroTime - DateTime.Now;
		// 循环倒数剩余时间
		while (leftTime.TotalSeconds > 0) {
			// The target is fixed when the coroutine starts. For example, at 22:30:15 the
			// remaining time is 1:29:45, shown as "01:29:45"; the gap is under a day, so Hours
			// never exceeds 23.
			string leftTimeString = string.Format("{0:D2}:{1:D2}:{2:D2}",
			                                      leftTime.Hours, leftTime.Minutes, leftTime.Seconds);
			pRemainingTimeLabel.text = leftTimeString;
			yield return new WaitForSeconds(1);
			
			// 因为等待时间可能会使执行时间变长，拿明天时间减现在的时间，就可以得到误差为秒数的时分秒
			leftTime = tomorrowZeroTime - DateTime.Now;
		}

		// 一旦停止倒数，标签自动隐藏
		pRemainingTimeLabel.gameObject.SetActive(false);
		// Reaching midnight ends the lock as if the exit button had been pressed.
		mClickedButtonId = GameButtonId.Common_Map;
		mSceneLockMaskIsProcessing = false;
	}

	#endregion /* Coroutines */
	
	#region - Instance Properties Methods -
	////////////////////////
	// Instance Methods //
	////////////////////////

	/////////////////////
	// Read-Only Methods //
	/////////////////////
	
	// 返回锁定蒙层的处理状态
	public bool SceneLockMaskIsProcessing {
		get {
			return mSceneLockMaskIsProcessing;
		}
	}
	
	////////////////////////
	// Writable Methods //
	////////////////////////
	public GameSceneId OwenerSceneId { private get; set; }
	
	#endregion /* Instance Methods */
	
	#region - Sprite Button Event Handler -
	///////////////////////////////
	// Sprite Button Event Handler //
	///////////////////////////////
	private void OnSpriteButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem) {
		// Clicks are ignored while the store window is open, while a store attempt is pending, or
		// once the lock is already ending.
		if (mMiniStoreManager != null && mMiniStoreManager.MiniStoreIsProcessing) {
			return;
		}

		if (mMiniStoreIsProcessing) {
			return;
		}

		if (!mSceneLockMaskIsProcessing) {
			return;
		}

		// The cast holds because only GameUISpriteIDButton instances were hooked to this handler.
		GameUISpriteIDButton spriteIdButton = (GameUISpriteIDButton)pItem;
		switch (spriteIdButton.buttonId) {
		case GameButtonId.SceneLock_UnlockIt: 	// 商店
		case GameButtonId.Common_Store:
			// The unlock and store buttons start the same attempt. No failure action is passed, so
			// a refused attempt only re-enables clicks.
			StartCoroutine(UpdateProductInfosAndEnterStore());
			break;

		case GameButtonId.Common_Map:			// 退出
			mClickedButtonId = GameButtonId.Common_Map;
			mSceneLockMaskIsProcessing = false;
			break;

		default:
			break;
		}
	}

	// 更新购物商品信息，并尝试进入商店
	protected IEnumerator UpdateProductInfosAndEnterStore(System.Action pFailureAction = null) {
		mMiniStoreIsProcessing = true;
		bool canEntered = false;
		// Yielding on StartCoroutine waits for the limit check to finish, so canEntered is final
		// on the next line.
		yield return StartCoroutine(GameGlobalDefs.CheckStoreLimit(delegate(bool pResult) {
			if (pResult) {
				canEntered = true;
			}
		}));
		if (canEntered) {
			// Store Prefab Load
			GameObject objectStorePrefab = Instantiate(Resources.Load(miniStoreObjectPrefabName)) as GameObject;
			if (objectStorePrefab != null) {
				mMiniStoreManager = objectStorePrefab.GetComponent<GameMiniStoreManager>();
				// Each lockable scene sells its own unlock product. Any other scene logs a warning
				// and keeps the prefab's default singleStoreProductId.
				switch (OwenerSceneId) {
				case GameSceneId.FeedOutdoor:
					mMiniStoreManager.singleStoreProductId = GameStoreProductId.SceneLimitation_Feed;
					break;
					
				case GameSceneId.Photo:
					mMiniStoreManager.singleStoreProductId = GameStoreProductId.SceneLimitation_Photo;
					break;
					
				case GameSceneId.Hospital:
					mMiniStoreManager.singleStoreProductId = GameStoreProductId.SceneLimitation_Hospital;
					break;
					
				case GameSceneId.Shower:
					mMiniStoreManager.singleStoreProductId = GameStoreProductId.SceneLimitation_Shower;
					break;
					
				default:
					Debug.LogWarning("[SceneLock - MiniStore] Invalid Scene Id.");
					break;
				}
				TorvilorCommon.HideAds();
				// mMiniStoreIsProcessing stays true until OnMiniStoreFinished clears it.
				mMiniStoreManager.onMiniStoreFinished += OnMiniStoreFinished;
				
				// The lock mask is hidden while the store is shown.
				mLockMasktObj.SetActive(false);
			}
		}
		else {
			// When entry is refused, the flag is cleared so the mask's buttons respond again, and
			// then the optional failure action runs.
			mMiniStoreIsProcessing = false;
			if (pFailureAction != null) {
				pFailureAction();
			}
		}
	}

	// 按钮按下事件处理
	private void OnSpriteButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown) {
		if (!mSceneLockMaskIsProcessing) {
			return;
		}

		// Press visuals update only while the lock is active.
		pItem.Pressed = pIsDown;
	}

	/// <summary>
	/// Ads are shown again at the top for every outcome. EnterStore and BuySuccessful end the lock
	/// with their own button id and leave the mask inactive. Closed and BuyFailed reactivate the
	/// mask and keep the lock running.
	/// </summary>
	public void OnMiniStoreFinished(GameMiniStoreManager.FinishedState pState) {
		bool unlockMaskViewIsHidden = true;
		TorvilorCommon.ShowAds(TorvilorCommon.AdsPosition.Top);

		switch (pState) {
		case GameMiniStoreManager.FinishedState.EnterStore:
			mClickedButtonId = GameButtonId.Common_Store;
			mSceneLockMaskIsProcessing = false;

			// 进入商店界面时，隐藏解锁界面
			unlockMaskViewIsHidden = false;
			break;

		case GameMiniStoreManager.FinishedState.BuySuccessful:
			mClickedButtonId = GameButtonId.Store_Mini_BuySucceed;
			mSceneLockMaskIsProcessing = false;

			// 购买成功时，隐藏解锁界面
			unlockMaskViewIsHidden = false;
			break;

		case GameMiniStoreManager.FinishedState.Closed:
			// 关闭迷你商店后，解锁界面的状态保持不变
			break;

		case GameMiniStoreManager.FinishedState.BuyFailed:
			// 购买失败的情况和关闭迷你商店的情况类似，所以状态也保持不变
			break;

		default:
			break;
		}

		// The local value is passed straight to SetActive: true reactivates the mask, false leaves
		// it inactive.
		mLockMasktObj.SetActive(unlockMaskViewIsHidden);
		// Cleared for every outcome, so buttons and the back event work normally again.
		mMiniStoreIsProcessing = false;
	}
	#endregion /* Sprite Button Event Handler */

	#region - Process Back Event -
	/// <summary>
	/// While a store attempt is pending, the back event goes to the store window if one exists and
	/// is otherwise ignored. If no attempt is pending, it exits the lock with Common_Map.
	/// </summary>
	public void ProcessBackEvent() {
		if (mMiniStoreIsProcessing) {
			if (mMiniStoreManager != null) {
				mMiniStoreManager.ProcessBackEvent();
			}
			return;
		}

		mClickedButtonId = GameButtonId.Common_Map;
		mSceneLockMaskIsProcessing = false;
	}
	#endregion /* Process Back Event */
	
	#region - Instance Variables -
	////////////////////////
	// Instance Variables //
	////////////////////////
	// 是否正在执行场景锁定
	private bool mSceneLockMaskIsProcessing;

	private GameMainController mMainController;

	// 点击的按钮ID
	private GameButtonId mClickedButtonId;

	// 锁定界面对象
	private GameObject mLockMasktObj;

	/// <summary>
	/// Set only once a store prefab has been instantiated; it stays null if entry was refused.
	/// </summary>
	private GameMiniStoreManager mMiniStoreManager;
	private bool mMiniStoreIsProcessing;
	#endregion
}
