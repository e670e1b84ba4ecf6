/*
 * Shows a fly-gift popup under the main controller's screen root when the component starts, and
 * dims and blocks the screen behind it. One coroutine owns the popup's whole life. It builds the
 * popup, hooks its transition and button events, then polls each frame until
 * OnPreviewPopupDisappeared clears the showing flag. Sprite buttons, the close collider and
 * BackEventProgress only request Disappear. Cleanup and the finished callback happen back in the
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using RenreRia.GlobalCommon;

public class GameFeedFlyGiftPopupManager : MonoBehaviour
{
		public delegate void OnPopupProcessFinished ();
	
		private GameMainController mMainController;
	
		/// <summary>
		/// Invoked at the end of ShowPopup, after the popup object has been destroyed; may be left
		/// null.
		/// </summary>
		public OnPopupProcessFinished onPopupProcessFinished;
	
		public GameObject flyGiftUIPopupObjectPrefab;
		private GameObject mFlyGiftUIPopupObject;
		private TallenorUITransitionPlayer mGiftPopupTransitionPlayer;
	
		/// <summary>
		/// Set true before the coroutine starts and cleared only by the disappear callback; the
		/// input handlers ignore clicks and presses once it is false.
		/// </summary>
		private bool mPreviewPopupIsShowing;
	
		// Use this for initialization
		void Start ()
		{
				mMainController = GameMainController.SharedController;
				mPreviewPopupIsShowing = true;
				StartCoroutine (ShowPopup ());
		}
	
		// Update is called once per frame
		void Update ()
		{
		}
	
		IEnumerator ShowPopup ()
		{
				// Prevents a second popup while one is alive; the field goes back to null only
				// after cleanup below.
				if (mFlyGiftUIPopupObject != null) {
						yield break;
				}
			
				if (flyGiftUIPopupObjectPrefab == null) {
						Debug.LogError ("[Feed] Fly Gift UIPopup Prefab is null.");
						yield break;
				}
			
				mFlyGiftUIPopupObject = TallenorGlobalDefs.AddChild (mMainController.ScreenRootTrans.gameObject, flyGiftUIPopupObjectPrefab);
				mGiftPopupTransitionPlayer = mFlyGiftUIPopupObject.GetComponent<TallenorUITransitionPlayer> ();
				mGiftPopupTransitionPlayer.onUIAppeared += OnPreviewPopupAppeared;
				mGiftPopupTransitionPlayer.onUIDisappeared += OnPreviewPopupDisappeared;
			
				mMainController.MainScreenMask.ColliderEnabled = true;
				mMainController.ScreenFadeMask (new Color (0, 0, 0, 0.5f), 0.3f);
				GameUISpriteIDButton[] buttons;
				buttons = mFlyGiftUIPopupObject.GetComponentsInChildren<GameUISpriteIDButton> ();
				foreach (GameUISpriteIDButton btn in buttons) {
			
						btn.onWidgetClicked += OnSpriteButtonClicked;
						btn.onWidgetPressed += OnSpriteButtonPressed;
			
						UIPlaySound feedSound = btn.GetComponent<UIPlaySound> ();
						if (feedSound != null) {
								feedSound.enabled = mMainController.MusicIsOn;
						}
				}
			
				UIButton closeBtnCollider;
				closeBtnCollider = mFlyGiftUIPopupObject.GetComponentInChildren<UIButton> ();
				UIEventListener.Get (closeBtnCollider.gameObject).onClick = OnClickColliderArea;
			
				mGiftPopupTransitionPlayer.Appear ();
			
				// Waits for the transition player to report that the popup has disappeared, rather
				// than for the click, so the closing transition finishes before the object is
				// destroyed.
				while (mPreviewPopupIsShowing) {
						yield return new WaitForEndOfFrame ();
				}
			
				mMainController.ScreenPopupIsShowing = false;
			
				mMainController.MainScreenMask.ColliderEnabled = false;
				mMainController.ScreenFadeMask (Color.clear, 0.3f);
			
				// Unhooks the same button array gathered at setup, so the destroyed widgets keep
				// no handlers pointing at this manager.
				foreach (GameUISpriteIDButton btn in buttons) {
			
						btn.onWidgetClicked -= OnSpriteButtonClicked;
						btn.onWidgetPressed -= OnSpriteButtonPressed;
				}
			
				Destroy (mFlyGiftUIPopupObject);
				mFlyGiftUIPopupObject = null;
			
				if (onPopupProcessFinished != null) {
						onPopupProcessFinished ();
				}
		}
	
		void OnPreviewPopupAppeared (TallenorUITransitionPlayer pPanel)
		{
		
		}
	
		void OnPreviewPopupDisappeared (TallenorUITransitionPlayer pPanel)
		{		
				mPreviewPopupIsShowing = false;
		}
	
		void OnSpriteButtonClicked (TallenorUIWidget<TallenorUISpriteButtonData> pItem)
		{
				if (!mPreviewPopupIsShowing) {
						return;
				}
				mGiftPopupTransitionPlayer.Disappear ();
		}
	
		void OnSpriteButtonPressed (TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
		{
				if (!mPreviewPopupIsShowing) {
						return;
				}
				pItem.Pressed = pIsDown;
		}
	
		void OnClickColliderArea (GameObject go)
		{
				if (!mPreviewPopupIsShowing) {
						return;
				}
		
				mGiftPopupTransitionPlayer.Disappear ();
		}
	
		public void BackEventProgress ()
		{
				mGiftPopupTransitionPlayer.Disappear ();
		}
}
