/*
 * Runs the photo scene's background in two forms: a sideways-scrolling strip of image backgrounds
 * that loops over a ring of asset entries, and a live camera feed on a UITexture that can flip
 * between two camera devices. InitFirstImageBackground builds the ring and a hidden first
 * UITexture, and InitPreloadedImageBackground then lays out neighbours at fixed spacing on each
 * side. Drag, swipe and arrow input change a scrolled distance and a target distance. The
 * AutoAlignImageBackground coroutine eases one toward the other through MoveImagBackground, which
 * moves UITextures that pass an edge over to the far end and rebinds them to the next or previous
 * asset. SwitchCamera turns the camera texture edge-on while PrepareNextWebCamTexture starts the
 * other device, and shared flags keep coroutines from overlapping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RenreRia.GlobalCommon;
using RenreRia.DressOrganization;

/// <summary>
/// Plain class rather than a component, so every coroutine is started on
/// TallenorGlobalDefs.ShareGlobalHelper. The constructor only stores the prefab and root, and the
/// Init methods must run before the scroll or camera methods.
/// </summary>
class GamePhotoSceneBgController
{
	/// <summary>
	/// Only stored and returned through CurrBackgroundMode; nothing in this class branches on it.
	/// </summary>
	public enum BackgroundMode { Non, ImageMode, CameraMode, ModeSwitch };
	
	// backgroundMode
	private BackgroundMode mBackgroundMode;

	// scene background prefab
	private GameObject sceneBackgroundObjectPrefab;

	// scene background root transform
	private Transform mBackgroundRootTrans;

	// image background --
	private LinkedList<TallenorAssetRefData> mImageBackgroundAssetDatas;
	/// <summary>
	/// Kept in left-to-right x order: the current background plus up to
	/// imageBackgroundPreloadedMaxCountPreSide on each side. Nodes are moved between ends while
	/// scrolling, not destroyed.
	/// </summary>
	private LinkedList<SceneImageBackground> mShowedImageBackgrounds;
	/// <summary>
	/// The centred entry of mShowedImageBackgrounds; MoveImagBackground shifts it along the list
	/// each time the list rotates.
	/// </summary>
	private LinkedListNode<SceneImageBackground> mCurrImageBackgroundNode;
	private Transform mCurrImageBackgroundTrans;
	/// <summary>
	/// Backgrounds kept on each side of the current one; a negative value is clamped to 0. With 1,
	/// three UITextures exist in total.
	/// </summary>
	public int imageBackgroundPreloadedMaxCountPreSide = 1;
	/// <summary>
	/// Set to 2, the same as the width and height that GenerateBackgroundUITexture gives each
	/// UITexture, so neighbours sit edge to edge.
	/// </summary>
	private float mImageBackgroundSpacingX;
	/// <summary>
	/// Set by InitPreloadedImageBackground; a background moving past either limit is moved to the
	/// other end.
	/// </summary>
	private float mFirstImageBackgroundLimitPosX;
	private float mLastImageBackgroundLimitPosX;

	// camera background --
	public Shader backCameraShader;
	public Shader frontCameraShader;
	private WebCamTexture mCurrWebCamTexture;
	private WebCamTexture mNextWebCamTexture;
	/// <summary>
	/// Cleared and then set by PrepareNextWebCamTexture; SwitchCamera polls it.
	/// </summary>
	private bool mNextWebCameraTextureIsReady;
	/// <summary>
	/// Decides which device PrepareNextWebCamTexture opens next (the opposite one) and which shader
	/// and reversed flag apply.
	/// </summary>
	private bool mCurrIsForeCamera;
	/// <summary>
	/// Reset to Unknown so the next UpdateCameraBackgroundTextureDirection call applies the scale
	/// again.
	/// </summary>
	private ScreenOrientation mCurrScreenOrientation;
	private bool mCameraIsSwitching;
	private UITexture mCameraBackground;
	private Transform mCameraBackgroundTrans;

	// image background animation --
	private float mImageBackgroundScrollTotalTime;
	/// <summary>
	/// Scroll state in local x units: how far the strip has moved and where auto-align should stop.
	/// Both return to 0 once an alignment finishes, because the positions already hold the
	/// movement.
	/// </summary>
	private float mImageBackgroundScrolledTime;
	private float mImageBackgroundScrollTargetDistance;
	private float mImageBackgroundScrolledDistance;
	/// <summary>
	/// While false, AutoAlignImageBackground waits in its inner loop, so an active drag is not
	/// fought by the easing.
	/// </summary>
	private bool mAllowAutoAlignMove = true; 
	/// <summary>
	/// True while AutoAlignImageBackground runs; it blocks a second align coroutine and makes
	/// SwitchAlbumImage wait.
	/// </summary>
	private bool mImageBackgroundIsMoving;

	// album picture
	private bool mAlbumPictureIsProcessing;
	/// <summary>
	/// Played once for every background that MoveImagBackground moves to the other end.
	/// </summary>
	public AudioClip switchBackgroundAudio;
	/// <summary>
	/// Pending album texture passed from SetImage to SwitchAlbumImage, which clears it after use.
	/// </summary>
	private TallenorTextureRefData mAlbumTextureData;
	private bool mIsSwitchingAlbumTexture;
	
	//swip
	private bool mGestureCanSwipe = true;
	public GamePhotoSceneBgController(GameObject pSceneBackgroundObjectPrefab, Transform pBackgroundRootTrans)
	{
		this.sceneBackgroundObjectPrefab = pSceneBackgroundObjectPrefab;
		this.mBackgroundRootTrans = pBackgroundRootTrans;
	}
	
	/// <summary>
	/// Chooses the starting background and builds mImageBackgroundAssetDatas in the dictionary's
	/// enumeration order. When priority names exist, one of them picked at random decides the
	/// start; otherwise a random position does.
	/// </summary>
	public void InitFirstImageBackground()
	{
		Dictionary<string, TallenorAssetBundleAssetRefData<Texture2D>> imageBgAssetBundleDatas = TallenorDressAssetManager.SharedManager.BackgroundBundleDatas;
		
		string[] priorityNames = TallenorDressController.SharedController.DressPriorityBackgroundNames;
		string targetPriorityName = null;
		int randomIndex = 0;
		if (priorityNames != null && priorityNames.Length > 0) {
			// The int form of Random.Range excludes its maximum, so the index is always within the
			// array.
			targetPriorityName = priorityNames[UnityEngine.Random.Range(0, priorityNames.Length)];
		}
		if (targetPriorityName == null) {
			randomIndex = UnityEngine.Random.Range(0, imageBgAssetBundleDatas.Count);
		}
		LinkedListNode<TallenorAssetRefData> firstAssetDataNode = null;
		mImageBackgroundAssetDatas = new LinkedList<TallenorAssetRefData>();
		foreach (var assetDataItem in imageBgAssetBundleDatas) {
			LinkedListNode<TallenorAssetRefData> assetDataListNode = new LinkedListNode<TallenorAssetRefData>(assetDataItem.Value);
			mImageBackgroundAssetDatas.AddLast(assetDataListNode);
			if (targetPriorityName != null) {
				if (assetDataItem.Key == targetPriorityName) {
					firstAssetDataNode = assetDataListNode;
				}
			} else if (randomIndex == 0) {
				firstAssetDataNode = assetDataListNode;
				randomIndex--;
			} else {
				randomIndex--;
			}
		}
		
		// Depth 0 is used for the current background; neighbours built later get -1.
		SceneImageBackground firstImageBackground = GenerateImageBackground(sceneBackgroundObjectPrefab, firstAssetDataNode, 0, true);
		mCurrImageBackgroundNode = new LinkedListNode<SceneImageBackground>(firstImageBackground);
		mShowedImageBackgrounds = new LinkedList<SceneImageBackground>();
		mShowedImageBackgrounds.AddLast(mCurrImageBackgroundNode);
		mCurrImageBackgroundTrans = firstImageBackground.UiBackground.transform;
		// Stays hidden until InitPreloadedImageBackground normalizes its UV rect and shows it.
		mCurrImageBackgroundTrans.gameObject.SetActive(false);
		
		if (imageBackgroundPreloadedMaxCountPreSide < 0) {
			imageBackgroundPreloadedMaxCountPreSide = 0;
		}
		mImageBackgroundSpacingX = 2f;
	}
	
	/// <summary>
	/// Must follow InitFirstImageBackground. It shows the current background and builds the
	/// neighbours outward from it.
	/// </summary>
	public void InitPreloadedImageBackground()
	{
		TallenorGlobalDefs.NormalizeUITextureUVRect(mCurrImageBackgroundNode.Value.UiBackground, true); 
		mCurrImageBackgroundTrans.gameObject.SetActive(true);
		
		Vector3 backgroundLocalPos = mCurrImageBackgroundTrans.localPosition;
		// With the current x at 0, one per side and spacing 2, the neighbours sit at -2 and 2 and
		// the limits are -3.9995 and 3.9995. A move just short of a full spacing therefore
		// triggers the wrap, which leaves room for float error.
		mFirstImageBackgroundLimitPosX = backgroundLocalPos.x - mImageBackgroundSpacingX * (imageBackgroundPreloadedMaxCountPreSide + 1) + 0.0005f;
		mLastImageBackgroundLimitPosX = backgroundLocalPos.x + mImageBackgroundSpacingX * (imageBackgroundPreloadedMaxCountPreSide + 1) - 0.0005f;
		
		// Each pass prepends the asset before the current first one, so the left side continues
		// the ring backwards, one spacing further left each time.
		for (int i = 0; i < imageBackgroundPreloadedMaxCountPreSide; i++) {
			LinkedListNode<TallenorAssetRefData> prevAssetDataNode = GetPrevImageAssetDataNode(mShowedImageBackgrounds.First.Value.LinkedAssetDataNode);
			
			SceneImageBackground prevImageBackground = GenerateImageBackground(sceneBackgroundObjectPrefab, prevAssetDataNode, -1, true);
			backgroundLocalPos.x -= mImageBackgroundSpacingX;
			prevImageBackground.UiBackground.transform.localPosition = backgroundLocalPos;
			
			mShowedImageBackgrounds.AddFirst(new LinkedListNode<SceneImageBackground>(prevImageBackground));
		}
		
		// Start again from the current position before building the right side.
		backgroundLocalPos = mCurrImageBackgroundTrans.localPosition;
		for (int i = 0; i < imageBackgroundPreloadedMaxCountPreSide; i++) {
			LinkedListNode<TallenorAssetRefData> nextAssetDataNode = GetNextImageAssetDataNode(mShowedImageBackgrounds.Last.Value.LinkedAssetDataNode);
			
			SceneImageBackground nextImageBackground = GenerateImageBackground(sceneBackgroundObjectPrefab, nextAssetDataNode, -1, true);
			backgroundLocalPos.x += mImageBackgroundSpacingX;
			nextImageBackground.UiBackground.transform.localPosition = backgroundLocalPos;
			
			mShowedImageBackgrounds.AddLast(new LinkedListNode<SceneImageBackground>(nextImageBackground));
		}
		
		mImageBackgroundScrolledTime = 0f;
		mImageBackgroundScrollTargetDistance = 0f;
		mImageBackgroundScrolledDistance = 0f;
	}
	
	/// <summary>
	/// Destroys every neighbour but keeps the current node, hidden, as the only entry, so
	/// InitPreloadedImageBackground can rebuild around it.
	/// </summary>
	public void CleanPreloadedImageBackground()
	{
		if (mShowedImageBackgrounds != null) {
			LinkedListNode<SceneImageBackground> imageBackgroundListNode = mShowedImageBackgrounds.First;
			while (imageBackgroundListNode != null) {
				if (imageBackgroundListNode == mCurrImageBackgroundNode) { // dont clean the current image backgrond here
					imageBackgroundListNode = imageBackgroundListNode.Next;
					continue;
				}
				SceneImageBackground removingImageBackground = imageBackgroundListNode.Value;
				removingImageBackground.CleanBackground();
				if (removingImageBackground.UiBackground != null) {
					GameObject.Destroy(removingImageBackground.UiBackground.gameObject);
				}
				// The next node is read before Remove, because a removed LinkedListNode no longer
				// links to its neighbours.
				LinkedListNode<SceneImageBackground> removingImageBackgroundNode = imageBackgroundListNode;
				imageBackgroundListNode = imageBackgroundListNode.Next;
				mShowedImageBackgrounds.Remove(removingImageBackgroundNode);
			}
			mCurrImageBackgroundTrans.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Destroys every background, the current one included, and sets the list to null, which makes
	/// MoveImagBackground return at once.
	/// </summary>
	public void CleanImageBackground()
	{
		if (mShowedImageBackgrounds != null) {
			for (LinkedListNode<SceneImageBackground> imageBackgroundListNode = mShowedImageBackgrounds.First; 
			     imageBackgroundListNode != null; 
			     imageBackgroundListNode = imageBackgroundListNode.Next) {
				SceneImageBackground cleaningImageBackground = imageBackgroundListNode.Value;
				cleaningImageBackground.CleanBackground();
				if (cleaningImageBackground.UiBackground != null) {
					GameObject.Destroy(cleaningImageBackground.UiBackground.gameObject);
				}
			}
			mShowedImageBackgrounds.Clear();
			mShowedImageBackgrounds = null;
		}
	}
	
	/// <summary>
	/// Pairs a new UITexture with its asset node; the node is read back later as
	/// LinkedAssetDataNode by the neighbour lookups.
	/// </summary>
	private SceneImageBackground GenerateImageBackground(GameObject pPrefab ,LinkedListNode<TallenorAssetRefData> pAssetDataNode, int pDepth, bool pNormalizeScale)
	{
		UITexture wUiBackground = GenerateBackgroundUITexture(pPrefab, pDepth);

		SceneImageBackground wImageBackground = new SceneImageBackground(wUiBackground, pAssetDataNode);
		return wImageBackground;
	}

	/// <summary>
	/// Moves the whole strip by pDeltaPos, then moves any background that passed a limit to the far
	/// end. The while loops allow more than one move per call when the delta is large.
	/// </summary>
	private void MoveImagBackground(Vector3 pDeltaPos)
	{
		if (mShowedImageBackgrounds == null) {
			return;
		}

		for (LinkedListNode<SceneImageBackground> imageBackgroundListNode = mShowedImageBackgrounds.First; 
		     imageBackgroundListNode != null; 
		     imageBackgroundListNode = imageBackgroundListNode.Next) {
			imageBackgroundListNode.Value.UiBackground.transform.localPosition = 
				imageBackgroundListNode.Value.UiBackground.transform.localPosition + pDeltaPos;
		}
		
		Vector3 firstBackgroundLocalPos = mShowedImageBackgrounds.First.Value.UiBackground.transform.localPosition;
		while (firstBackgroundLocalPos.x < mFirstImageBackgroundLimitPosX) {
			
			if (switchBackgroundAudio != null) {
				NGUITools.PlaySound(switchBackgroundAudio);
			}
			
			// update showed background list, move the image background
			LinkedListNode<SceneImageBackground> switchingBackgroundNode = mShowedImageBackgrounds.First;
			mShowedImageBackgrounds.RemoveFirst();
			
			// With no neighbours the list is empty here, so the node is placed relative to itself.
			SceneImageBackground lastShowedImageBackground = (mShowedImageBackgrounds.Last != null) ? mShowedImageBackgrounds.Last.Value : switchingBackgroundNode.Value;
			Vector3 backgroundLocalPos = lastShowedImageBackground.UiBackground.transform.localPosition;
			backgroundLocalPos.x += mImageBackgroundSpacingX;
			
			// The moved background takes the asset after the last one on screen, which keeps the
			// ring order across the strip.
			switchingBackgroundNode.Value.SwitchLinkedAssetDataNode(GetNextImageAssetDataNode(lastShowedImageBackground.LinkedAssetDataNode));
			switchingBackgroundNode.Value.UiBackground.transform.localPosition = backgroundLocalPos;
			
			mShowedImageBackgrounds.AddLast(switchingBackgroundNode);
			
			// update CurrImageBackgroundNode
			if (mCurrImageBackgroundNode.Next != null) {
				mCurrImageBackgroundNode = mCurrImageBackgroundNode.Next;
				mCurrImageBackgroundTrans = mCurrImageBackgroundNode.Value.UiBackground.transform;
			}
			
			firstBackgroundLocalPos = mShowedImageBackgrounds.First.Value.UiBackground.transform.localPosition;
		}
		
		Vector3 lastBackgroundLocalPos = mShowedImageBackgrounds.Last.Value.UiBackground.transform.localPosition;
		// Mirror of the loop above for movement to the right: the last node goes to the front and
		// takes the previous asset.
		while (lastBackgroundLocalPos.x > mLastImageBackgroundLimitPosX) {
			
			if (switchBackgroundAudio != null) {
				NGUITools.PlaySound(switchBackgroundAudio);
			}
			
			LinkedListNode<SceneImageBackground> switchingBackgroundNode = mShowedImageBackgrounds.Last;
			mShowedImageBackgrounds.RemoveLast();
			
			SceneImageBackground firstShowedImageBackground = (mShowedImageBackgrounds.First != null) ? mShowedImageBackgrounds.First.Value : switchingBackgroundNode.Value;
			Vector3 backgroundLocalPos = firstShowedImageBackground.UiBackground.transform.localPosition;
			backgroundLocalPos.x -= mImageBackgroundSpacingX;
			
			switchingBackgroundNode.Value.SwitchLinkedAssetDataNode(GetPrevImageAssetDataNode(firstShowedImageBackground.LinkedAssetDataNode));
			switchingBackgroundNode.Value.UiBackground.transform.localPosition = backgroundLocalPos;
			
			mShowedImageBackgrounds.AddFirst(switchingBackgroundNode);
			
			// update CurrImageBackgroundNode
			if (mCurrImageBackgroundNode.Previous != null) {
				mCurrImageBackgroundNode = mCurrImageBackgroundNode.Previous;
				mCurrImageBackgroundTrans = mCurrImageBackgroundNode.Value.UiBackground.transform;
			}
			
			lastBackgroundLocalPos = mShowedImageBackgrounds.Last.Value.UiBackground.transform.localPosition;
		}
	}
	
	/// <summary>
	/// Wraps from the last entry to the first, which makes the asset list a ring. The node must
	/// belong to mImageBackgroundAssetDatas.
	/// </summary>
	private LinkedListNode<TallenorAssetRefData> GetNextImageAssetDataNode(LinkedListNode<TallenorAssetRefData> pAssetDataNode)
	{
		if (pAssetDataNode.Next == null) {
			return mImageBackgroundAssetDatas.First;
		} else {
			return pAssetDataNode.Next;
		}
	}
	
	/// <summary>
	/// Wraps from the first entry to the last.
	/// </summary>
	private LinkedListNode<TallenorAssetRefData> GetPrevImageAssetDataNode(LinkedListNode<TallenorAssetRefData> pAssetDataNode)
	{
		if (pAssetDataNode.Previous == null) {
			return mImageBackgroundAssetDatas.Last;
		} else {
			return pAssetDataNode.Previous;
		}
	}
	
	/// <summary>
	/// If this is called again while a switch is waiting, the running coroutine uses the newest
	/// texture, because it only reads mAlbumTextureData after the wait.
	/// </summary>
	public void SetImage(TallenorTextureRefData pTextureData)
	{
		if (pTextureData == null) {
			return;
		}
		
		mAlbumTextureData = pTextureData;
		
		TallenorGlobalDefs.ShareGlobalHelper.StartCoroutine(SwitchAlbumImage());
	}
	
	private IEnumerator SwitchAlbumImage()
	{
		if (mAlbumTextureData == null) {
			yield break;
		}
		
		if (mIsSwitchingAlbumTexture) {
			yield break;
		}
		else {
			mIsSwitchingAlbumTexture = true;
		}
		
		// Waits until auto-align ends so the list and current node do not change during the
		// rebinding.
		while (mImageBackgroundIsMoving) {
			yield return new WaitForEndOfFrame();
		}
		
		
		SceneImageBackground wShowedImageBackground = null;
		// The album entry is inserted right after the current asset and becomes current, so each
		// left neighbour moves forward one asset. For example, left assets Y,Z around current A
		// become Z,A around the new entry, and the right side stays in order.
		for (LinkedListNode<SceneImageBackground> wImageBackgroundListNode = mShowedImageBackgrounds.First;
		     wImageBackgroundListNode != mCurrImageBackgroundNode;
		     wImageBackgroundListNode = wImageBackgroundListNode.Next) {
			wShowedImageBackground = wImageBackgroundListNode.Value;
			wShowedImageBackground.SwitchLinkedAssetDataNode(GetNextImageAssetDataNode(wShowedImageBackground.LinkedAssetDataNode));
		}
		
		wShowedImageBackground = mCurrImageBackgroundNode.Value;
		LinkedListNode<TallenorAssetRefData> wAlbumTextureNode = new LinkedListNode<TallenorAssetRefData>((TallenorAssetRefData)mAlbumTextureData);
		mImageBackgroundAssetDatas.AddAfter(wShowedImageBackground.LinkedAssetDataNode, wAlbumTextureNode);
		wShowedImageBackground.SwitchLinkedAssetDataNode(wAlbumTextureNode);
		mAlbumTextureData = null;
		
		mIsSwitchingAlbumTexture = false;
	}
	
	/// <summary>
	/// Adds a prefab instance under the background root and returns its UITexture, or null if
	/// either is missing. The texture is cleared and sized 2 by 2 to match
	/// mImageBackgroundSpacingX.
	/// </summary>
	protected UITexture GenerateBackgroundUITexture(GameObject pPrefab, int pDepth)
	{
		GameObject go = TallenorGlobalDefs.AddChild(mBackgroundRootTrans.gameObject, pPrefab);

		if (!go)
			return null;
		
		UITexture background = go.GetComponent<UITexture>();
		if (!background)
			return null;
		
		background.mainTexture = null;
		background.depth = pDepth;
		background.width = 2;
		background.height = 2;

		return background;
	}
	
	/// <summary>
	/// Each press adds or subtracts one spacing to the target, so quick repeated presses add up. An
	/// align that is already running picks up the new target, because it reads these fields every
	/// frame.
	/// </summary>
	public void SelectNextImage(bool bNext) //for arrows
	{
		mImageBackgroundScrollTotalTime = 2f;
		mImageBackgroundScrolledTime = 0f;
		
		if (bNext) {
			mImageBackgroundScrollTargetDistance += mImageBackgroundSpacingX;
		} else {
			mImageBackgroundScrollTargetDistance -= mImageBackgroundSpacingX;
		}
		TallenorGlobalDefs.ShareGlobalHelper.StartCoroutine(AutoAlignImageBackground());
	}
	
	/// <summary>
	/// Creates the camera UITexture at depth 0. No device is opened here; SwitchCamera opens one.
	/// </summary>
	public void InitCameraBackground()
	{
		mCameraBackground = GenerateBackgroundUITexture(sceneBackgroundObjectPrefab, 0);
		mCameraBackgroundTrans = mCameraBackground.transform;
		mCurrWebCamTexture = null;
		mNextWebCamTexture = null;
		// True whenever a back device name exists, so the next SwitchCamera prepares the back
		// device.
		mCurrIsForeCamera = GamePluginManager.ShareManager.BackWebCamDeviceName != null;
		mCurrScreenOrientation = ScreenOrientation.Unknown;
	}
	
	/// <summary>
	/// Each WebCamTexture is stopped before it is destroyed, so the device is released.
	/// </summary>
	public void CleanCameraBackground()
	{
		if (mCameraBackground != null) {
			GameObject.Destroy(mCameraBackground.gameObject);
			mCameraBackground = null;
			mCameraBackgroundTrans = null;
		}
		if (mCurrWebCamTexture != null) {
			mCurrWebCamTexture.Stop();
			GameObject.Destroy(mCurrWebCamTexture);
			mCurrWebCamTexture = null;

		}
		if (mNextWebCamTexture != null) {
			mNextWebCamTexture.Stop();
			GameObject.Destroy(mNextWebCamTexture);
			mNextWebCamTexture = null;
		}
	}
	
	public bool CanSwitchCamera
	{
		get { 
			// Both device names must be non-empty.
			return (!string.IsNullOrEmpty(GamePluginManager.ShareManager.BackWebCamDeviceName))
					&& (!string.IsNullOrEmpty(GamePluginManager.ShareManager.ForeWebCamDeviceName));
		}
	}
	
	/// <summary>
	/// Turns the camera texture edge-on over the first half of pDuration, swaps to the other
	/// device, then turns it back over the second half. mCameraIsSwitching is true for the whole
	/// time.
	/// </summary>
	public IEnumerator SwitchCamera(float pDuration, bool pIsForced = false)
	{
		mCameraIsSwitching = true;
		
		// A forced call goes ahead even when only one device is named.
		if (CanSwitchCamera || pIsForced) {
			
			Vector3 startEulerAngle = Vector3.zero;
			Vector3 targetEulerAngle = Vector3.zero;
			Vector3 middleEulerAngle = Vector3.zero;
			middleEulerAngle.x = 90;
			
			// By default the fore camera turns from 180 through 90 to 0 and the back camera from 0
			// through 90 to 180; on iPhone the middle is -90 with the start and end swapped.
			if (mCurrIsForeCamera) {
				startEulerAngle.x = 180;
			} else {
				targetEulerAngle.x = 180;
			}
			
			if (Application.platform == RuntimePlatform.IPhonePlayer) 
			{
				if (mCurrIsForeCamera) 
				{
					startEulerAngle.x = 0;
					middleEulerAngle.x = -90;
					targetEulerAngle.x = 180;
				} 
				else 
				{
					startEulerAngle.x = 180;
					targetEulerAngle.x = 0;
					middleEulerAngle.x = -90;
				}
			}			
			
			// A forced call skips the first half-turn and does not stop the current texture.
			if (!pIsForced) {
				if (mCurrWebCamTexture != null) {
					mCurrWebCamTexture.Pause();
				}
			
				yield return TallenorGlobalDefs.ShareGlobalHelper.StartCoroutine(RotateBackground(mCameraBackgroundTrans, pDuration / 2f, startEulerAngle, middleEulerAngle));
				// Cleared while edge-on at the midpoint, so no stale frame shows during the second
				// half.
				mCameraBackground.mainTexture = null;

				if (mCurrWebCamTexture != null) {
					mCurrWebCamTexture.Stop();
					GameObject.Destroy(mCurrWebCamTexture);
					mCurrWebCamTexture = null;
				}
			}
			
			// Started as its own coroutine and polled through mNextWebCameraTextureIsReady rather
			// than yielded on.
			TallenorGlobalDefs.ShareGlobalHelper.StartCoroutine(PrepareNextWebCamTexture(!mCurrIsForeCamera));
			
			while (!mNextWebCameraTextureIsReady) {
				yield return new WaitForEndOfFrame();
			}
			
			if(mNextWebCamTexture)
			{
				Debug.Log("Switching webcamtexture rotationangle is:"+mNextWebCamTexture.videoRotationAngle+
				                  "Switching webcamtexture VerticallyMirrored is:"+mNextWebCamTexture.videoVerticallyMirrored);
			}
			
			mCurrIsForeCamera = !mCurrIsForeCamera;
			mCurrScreenOrientation = ScreenOrientation.Unknown;
			mCurrWebCamTexture = mNextWebCamTexture;
			// The shader follows the facing, and on iPhone the pairing is swapped.
			mCameraBackground.shader = mCurrIsForeCamera ? frontCameraShader : backCameraShader;
			if (Application.platform == RuntimePlatform.IPhonePlayer)  {
				mCameraBackground.shader = mCurrIsForeCamera ? backCameraShader : frontCameraShader;
			}
			
			// If no device was opened, mainTexture stays null and the second half-turn still runs.
			if (mCurrWebCamTexture != null) {
				mCameraBackground.mainTexture = mCurrWebCamTexture;
				TallenorGlobalDefs.NormalizeUITextureUVRect(mCameraBackground, true);
			}

			
			yield return TallenorGlobalDefs.ShareGlobalHelper.StartCoroutine(RotateBackground(mCameraBackgroundTrans, pDuration / 2f, middleEulerAngle, targetEulerAngle));
			
			if(mCurrWebCamTexture)
			{
				Debug.Log("After Switching webcamtexture rotationangle is:"+mCurrWebCamTexture.videoRotationAngle+
				                                  "After Switching webcamtexture VerticallyMirrored is:"+mCurrWebCamTexture.videoVerticallyMirrored);
			}
		}
		
		mCameraIsSwitching = false;
	}
	
	/// <summary>
	/// The requested size is the screen size times ScreenshotScaleRatio, at 12 frames per second.
	/// The ready flag is set even when no device name exists.
	/// </summary>
	private IEnumerator PrepareNextWebCamTexture(bool pIsForeCamera) {
		mNextWebCameraTextureIsReady = false;
		mNextWebCamTexture = null;
		
		string webCamDeviceName = pIsForeCamera? GamePluginManager.ShareManager.ForeWebCamDeviceName : GamePluginManager.ShareManager.BackWebCamDeviceName;
		if (!string.IsNullOrEmpty(webCamDeviceName)) {
			float screenshotScaleRatio = GamePluginManager.ShareManager.ScreenshotScaleRatio;
			int screenshotWidth = (int)(Screen.width * screenshotScaleRatio);
			int screenshotHeight = (int)(Screen.height * screenshotScaleRatio);
			int frameRate = 12;
			mNextWebCamTexture = new WebCamTexture(webCamDeviceName, screenshotWidth, screenshotHeight, frameRate);
			Debug.LogWarning("WebCamTexture: fore-" + webCamDeviceName + "(" + pIsForeCamera + "), (" + screenshotWidth + ", " + screenshotHeight + "), fps-" + frameRate);
		}
		
		if (mNextWebCamTexture != null) {
			mNextWebCamTexture.Play();
			// Before the first frame arrives, WebCamTexture reports a small placeholder size, so
			// this waits for real dimensions.
			while (mNextWebCamTexture.width < 64 || mNextWebCamTexture.height < 64) {
				yield return new WaitForEndOfFrame();
			}
		}
		
		mNextWebCameraTextureIsReady = true;

	}
	
	/// <summary>
	/// Each frame lerps from the already-updated angle by time over pDuration, which gives an
	/// ease-out. It ends exactly on pToEulerAngle, and only x is interpolated.
	/// </summary>
	public IEnumerator RotateBackground(Transform pBackgroundTrans, float pDuration, Vector3 pFromEulerAngle, Vector3 pToEulerAngle)
	{
		pBackgroundTrans.localEulerAngles = pFromEulerAngle;
		float time = 0f;
		while (time < pDuration) {
			yield return new WaitForEndOfFrame();
			time += Time.deltaTime;
			pFromEulerAngle.x = Mathf.LerpAngle(pFromEulerAngle.x, pToEulerAngle.x, time / pDuration);
			pBackgroundTrans.localEulerAngles = pFromEulerAngle;
		}
		pBackgroundTrans.localEulerAngles = pToEulerAngle;
	}
	
	public void UpdateCameraBackgroundTextureDirection()
	{
		if (mCameraBackground == null) {
			return;
		}
		
		// Works only when the screen orientation has changed since the last call or since a reset
		// to Unknown.
		if (mCurrScreenOrientation == Screen.orientation) {
			return;
		}
		
		mCurrScreenOrientation = Screen.orientation;
		UnityEngine.Debug.Log("DeviceOrientation: " + Input.deviceOrientation + ", ScreenOrientation: " + Screen.orientation);
		
		Vector3 bkgScale = mCameraBackground.transform.localScale;
		// LandscapeRight flips both axes, which is a 180 degree turn; other orientations keep the
		// axes positive.
		if(mCurrScreenOrientation == ScreenOrientation.LandscapeRight)
		{
			bkgScale.x = -(Mathf.Abs(bkgScale.x));
			bkgScale.y = -(Mathf.Abs(bkgScale.y));
		}
		else
		{
			bkgScale.x = (Mathf.Abs(bkgScale.x));
			bkgScale.y = (Mathf.Abs(bkgScale.y));
		}
		
		// A device marked reversed flips both axes again; for example, LandscapeRight with a
		// reversed camera ends positive.
		if ((mCurrIsForeCamera && GamePluginManager.ShareManager.FrontFacingCameraIsReversed)
			|| (!mCurrIsForeCamera && GamePluginManager.ShareManager.BackFacingCameraIsReversed))
		{
			bkgScale.x = -bkgScale.x;
			bkgScale.y = -bkgScale.y;
		}
		
		mCameraBackground.transform.localScale = bkgScale;
		
		if(mCurrWebCamTexture)
		{
			UnityEngine.Debug.Log("Rotation webcamtexture rotationangle is:"+mCurrWebCamTexture.videoRotationAngle+
			                "Rotation webcamtexture VerticallyMirrored is:"+mCurrWebCamTexture.videoVerticallyMirrored);
		}
	}

	//swipe
	public void OnGestureStartDrag() {
		// Pauses any running auto-align so the finger moves the strip directly.
		mAllowAutoAlignMove = false;
		//set swipe is allowed
		mGestureCanSwipe = true;
		mImageBackgroundScrolledTime = 0f;
		mImageBackgroundScrollTotalTime = 2f;
	}

	/// <summary>
	/// The strip follows the finger, and the scrolled distance is kept within half a spacing of the
	/// nearest slot. For example, a drag of 1.2 becomes -0.8, so alignment then moves the strip 0.8
	/// further and it settles one slot over.
	/// </summary>
	public void OnGestureDraging(Vector3 pHitPointOffset) {

		mImageBackgroundScrolledDistance += pHitPointOffset.x;
		
		MoveImagBackground(pHitPointOffset);
		
		if (mImageBackgroundScrolledDistance >= mImageBackgroundSpacingX / 2f) {
			mImageBackgroundScrolledDistance -= mImageBackgroundSpacingX;
			//background is seriously moved, swipe is not allowed
			mGestureCanSwipe = false;
		}
		else if (mImageBackgroundScrolledDistance <= -mImageBackgroundSpacingX / 2f) {
			mImageBackgroundScrolledDistance += mImageBackgroundSpacingX;
			//background is seriously moved, swipe is not allowed
			mGestureCanSwipe = false;
		}
	}

	/// <summary>
	/// Resumes the paused align, or starts one, easing the remaining distance toward the target.
	/// </summary>
	public void OnGestureEndDrag() {
		mAllowAutoAlignMove = true;
		TallenorGlobalDefs.ShareGlobalHelper.StartCoroutine(AutoAlignImageBackground());
	}

	/// <summary>
	/// Left adds one spacing to the scrolled distance; any other direction subtracts one. Alignment
	/// then moves the strip back by that amount, one slot over.
	/// </summary>
	public void OnGestureSwip(Camera pMainCamera, SwipeGesture pSwipeGesture)
	{
		if (!mGestureCanSwipe) {//swipe is not allowed
			mGestureCanSwipe = true;
			return;
		}
		
		if (pSwipeGesture.Direction == FingerGestures.SwipeDirection.Left) {
			mImageBackgroundScrolledDistance += mImageBackgroundSpacingX;
		} else {
			mImageBackgroundScrolledDistance -= mImageBackgroundSpacingX;
		}
		
		mImageBackgroundScrolledTime = 0f;
		mImageBackgroundScrollTotalTime = 2f;

		TallenorGlobalDefs.ShareGlobalHelper.StartCoroutine(AutoAlignImageBackground());
	}
	
	/// <summary>
	/// Eases the strip toward the target over mImageBackgroundScrollTotalTime. The start point
	/// moves every frame, so steps shrink as it nears the target, and once the time ratio reaches
	/// 1, Lerp returns the target exactly and the loop ends.
	/// </summary>
	private IEnumerator AutoAlignImageBackground()
	{
		if (mImageBackgroundIsMoving) {
			yield break;
		}
		mImageBackgroundIsMoving = true;
		while (!Mathf.Approximately(mImageBackgroundScrolledDistance, mImageBackgroundScrollTargetDistance)) {
			while (!mAllowAutoAlignMove)
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForEndOfFrame();
			mImageBackgroundScrolledTime += Time.deltaTime;
			float wMovedDistance = Mathf.Lerp(mImageBackgroundScrolledDistance, mImageBackgroundScrollTargetDistance, mImageBackgroundScrolledTime / mImageBackgroundScrollTotalTime);
			// Snaps the last tiny gap to the target.
			if (Mathf.Abs(mImageBackgroundScrollTargetDistance - mImageBackgroundScrolledDistance) < 1e-06f) {
				wMovedDistance = mImageBackgroundScrollTargetDistance;
			}
			Vector3 wMoveDeltaPos = new Vector3(wMovedDistance - mImageBackgroundScrolledDistance, 0, 0);
			mImageBackgroundScrolledDistance = wMovedDistance;
			MoveImagBackground(wMoveDeltaPos);
		}
		// Positions already hold the movement, so all four values return to 0 and the next gesture
		// starts from a clean origin.
		mImageBackgroundIsMoving = false;
		mImageBackgroundScrolledTime = 0f;
		mImageBackgroundScrollTotalTime = 0f;
		mImageBackgroundScrolledDistance = 0f;
		mImageBackgroundScrollTargetDistance = 0f;
	}
	
	/// <summary>
	/// Only stored and returned here; this class does not read it.
	/// </summary>
	public bool AlbumPictureIsProcessing
	{
		get { return mAlbumPictureIsProcessing; }
		set { mAlbumPictureIsProcessing = value; }
	}
	
	public Transform CurrImageBackgroundTrans {
		get { return mCurrImageBackgroundTrans; }
	}
	
	public Transform CurrCameraBackgroundTrans {
		get { return mCameraBackgroundTrans; }
	}
	
	public BackgroundMode CurrBackgroundMode {
		get { return mBackgroundMode; }
		set { mBackgroundMode = value; }
	}
	
	public bool BackgroundImageIsUpdated {
		// Reads the current background's own update flag, so the current node must exist.
		get { return mCurrImageBackgroundNode.Value.BackgroundIsUpdated; }
	}
	
	public bool ImageBackgroundIsMoving{
		get {return mImageBackgroundIsMoving;}
	}
	
	public bool CameraIsSwitching {
		get { return mCameraIsSwitching; }
	}
}
