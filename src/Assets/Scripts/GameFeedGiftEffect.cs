/*
 * Plays a gift reward effect. On Start it wires its sprite buttons, loads the gift texture for the
 * category and a numbered sprite, then moves and grows itself from one tenth size toward the
 * screen centre. Meanwhile, two background layers spin in opposite directions. A button click, or
 * a two-second timer when autoDisappear is set, starts the exit, which shrinks and moves the
 * effect toward the category button if one was given and then deactivates it. GiftCategory,
 * UiCategoryButtonTrans and WillAddFoodCount are read during Init, so set the first and last
 * before Start runs.
 */
using UnityEngine;
using System.Collections;
using TallenorMainDeclaration;
using RenreRia.GlobalCommon;

public class GameFeedGiftEffect : MonoBehaviour
{
		public Transform giftIconTrans;
		public Transform background1Trans;
		public Transform background2Trans;
		public Transform giftNumberTrans;
	
		public bool showGrayBackground = true;
		public bool playAudioEffect = true;
		public bool autoDisappear = false;
	
		/// <summary>
		/// Degrees per second for the background spin; the second background turns at the same rate
		/// in the opposite direction.
		/// </summary>
		private float speed = 30;
	
		private int mWillAddFoodCount = 1;
		private bool mIsGiftEffectHide;
	
		private GameFeedCategory mCategory;
		private Transform mUiCategoryButtonTrans;
		private bool mBeginDisappear = false;
	
		public GameObject mGrayBgObj;
		
		// Use this for initialization
		void Start ()
		{
				Init ();
		}
	
		// Update is called once per frame
		void Update ()
		{
				background1Trans.Rotate (Vector3.forward, speed * Time.deltaTime);
				background2Trans.Rotate (Vector3.forward, -speed * Time.deltaTime);
		}
	
		void Init ()
		{
				GameUISpriteIDButton[] buttons;
				buttons = this.GetComponentsInChildren<GameUISpriteIDButton> ();
				foreach (GameUISpriteIDButton btn in buttons) {
			
						btn.onWidgetClicked += OnSpriteButtonClicked;
						btn.onWidgetPressed += OnSpriteButtonPressed;
			
						UIPlaySound feedSound = btn.GetComponent<UIPlaySound> ();
						if (feedSound != null) {
								feedSound.enabled = GameMainController.SharedController.MusicIsOn;
						}
				}
			
				Texture giftTexture = Resources.Load (GameData.SharedData.GetCategoryGiftSpriteName (mCategory), typeof(Texture)) as Texture;
				giftIconTrans.GetComponent<UITexture> ().mainTexture = giftTexture;
			
				Vector3 giftNumberScale = giftNumberTrans.localScale;
				UISprite numSprite = giftNumberTrans.GetComponent<UISprite> ();
				// The count is appended after a literal 0, so a count of 3 selects the sprite
				// whose name ends in 03.
				numSprite.spriteName = string.Format ("feed_addstrength_effect_0{0}", mWillAddFoodCount);
				// MakePixelPerfect resizes the sprite, so the scale saved above is restored
				// afterwards to keep the authored size.
				numSprite.MakePixelPerfect ();
				giftNumberTrans.localScale = giftNumberScale;
			
				// The screen centre is converted through the camera that renders this object's
				// layer, giving the world point the effect moves to.
				Vector3 screenPos = new Vector3 (Screen.width / 2, Screen.height / 2, 0);
				Vector3 targetPos = NGUITools.FindCameraForLayer (this.gameObject.layer).ScreenToWorldPoint (screenPos);
			
				iTween.MoveTo (this.gameObject, targetPos, 1.0f);
			
				this.transform.localScale = Vector3.one * 0.1f;
				iTween.ScaleTo (this.gameObject, Vector3.one, 1.0f);
			
				mGrayBgObj.SetActive (showGrayBackground);
			
				if (playAudioEffect) {
						GameGlobalDefs.PlayAudioSource (this.gameObject, "4.01", false);
				}
				UIPlaySound sound = this.GetComponent<UIPlaySound> ();
				if (sound != null) {
						sound.enabled = playAudioEffect && TallenorGlobalDefs.Settings_MusicIsOn;
				}
			
				if (autoDisappear) {
						StartCoroutine (CheckAutoDisappear ());
				}
		}
	
		IEnumerator CheckAutoDisappear ()
		{
				yield return new WaitForSeconds (2);
			
				// mBeginDisappear is shared with the click handler, so whichever comes first
				// starts the exit and the other does nothing.
				if (mBeginDisappear) {
						yield break;
				}
			
				mBeginDisappear = true;
				StartCoroutine (StartGiftDisappear ());
		}
	
		public GameFeedCategory GiftCategory {
				set {
						mCategory = value;
				}
		}
	
		public Transform UiCategoryButtonTrans {
				set {
						mUiCategoryButtonTrans = value;
				}
		}
	
		/// <summary>
		/// Becomes true only at the end of StartGiftDisappear, after the object has been
		/// deactivated.
		/// </summary>
		public bool IsGiftEffectHide {
				get {
						return mIsGiftEffectHide;
				}
		}
	
		public int WillAddFoodCount {
				get {
						return mWillAddFoodCount;
				}
				set {
						mWillAddFoodCount = value;
				}
		}
	
		void OnSpriteButtonClicked (TallenorUIWidget<TallenorUISpriteButtonData> pButton)
		{
				if (mBeginDisappear) {
						return;
				}
				mBeginDisappear = true;
				StartCoroutine (StartGiftDisappear ());
		}
	
		void OnSpriteButtonPressed (TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown)
		{
				pButton.Pressed = pIsDown;
		}
		
		IEnumerator StartGiftDisappear ()
		{
				background1Trans.gameObject.SetActive (false);
				background2Trans.gameObject.SetActive (false);
				mGrayBgObj.SetActive (false);
		
				if (mUiCategoryButtonTrans != null) {
						Vector3 destinationPos = mUiCategoryButtonTrans.position;
						iTween.MoveTo (this.gameObject, iTween.Hash ("position", destinationPos, "time", 1.0f, "easetype", iTween.EaseType.easeOutCubic));
						iTween.ScaleTo (this.gameObject, iTween.Hash ("scale", Vector3.one * 0.1f, "time", 1.0f, "easetype", iTween.EaseType.easeOutCubic));
						// Waits out the one-second tween before hiding; without a button target
						// the effect hides at once.
						yield return new WaitForSeconds (1.0f);
				}
		
				this.gameObject.SetActive (false);
				mIsGiftEffectHide = true;
		}
}
