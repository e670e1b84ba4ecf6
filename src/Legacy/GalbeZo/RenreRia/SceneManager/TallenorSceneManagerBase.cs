/*
 * Runs one scene component through a frame-driven state machine: Update waits for the controller
 * to be ready, builds the owned background, content and UI elements, starts their show transitions
 * and enters play once every owned element is flagged as shown. It leaves play through PlayEnd,
 * waits for resume, starts hide transitions and cleans up once every owned element is flagged as
 * hidden. Three flag sets record the owned, hidden and shown elements; transitions set a flag when
 * they finish, and the state checks compare the sets. Init expects the controller to have been set
 * through MainController before Start runs. Touch handlers are subscribed in PlayStart and removed
 * in PlayEnd, and a priority map built from the inferiority map decides which gestures may start
 * while others are active.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using RenreRia.GlobalCommon;
using TorvilorBase;

namespace RenreRia.SceneManagement
{
	/// <summary>
	/// Base for scene components; sub-classes override the virtual hooks below to supply their
	/// element set, gestures, transitions and play logic.
	/// </summary>
	public class TallenorSceneManagerBase : MonoBehaviour
	{
		// Scene element types
		[Flags()]
		protected enum SceneElementType
		{
			/// <summary>
			/// Flag values combine into sets, e.g. UI|Content is 0x03.
			/// </summary>
			None			= 0x00,
			UI				= 0x01,
			Content			= 0x02,
			Background		= 0x04,
		}

		// Scene status
		protected enum SceneStatus
		{
			None			= 0,
			/// <summary>
			/// The declaration order matters: Clean compares statuses with the greater-than
			/// operator.
			/// </summary>
			SceneInit,		// scene init -> [scene enter]
			SceneEnter,		// scene enter -> [scene play]
			ScenePlay,		// scene play -> [scene resume]
			SceneResume,	// scene resume -> [scene exit]
			SceneExit,		// scene exit -> [scene end]
			SceneEnd,		// scene end -> [scene init]
		}

		// Member variables
		protected ITallenorSceneManagerController mMainController = null;
		/// <summary>
		/// Only Update, PlayStart and PlayEnd move this value; the comments on the values give the
		/// intended sequence.
		/// </summary>
		protected SceneStatus mSceneStatus = SceneStatus.None;
		/// <summary>
		/// Elements this scene has, set by sub-classes in InitSceneElementTypes; each Clean* method
		/// clears its own bit.
		/// </summary>
		protected SceneElementType mOwnedSceneElementTypes = SceneElementType.None;
		/// <summary>
		/// InitScene sets this to the owned set; Update clears a bit as each show transition
		/// starts, and hide transitions set it again when they finish.
		/// </summary>
		protected SceneElementType mHidedSceneElementTypes = SceneElementType.None;
		/// <summary>
		/// Show transitions set a bit when they finish; Update clears a bit as each hide transition
		/// starts.
		/// </summary>
		protected SceneElementType mShowedSceneElementTypes = SceneElementType.None;
		
		/// <summary>
		/// These three are copied from the controller by the MainController setter.
		/// </summary>
		protected Camera	mMainCamera = null;
		protected Transform	mContentRootTrans = null;
		protected Transform	mBackgroundRootTrans = null;

		/// <summary>
		/// Instantiated under the controller's UI root by InitUI; the instance's transform is kept
		/// in mUiRootTrans.
		/// </summary>
		public GameObject		uiRootObjectPrefab = null;
		protected Transform		mUiRootTrans = null;
		
		public GameObject		sceneBackgroundObjectPrefab = null;
		/// <summary>
		/// Computed once in Init by InitBackgroundDistance and used by InitBackground to fit the
		/// background to the view.
		/// </summary>
		protected float			mBackgroundDistance = 0f;
		
		/// <summary>
		/// These four record the local position and scale of the content and background roots
		/// before the scene is built, so CleanScene can put them back.
		/// </summary>
		protected Vector3		mContentRootOriginPos = Vector3.zero;
		protected Vector3		mContentRootOriginScale = Vector3.zero;
		protected Vector3		mBackgroundRootOriginPos = Vector3.zero;
		protected Vector3		mBackgroundRootOriginScale = Vector3.zero;

		// Gesture
		protected TallenorGestureType mValidGestureTypes = TallenorGestureType.None;
		/// <summary>
		/// Bit set of the gestures currently being handled; ActivateGesture sets bits and
		/// DeactivateGesture or a higher gesture clears them.
		/// </summary>
		private TallenorGestureType mActiveGestureTypes = TallenorGestureType.None;
		protected Dictionary<TallenorGestureType, TallenorGestureType[]> mInferiorityGestureMaps = null;	// Ex: Tap[Drag, Zoom]: means when "Tap" is actived, "Drag" and "Zoom" is cancelled
		/// <summary>
		/// Built from mInferiorityGestureMaps in InitSceneGestures, never set directly. Example:
		/// Tap[Drag, Pinch] and Pinch[Drag] give Drag{Tap|Pinch} and Pinch{Tap}.
		/// </summary>
		private Dictionary<TallenorGestureType, TallenorGestureType> mPriorityGestureMaps = null;			// Ex: Zoom{Tap, Drag}: means "Zoom" would be unavailable if "Tap" or "Drag" has been actived

		// Called from unity when this compnonent is created and all components are ready 
		private void Start()
		{
			Init();
		}
		
		void OnDestroy()
		{
			Clean();
		}
		
		private void Update()
		{
			// SceneEnd has no case, so once it is reached, Update does nothing more.
			switch (mSceneStatus)
			{
			case SceneStatus.None:
				// The controller is polled every frame until it reports ready.
				if (IsSceneReadyForInitialization)
				{
					mSceneStatus = SceneStatus.SceneInit;
				}
				break;
				
			case SceneStatus.SceneInit:
				{
					// InitScene leaves every owned element flagged hidden and none flagged shown,
					// which the checks below rely on.
					InitScene();
					
					// The status moves before the controller callback, so the callback already
					// sees SceneEnter.
					mSceneStatus = SceneStatus.SceneEnter;
					mMainController.OnSceneWillEnter(this);
					
					// Background
					if (ContainElementCategory(mHidedSceneElementTypes, SceneElementType.Background))
					{
						mHidedSceneElementTypes &= ~SceneElementType.Background;
						StartCoroutine(BackgroundTransition(true));
					}
					// Content
					if (ContainElementCategory(mHidedSceneElementTypes, SceneElementType.Content))
					{
						mHidedSceneElementTypes &= ~SceneElementType.Content;
						StartCoroutine(ContentTransition(true));
					}
					// UI
					if (ContainElementCategory(mHidedSceneElementTypes, SceneElementType.UI))
					{
						mHidedSceneElementTypes &= ~SceneElementType.UI;
						StartCoroutine(UITransition(true));
					}
				}
				break;
				
			case SceneStatus.SceneEnter:
				// Play starts only when the shown set equals the owned set. Example: owned
				// UI|Content (0x03); with only Content shown (0x02) it waits, and once UI is shown
				// too (0x03) PlayStart runs.
				if (IsSceneReadyForPlay && mShowedSceneElementTypes == mOwnedSceneElementTypes)
				{
					// PlayStart switches the status to ScenePlay, so this branch runs only once.
					PlayStart();

					mMainController.OnSceneDidEnter(this);
				}
				break;
				
			case SceneStatus.ScenePlay:
				PlayUpdate();
				break;
				
			case SceneStatus.SceneResume:
				// IsSceneResumed is set by PlayEnd for retained scenes or by the SceneResume
				// coroutine otherwise.
				if (IsSceneResumed)
				{
					mSceneStatus = SceneStatus.SceneExit;
					mMainController.OnSceneWillExit(this);

					// A retained scene keeps its background and content shown; only the UI gets a
					// hide transition here.
					if (!IsSceneRetained)
					{
						// Background
						if (ContainElementCategory(mShowedSceneElementTypes, SceneElementType.Background))
						{
							mShowedSceneElementTypes &= ~SceneElementType.Background;
							StartCoroutine(BackgroundTransition(false));
						}
						// Content
						if (ContainElementCategory(mShowedSceneElementTypes, SceneElementType.Content))
						{
							mShowedSceneElementTypes &= ~SceneElementType.Content;
							StartCoroutine(ContentTransition(false));
						}
					}
					// UI
					if (ContainElementCategory(mShowedSceneElementTypes, SceneElementType.UI))
					{
						mShowedSceneElementTypes &= ~SceneElementType.UI;
						StartCoroutine(UITransition(false));
					}
				}
				break;
				
			case SceneStatus.SceneExit:
				// Cleanup waits until the hidden set equals the owned set and the controller
				// allows the exit.
				if (mHidedSceneElementTypes == mOwnedSceneElementTypes && IsSceneReadyForExit)
				{
					// CleanScene clears the owned bits of the parts it cleans and restores the
					// recorded root transforms.
					CleanScene();
					
					mSceneStatus = SceneStatus.SceneEnd;
					
					mMainController.OnSceneDidExit(this);
				}
				break;
			}
		}
		
		private void FixedUpdate()
		{
			// Physics-step updates reach the sub-class only during play.
			switch (mSceneStatus)
			{
			case SceneStatus.ScenePlay:
				FixedPlayUpdate();
				break;
			}
		}

		#region Life cycle
		/// <summary>
		/// Runs once from Start, before Update first builds the scene.
		/// </summary>
		protected virtual void Init()
		{
			if (mMainController == null)
			{
				Debug.LogError(this.GetType() + "(" + this.name + ")->Init: I need a Main Controller!!");
				// Without a controller the component is destroyed, because every status step calls
				// back into it.
				Destroy(this);
			}

			// Note: The base scene initialization should be the first!!!
			InitSceneElementTypes();

			// Builds the gesture priority map once, before PlayStart registers any gesture
			// handler.
			InitSceneGestures();

			// Scene
			if (ContainElementCategory(mOwnedSceneElementTypes, SceneElementType.Background))
			{
				// Needs the camera and content root, so it runs only for scenes that own a
				// background.
				InitBackgroundDistance();
			}
		}
		
		protected virtual void Clean()
		{
			// Cleans only a scene that was built (past SceneInit) and not already cleaned
			// (SceneEnd), so destroying the component mid-scene still tears it down.
			if (mSceneStatus > SceneStatus.SceneInit && mSceneStatus != SceneStatus.SceneEnd)
			{
				// normal scene exit
				IsSceneRetained = false;
				
				// clean scene
				CleanScene();
			}
		}
		
		/// <summary>
		/// Write-only; caching the camera and roots here lets later steps use them without asking
		/// the controller. Assigning null leaves the earlier cached values in place.
		/// </summary>
		public virtual ITallenorSceneManagerController MainController
		{
			set
			{
				mMainController = value;
				
				if (mMainController != null)
				{
					mMainCamera = mMainController.SceneMainCamera;
					mContentRootTrans = mMainController.SceneContentRootTrans;
					mBackgroundRootTrans = mMainController.SceneBackgroundRootTrans;
				}
			}
		}
		#endregion
		
		#region Scene management
		/// <summary>
		/// True only when every bit of the category is present; a None category always returns
		/// true.
		/// </summary>
		protected bool ContainElementCategory(SceneElementType pTypes, SceneElementType pSpecialCategory)
		{
			return ((pTypes & pSpecialCategory) == pSpecialCategory);
		}
		
		protected void RemoveElementCategory(SceneElementType pTypes, SceneElementType pSpecialCategory)
		{
			pTypes &= ~pSpecialCategory;
		}
		
		// Note: Sub-class overrides might call this as the first statement!!!
		protected virtual void InitSceneElementTypes()
		{
			// Clears all three sets; with nothing owned, the enter and exit checks compare None
			// with None and pass at once.
			mOwnedSceneElementTypes = SceneElementType.None;
			mHidedSceneElementTypes = SceneElementType.None;
			mShowedSceneElementTypes = SceneElementType.None;
		}
		
		/// <summary>
		/// Called from Update in SceneInit. It records the root transforms first, so the values
		/// restored by CleanScene are those from before the scene changed them.
		/// </summary>
		protected void InitScene()
		{
			// Record the scene data for other module use
			RecordInitSceneInfos();
			
			// A retained scene keeps its background and content from the last pass; only the UI is
			// rebuilt.
			if (!IsSceneRetained)
			{
				// Scene
				if (ContainElementCategory(mOwnedSceneElementTypes, SceneElementType.Background))
				{
					InitBackground();
				}
				if (ContainElementCategory(mOwnedSceneElementTypes, SceneElementType.Content))
				{
					InitContent();
				}
			}
			
			// UI
			if (ContainElementCategory(mOwnedSceneElementTypes, SceneElementType.UI))
			{
				InitUI();
			}
			
			if (mOwnedSceneElementTypes == SceneElementType.None)
			{
				Debug.LogWarning(this.GetType() + "(" + this.name + ")->InitScene: NOTHING scene elements is initialized!!");
			}

			// Runs after InitUI, so the sound switch reaches the UI instance that was just
			// created.
			ProcessWhenSceneInited();
			
			// From here on every owned element counts as hidden until its show transition
			// completes.
			mShowedSceneElementTypes = SceneElementType.None;
			mHidedSceneElementTypes = mOwnedSceneElementTypes;
		}

		protected virtual void ProcessWhenSceneInited()
		{
			// Applies the controller's music setting to the UI sounds.
			SwitchSceneSound(mMainController.MusicIsOn);
		}

		/// <summary>
		/// Tears down in the reverse order of InitScene: UI first, then content and background
		/// unless retained, then the root transforms are restored.
		/// </summary>
		protected void CleanScene()
		{
			// UI
			if (ContainElementCategory(mOwnedSceneElementTypes, SceneElementType.UI))
			{
				CleanUI();
			}
			
			if (!IsSceneRetained)
			{
				// Scene
				if (ContainElementCategory(mOwnedSceneElementTypes, SceneElementType.Content))
				{
					CleanContent();
				}
				if (ContainElementCategory(mOwnedSceneElementTypes, SceneElementType.Background))
				{
					CleanBackground();
				}
			}
			
			// Recover the scene data from other modules
			ResumeInitSceneInfos();
		}
		
		/// <summary>
		/// Takes local values of the roots only when they are present; a missing root keeps the
		/// last recorded values.
		/// </summary>
		protected virtual void RecordInitSceneInfos()
		{
			// Content
			if (mContentRootTrans != null)
			{
				mContentRootOriginPos = mContentRootTrans.localPosition;
				mContentRootOriginScale = mContentRootTrans.localScale;
			}
			
			// Background
			if (mBackgroundRootTrans != null)
			{
				mBackgroundRootOriginPos = mBackgroundRootTrans.localPosition;
				mBackgroundRootOriginScale = mBackgroundRootTrans.localScale;
			}
		}
		
		protected virtual void ResumeInitSceneInfos()
		{
			// Content
			if (mContentRootTrans != null)
			{
				mContentRootTrans.localPosition = mContentRootOriginPos;
				mContentRootTrans.localScale = mContentRootOriginScale;
			}
			
			// Background
			if (mBackgroundRootTrans != null)
			{
				mBackgroundRootTrans.localPosition = mBackgroundRootOriginPos;
				mBackgroundRootTrans.localScale = mBackgroundRootOriginScale;
			}
		}
		
		/// <summary>
		/// Each readiness check defers to the controller; overrides can add conditions of the
		/// scene.
		/// </summary>
		protected virtual bool IsSceneReadyForInitialization
		{
			get { return mMainController.IsReadyForSceneInit; }
		}
		
		protected virtual bool IsSceneReadyForPlay
		{
			get { return mMainController.IsReadyForScenePlay; }
		}
		
		protected virtual bool IsSceneReadyForExit
		{
			get { return mMainController.IsReadyForSceneExit; }
		}
		
		/// <summary>
		/// When true, background and content are neither rebuilt nor cleaned, and PlayEnd counts
		/// the scene as resumed at once.
		/// </summary>
		public bool IsSceneRetained { get; set; }
		/// <summary>
		/// Read by Update in SceneResume before the exit transitions start.
		/// </summary>
		public bool IsSceneResumed { get; protected set; }
		
		/// <summary>
		/// The base sets the flag before its first yield; an override can spread work over frames
		/// and set the flag last.
		/// </summary>
		protected virtual IEnumerator SceneResume()
		{
			IsSceneResumed = true;
			yield return null;
		}
		#endregion
		
		#region UI management
		/// <summary>
		/// Instantiates the UI prefab under the controller's UI root; without a prefab no UI is
		/// created, although the UI bit may still be owned.
		/// </summary>
		protected virtual void InitUI()
		{
			if (uiRootObjectPrefab != null)
			{
				if (ContainElementCategory(mOwnedSceneElementTypes, SceneElementType.UI))
				{
					GameObject instObj = TallenorGlobalDefs.AddChild(mMainController.SceneUIRootTrans.gameObject, uiRootObjectPrefab);
					if (instObj != null)
					{
						mUiRootTrans = instObj.transform;
					}
					else
					{
						Debug.LogWarning(this.GetType() + "->InitUI: instance ui root failed!");
					}
				}
			}
		}
		
		/// <summary>
		/// Destroys the UI instance and drops the UI bit from the owned set.
		/// </summary>
		protected virtual void CleanUI()
		{
			if (mUiRootTrans != null)
			{
				Destroy(mUiRootTrans.gameObject);
				mUiRootTrans = null;
			}
			
			mOwnedSceneElementTypes &= ~SceneElementType.UI;
		}
		
		/// <summary>
		/// Base transitions only set the flag and yield once; an override can animate first, and
		/// Update waits for the flag.
		/// </summary>
		protected virtual IEnumerator UITransition(bool pShow)
		{
			if (pShow)
			{
				mShowedSceneElementTypes |= SceneElementType.UI;
			}
			else
			{
				mHidedSceneElementTypes |= SceneElementType.UI;
			}
			
			yield return null;
		}
		#endregion
		
		#region Content management
		/// <summary>
		/// Empty hook for sub-classes that own content.
		/// </summary>
		protected virtual void InitContent()
		{}
		
		/// <summary>
		/// Dropping the bit from the owned set follows the same rule as CleanUI and
		/// CleanBackground.
		/// </summary>
		protected virtual void CleanContent()
		{
			mOwnedSceneElementTypes &= ~SceneElementType.Content;
		}
		
		protected virtual IEnumerator ContentTransition(bool pShow)
		{
			if (pShow)
			{
				mShowedSceneElementTypes |= SceneElementType.Content;
			}
			else
			{
				mHidedSceneElementTypes |= SceneElementType.Content;
			}
			
			yield return null;
		}
		#endregion

		#region Background management
		/// <summary>
		/// Fits the background root to the camera view at mBackgroundDistance and turns on its
		/// collider; the root is expected to carry a Collider.
		/// </summary>
		protected virtual void InitBackground()
		{
			TallenorGlobalDefs.AdjustTransformToFillCameraViewArea(mBackgroundRootTrans, mMainCamera, mBackgroundDistance, 0.5f);
			mBackgroundRootTrans.GetComponent<Collider>().enabled = true;
		}
		
		/// <summary>
		/// The root is null-checked here, unlike in InitBackground.
		/// </summary>
		protected virtual void CleanBackground()
		{
			if (mBackgroundRootTrans != null)
			{
				mBackgroundRootTrans.GetComponent<Collider>().enabled = false;
			}
			
			mOwnedSceneElementTypes &= ~SceneElementType.Background;
		}
		
		protected virtual IEnumerator BackgroundTransition(bool pShow)
		{
			if (pShow)
			{
				mShowedSceneElementTypes |= SceneElementType.Background;
			}
			else
			{
				mHidedSceneElementTypes |= SceneElementType.Background;
			}
			
			yield return null;
		}

		// Used to set the fixed distance for background displaying
		protected virtual void InitBackgroundDistance()
		{
			// A ray from the camera through the centre of the screen.
			Ray mouseRay = mMainCamera.ScreenPointToRay(new Vector3(mMainCamera.pixelWidth/2, mMainCamera.pixelHeight/2, 0));
			// The ray parameter at the content root's z plane, doubled. Example: ray origin z =
			// -10, direction z = 1, content z = 0 gives 10, so the distance is 20.
			mBackgroundDistance = (mContentRootTrans.position.z - mouseRay.origin.z) / mouseRay.direction.z * 2;
		}

		// Used to show white screen(no texture) when loading and wait some loading() call next time
		// return: UITexture 
		protected UITexture GenerateBackgroundUiTexture(Vector3 pScale, int pDepth = 0, GameObject pPrefab = null, string pTextureResName = null)
		{
			// A prefab passed by the caller takes precedence over the component's own background
			// prefab.
			GameObject backgroundPrefabObj = (pPrefab != null)? pPrefab : sceneBackgroundObjectPrefab;
			if (backgroundPrefabObj == null)
			{
				return null;
			}
			
			// Null is returned when there is no prefab, when instantiation fails, or when the
			// instance has no UITexture; in that last case the instance stays under the background
			// root.
			GameObject backgroundObj = TallenorGlobalDefs.AddChild(mBackgroundRootTrans.gameObject, backgroundPrefabObj);
			if (!backgroundObj)
			{
				return null;
			}
			
			backgroundObj.transform.localScale = pScale;
			
			UITexture uiTexture = backgroundObj.GetComponent<UITexture>();
			if (!uiTexture)
			{
				return null;
			}
			
			// The widget starts blank at 2x2 before pScale applies; a texture is loaded only when
			// a name is given.
			uiTexture.mainTexture = null;
			uiTexture.depth = pDepth;
			uiTexture.width = 2;
			uiTexture.height = 2;
			
			if (!string.IsNullOrEmpty(pTextureResName))
			{
				// A failed load leaves the blank texture in place, and the widget is still
				// returned.
				Texture textureRes = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<Texture>(pTextureResName);
				if (textureRes != null)
				{
					uiTexture.mainTexture = textureRes;
					TallenorGlobalDefs.NormalizeUITextureUVRect(uiTexture, false);
				}
			}

			return uiTexture;
		}
		#endregion

		#region Play
		/// <summary>
		/// Overrides that call base keep handler registration and the move to ScenePlay.
		/// </summary>
		protected virtual void PlayStart()
		{
			RegisterTouchEvents();
			mSceneStatus = SceneStatus.ScenePlay;
		}
		
		protected virtual void PlayUpdate()
		{}
		
		protected virtual void FixedPlayUpdate()
		{}
		
		/// <summary>
		/// Sub-classes call this to leave play. Unregistering uses the same mask as registering, so
		/// mValidGestureTypes must stay unchanged during play or handlers stay subscribed.
		/// </summary>
		protected virtual void PlayEnd()
		{
			UnregisterTouchEvents();
			mSceneStatus = SceneStatus.SceneResume;
			
			// A retained scene is resumed at once; otherwise the SceneResume coroutine sets the
			// flag.
			IsSceneResumed = IsSceneRetained;
			if (!IsSceneResumed)
			{
				StartCoroutine(SceneResume());
			}
		}
		#endregion

		#region Gesture
		/// <summary>
		/// Lets sub-classes fill the valid set and inferiority map, then inverts that map: each
		/// inferior gesture gets a bit set of the gestures that cancel it.
		/// </summary>
		private void InitSceneGestures()
		{
			InitSceneGestureTypes();
			
			InitSceneGestureMaps();
			
			mPriorityGestureMaps = new Dictionary<TallenorGestureType, TallenorGestureType>();
			// InitSceneGestureMaps must leave mInferiorityGestureMaps non-null; entries with a
			// null array are skipped.
			foreach (KeyValuePair<TallenorGestureType, TallenorGestureType[]> pair in mInferiorityGestureMaps)
			{
				TallenorGestureType gestureType = pair.Key;
				TallenorGestureType[] infGestureTypes = pair.Value;
				
				if (infGestureTypes != null)
				{
					foreach (TallenorGestureType infGestureType in infGestureTypes)
					{
						// A first occurrence adds the key with None; every occurrence then ORs in
						// the gesture that lists it.
						TallenorGestureType priGestureTypes = TallenorGestureType.None;
						if (mPriorityGestureMaps.ContainsKey(infGestureType))
						{
							priGestureTypes = mPriorityGestureMaps[infGestureType];
						}
						else
						{
							mPriorityGestureMaps.Add(infGestureType, priGestureTypes);
						}
						mPriorityGestureMaps[infGestureType] = priGestureTypes | gestureType;
					}
				}
			}
		}
		
		protected virtual void InitSceneGestureTypes()
		{
			mValidGestureTypes = TallenorGestureType.None;
		}
		
		protected virtual void InitSceneGestureMaps()
		{
			mInferiorityGestureMaps = new Dictionary<TallenorGestureType, TallenorGestureType[]>();
		}
		
		/// <summary>
		/// Refuses a gesture while any of its priority gestures is active; otherwise it marks it
		/// active and cancels its inferior gestures.
		/// </summary>
		private bool ActivateGesture(TallenorGestureType pGestureType)
		{
			if (HasActivedPriorityGestures(pGestureType))
			{
				return false;
			}
			
			mActiveGestureTypes |= pGestureType;
			
			// Example: with Pinch[Drag], starting a pinch during a drag clears Drag, so the drag's
			// later phases are dropped, and a new drag cannot start while Pinch is active.
			CancelMappedInferiorityrGestures(pGestureType);
			
			return true;
		}
		
		private void DeactivateGesture(TallenorGestureType pGestureType)
		{
			mActiveGestureTypes &= ~pGestureType;
		}
		
		/// <summary>
		/// True only if all bits of the argument are active.
		/// </summary>
		protected bool IsGestureActive(TallenorGestureType pGestureType)
		{
			return ((mActiveGestureTypes & pGestureType) == pGestureType);
		}
		
		private bool HasActivedPriorityGestures(TallenorGestureType pGestureType)
		{
			if (!mPriorityGestureMaps.ContainsKey(pGestureType))
			{
				return false;
			}
			
			return ((mPriorityGestureMaps[pGestureType] & mActiveGestureTypes) != TallenorGestureType.None);
		}
		
		/// <summary>
		/// Recurses only into gestures that were active and clears each bit before recursing, so it
		/// stops after at most one step per active bit.
		/// </summary>
		private void CancelMappedInferiorityrGestures(TallenorGestureType pGestureType)
		{
			if (!mInferiorityGestureMaps.ContainsKey(pGestureType))
			{
				return;
			}
			
			TallenorGestureType[] infGestureTypes = mInferiorityGestureMaps[pGestureType];
			if (infGestureTypes == null)
			{
				return;
			}
			
			foreach (TallenorGestureType pGt in infGestureTypes)
			{
				if ((mActiveGestureTypes & pGt) == pGt)
				{
					mActiveGestureTypes &= ~pGt;
					CancelMappedInferiorityrGestures(pGt);
				}
			}
		}
		
		/// <summary>
		/// Each valid gesture bit subscribes one handler on its recognizer; Down and Up use the
		/// finger events instead of OnGesture.
		/// </summary>
		private void RegisterTouchEvents()
		{
			if ((mValidGestureTypes & TallenorGestureType.Tap) == TallenorGestureType.Tap)
			{
				mMainController.GestureTapRecognizer.OnGesture += OnSceneTap;
			}
			if ((mValidGestureTypes & TallenorGestureType.Drag) == TallenorGestureType.Drag)
			{
				mMainController.GestureDragRecognizer.OnGesture += OnSceneDrag;
			}
			if ((mValidGestureTypes & TallenorGestureType.Pinch) == TallenorGestureType.Pinch)
			{
				mMainController.GesturePinchRecognizer.OnGesture += OnScenePinch;
			}
			if ((mValidGestureTypes & TallenorGestureType.Swipe) == TallenorGestureType.Swipe)
			{
				mMainController.GestureSwipeRecognizer.OnGesture += OnSceneSwipe;
			}

			if ((mValidGestureTypes & TallenorGestureType.TwoFingerDrag) == TallenorGestureType.TwoFingerDrag)
			{
				mMainController.GestureTwoFingerDragRecognizer.OnGesture += OnSceneTwoFingerDrag;
			}

			if ((mValidGestureTypes & TallenorGestureType.Down) == TallenorGestureType.Down)
			{
				mMainController.GestureFingerDownRecognizer.OnFingerDown += OnSceneFingerDown;
			}
			if ((mValidGestureTypes & TallenorGestureType.Up) == TallenorGestureType.Up)
			{
				mMainController.GestureFingerUpRecognizer.OnFingerUp += OnSceneFingerUp;
			}
			if ((mValidGestureTypes & TallenorGestureType.LongPress) == TallenorGestureType.LongPress)
			{
				mMainController.GestureLongPressRecognizer.OnGesture += OnSceneLongPress;
			}
		}
		
		/// <summary>
		/// Must test the same bits as RegisterTouchEvents so each handler added there is removed.
		/// </summary>
		private void UnregisterTouchEvents()
		{
			if ((mValidGestureTypes & TallenorGestureType.Tap) == TallenorGestureType.Tap)
			{
				mMainController.GestureTapRecognizer.OnGesture -= OnSceneTap;
			}
			if ((mValidGestureTypes & TallenorGestureType.Drag) == TallenorGestureType.Drag)
			{
				mMainController.GestureDragRecognizer.OnGesture -= OnSceneDrag;
			}
			if ((mValidGestureTypes & TallenorGestureType.Pinch) == TallenorGestureType.Pinch)
			{
				mMainController.GesturePinchRecognizer.OnGesture -= OnScenePinch;
			}
			if ((mValidGestureTypes & TallenorGestureType.Swipe) == TallenorGestureType.Swipe)
			{
				mMainController.GestureSwipeRecognizer.OnGesture -= OnSceneSwipe;
			}

			if ((mValidGestureTypes & TallenorGestureType.TwoFingerDrag) == TallenorGestureType.TwoFingerDrag)
			{
				mMainController.GestureTwoFingerDragRecognizer.OnGesture -= OnSceneTwoFingerDrag;
			}

			if ((mValidGestureTypes & TallenorGestureType.Down) == TallenorGestureType.Down)
			{
				mMainController.GestureFingerDownRecognizer.OnFingerDown -= OnSceneFingerDown;
			}
			if ((mValidGestureTypes & TallenorGestureType.Up) == TallenorGestureType.Up)
			{
				mMainController.GestureFingerUpRecognizer.OnFingerUp -= OnSceneFingerUp;
			}
			if ((mValidGestureTypes & TallenorGestureType.LongPress) == TallenorGestureType.LongPress)
			{
				mMainController.GestureLongPressRecognizer.OnGesture -= OnSceneLongPress;
			}
		}
		
		/// <summary>
		/// Touch is refused when the last UICamera hit found a collider, i.e. the touch landed on
		/// UI.
		/// </summary>
		protected virtual bool AllowSceneTouch
		{
			get
			{
				// Default: Can't touch the scene while a UI popup
				return (UICamera.lastHit.collider == null);
			}
		}
		
		/// <summary>
		/// One-shot gestures are active only while they are processed, so they block or cancel
		/// others only within this call.
		/// </summary>
		private void OnSceneTap(TapGesture pTapGesture)
		{
			if (!AllowSceneTouch)
			{
				return;
			}
			
			if (!ActivateGesture(TallenorGestureType.Tap))
			{
				return;
			}
			
			ProcessSceneTap(pTapGesture);
			DeactivateGesture(TallenorGestureType.Tap);
		}
		
		/// <summary>
		/// The AfterBase hook runs first; returning true skips the BeforeBase hook, whose return
		/// value is ignored.
		/// </summary>
		private void ProcessSceneTap(TapGesture pTapGesture)
		{
			if (ProcessSceneTapAfterBase(pTapGesture))
			{
				return;
			}
			
			ProcessSceneTapBeforeBase(pTapGesture);
		}
		
		protected virtual bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
		{
			return false;
		}
		
		protected virtual bool ProcessSceneTapBeforeBase(TapGesture pTapGesture)
		{
			return true;
		}
		
		/// <summary>
		/// Only Started checks the screen bounds, touch permission and priority; Updated and Ended
		/// reach the sub-class only while Drag is still active, so a drag cancelled by a higher
		/// gesture stops here. Any other phase is ignored.
		/// </summary>
		private void OnSceneDrag(DragGesture pDragGesture)
		{
			switch (pDragGesture.Phase)
			{
			case ContinuousGesturePhase.Started:
			{
				Rect screen = new Rect(0, 0, Screen.width, Screen.height);
				if (!screen.Contains(pDragGesture.Position))
				{
					break;
				}

				if (!AllowSceneTouch)
				{
					break;
				}
				
				if (!ActivateGesture(TallenorGestureType.Drag))
				{
					break;
				}
				
				ProcessSceneDrag(pDragGesture);
				break;
			}
				
			case ContinuousGesturePhase.Updated:
				if (IsGestureActive(TallenorGestureType.Drag))
				{	
					ProcessSceneDrag(pDragGesture);
				}
				break;
				
			case ContinuousGesturePhase.Ended:
				if (IsGestureActive(TallenorGestureType.Drag))
				{		
					ProcessSceneDrag(pDragGesture);
					DeactivateGesture(TallenorGestureType.Drag);
				}
				break;
			}
		}
		
		/// <summary>
		/// Same hook order as ProcessSceneTap.
		/// </summary>
		private void ProcessSceneDrag(DragGesture pDragGesture)
		{
			if (ProcessSceneDragAfterBase(pDragGesture))
			{
				return;
			}
			
			ProcessSceneDragBeforeBase(pDragGesture);
		}
		
		protected virtual bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
		{
			return false;
		}
		
		protected virtual bool ProcessSceneDragBeforeBase(DragGesture pDragGesture)
		{
			return true;
		}

		/// <summary>
		/// Same phase handling as OnSceneDrag, tracked under the TwoFingerDrag bit.
		/// </summary>
		private void OnSceneTwoFingerDrag(DragGesture pDragGesture)
		{
			switch (pDragGesture.Phase)
			{
			case ContinuousGesturePhase.Started:
			{
				Rect screen = new Rect(0, 0, Screen.width, Screen.height);
				if (!screen.Contains(pDragGesture.Position))
				{
					break;
				}
				
				if (!AllowSceneTouch)
				{
					break;
				}
				
				if (!ActivateGesture(TallenorGestureType.TwoFingerDrag))
				{
					break;
				}
				
				ProcessSceneTwoFingerDrag(pDragGesture);
				break;
			}
				
			case ContinuousGesturePhase.Updated:
				if (IsGestureActive(TallenorGestureType.TwoFingerDrag))
				{	
					ProcessSceneTwoFingerDrag(pDragGesture);
				}
				break;
				
			case ContinuousGesturePhase.Ended:
				if (IsGestureActive(TallenorGestureType.TwoFingerDrag))
				{		
					ProcessSceneTwoFingerDrag(pDragGesture);
					DeactivateGesture(TallenorGestureType.TwoFingerDrag);
				}
				break;
			}
		}
		
		private void ProcessSceneTwoFingerDrag(DragGesture pDragGesture)
		{
			if (ProcessSceneTwoFingerDragAfterBase(pDragGesture))
			{
				return;
			}
			
			ProcessSceneTwoFingerDragBeforeBase(pDragGesture);
		}
		
		protected virtual bool ProcessSceneTwoFingerDragAfterBase(DragGesture pDragGesture)
		{
			return false;
		}
		
		protected virtual bool ProcessSceneTwoFingerDragBeforeBase(DragGesture pDragGesture)
		{
			return true;
		}
		
		/// <summary>
		/// Same phase handling as OnSceneDrag, tracked under the Pinch bit.
		/// </summary>
		private void OnScenePinch(PinchGesture pPinchGesture)
		{
			switch (pPinchGesture.Phase)
			{
			case ContinuousGesturePhase.Started:
				{
					Rect screen = new Rect(0, 0, Screen.width, Screen.height);
					if (!screen.Contains(pPinchGesture.Position))
					{
						break;
					}

					if (!AllowSceneTouch)
					{
						break;
					}
					
					if (!ActivateGesture(TallenorGestureType.Pinch))
					{
						break;
					}
					
					ProcessScenePinch(pPinchGesture);
					break;
				}
				
			case ContinuousGesturePhase.Updated:
				if (IsGestureActive(TallenorGestureType.Pinch))
				{	
					ProcessScenePinch(pPinchGesture);
				}
				break;
				
			case ContinuousGesturePhase.Ended:
				if (IsGestureActive(TallenorGestureType.Pinch))
				{		
					ProcessScenePinch(pPinchGesture);
					DeactivateGesture(TallenorGestureType.Pinch);
				}
				break;
			}
		}
		
		private void ProcessScenePinch(PinchGesture pPinchGesture)
		{
			if (ProcessScenePinchAfterBase(pPinchGesture))
			{
				return;
			}
			
			ProcessScenePinchBeforeBase(pPinchGesture);
		}
		
		protected virtual bool ProcessScenePinchAfterBase(PinchGesture pPinchGesture)
		{
			return false;
		}
		
		protected virtual bool ProcessScenePinchBeforeBase(PinchGesture pPinchGesture)
		{
			return true;
		}
	
		/// <summary>
		/// Handled as a one-shot gesture, like a tap.
		/// </summary>
		private void OnSceneSwipe(SwipeGesture pSwipeGesture)
		{
			if (!AllowSceneTouch)
			{
				return;
			}
			
			if (!ActivateGesture(TallenorGestureType.Swipe))
			{
				return;
			}
			
			ProcessSceneSwipe(pSwipeGesture);
			DeactivateGesture(TallenorGestureType.Swipe);
		}
		
		private void ProcessSceneSwipe(SwipeGesture pSwipeGesture)
		{
			if (ProcessSceneSwipeAfterBase(pSwipeGesture))
			{
				return;
			}
			
			ProcessSceneSwipeBeforeBase(pSwipeGesture);
		}
		
		protected virtual bool ProcessSceneSwipeAfterBase(SwipeGesture pSwipeGesture)
		{
			return false;
		}
		
		protected virtual bool ProcessSceneSwipeBeforeBase(SwipeGesture pSwipeGesture)
		{
			return true;
		}

		/// <summary>
		/// Finger down, finger up and long press skip the gesture priority rules; only
		/// AllowSceneTouch is checked, and the hook's return value is ignored.
		/// </summary>
		private void OnSceneFingerDown(FingerDownEvent pDownEvent)
		{
			if (!AllowSceneTouch)
			{
				return;
			}
			
			ProcessSceneFingerDown(pDownEvent);
		}
		
		protected virtual bool ProcessSceneFingerDown(FingerDownEvent pDownEvent)
		{
			return false;
		}
		
		private void OnSceneFingerUp(FingerUpEvent pUpEvent)
		{
			if (!AllowSceneTouch)
			{
				return;
			}

			ProcessSceneFingerUp(pUpEvent);
		}
		
		protected virtual bool ProcessSceneFingerUp(FingerUpEvent pUpEvent)
		{
			return false;
		}
		
		private void OnSceneLongPress(LongPressGesture pLongPressGesture)
		{
			if (!AllowSceneTouch)
			{
				return;
			}

			ProcessSceneLongPress(pLongPressGesture);
		}
		
		protected virtual bool ProcessSceneLongPress(LongPressGesture pLongPressGesture)
		{
			return false;
		}
		#endregion
		
		#region BACK key
		/// <summary>
		/// The base returns false; overrides return their own result.
		/// </summary>
		public virtual bool ProcessBackEvent()
		{
			return false;
		}
		#endregion

		#region Music & Sound
		/// <summary>
		/// Enables or disables every UIPlaySound under the UI root, inactive ones included; without
		/// a UI instance nothing changes.
		/// </summary>
		public virtual void SwitchSceneSound(bool pEnabled)
		{
			if (mUiRootTrans != null)
			{
				UIPlaySound[] uiPlaySounds = mUiRootTrans.GetComponentsInChildren<UIPlaySound>(true);
				if (uiPlaySounds != null)
				{
					foreach (UIPlaySound uiPlaySound in uiPlaySounds)
					{
						uiPlaySound.enabled = pEnabled;
					}
				}
			}
		}
		#endregion
	}
}
