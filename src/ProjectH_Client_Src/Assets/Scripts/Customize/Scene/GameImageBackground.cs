/*
 * SceneImageBackground binds a UITexture to one node of a linked list of asset reference data and
 * fills the texture asynchronously. The constructor and SwitchLinkedAssetDataNode each start
 * LoadBackgroundTexture on the shared global helper, because this plain class cannot run
 * coroutines itself. The load waits until the asset is downloaded and then, if it has been neither
 * cleaned nor superseded, takes a use reference and assigns the texture. CleanBackground drops the
 * texture and releases that use reference. mLoadVersion lets a newer switch invalidate a load that
 * is still waiting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RenreRia.GlobalCommon;

internal class SceneImageBackground {
	#region - Instance Properties Methods -
	//////////////////////
	// Instance Methods //
	//////////////////////

	// 清除背景贴图数据
	public void CleanBackground() {
		// With no texture assigned, no use reference was taken, so the method returns without
		// releasing anything or setting mIsCleaned.
		if (mUiBackground.mainTexture == null) {
			return;
		}

		// 清除贴图实例的引用
		mUiBackground.mainTexture = null;

		// 减少贴图使用计数
		TallenorAssetRefData assetData = mLinkedAssetDataNode.Value;
		if (assetData != null) {
			// The release matches whichever kind of reference UpdateBackgroundTexture used.
			if (assetData is TallenorAssetBundleAssetRefData<Texture2D>) {
				((TallenorAssetBundleAssetRefData<Texture2D>)assetData).UnuseAsset();
			}
			else if (assetData is TallenorTextureRefData) {
				((TallenorTextureRefData)assetData).UnuseTexture();
			}

			// 清除关联的数据
			assetData.CleanAllUnusedDatas();
		}

		// This flag stops a load that is still waiting from assigning a texture after cleanup.
		mIsCleaned = true;
	}

	/////////////////////
	// ReadOnly Method //
	/////////////////////

	// 获取背景所属的UI
	public UITexture UiBackground {
		get {
			return mUiBackground;
		}
	}

	// 获取背景所链接的资源数据节点
	public LinkedListNode<TallenorAssetRefData> LinkedAssetDataNode {
		get {
			return mLinkedAssetDataNode;
		}
	}

	// 贴图是否已经更新
	public bool BackgroundIsUpdated {
		get {
			return mUiBackground.mainTexture != null;
		}
	}

	/////////////////////
	// Writable Method //
	/////////////////////

	// 切换链接的资源数据节点
	public void SwitchLinkedAssetDataNode(LinkedListNode<TallenorAssetRefData> pAssetDataNode) {
		// The same node means no reload happens. A null node cleans the background, and the new
		// load then exits at once.
		if (pAssetDataNode == mLinkedAssetDataNode) {
			return;
		}

		// 清理贴图资源
		CleanBackground();
		mIsCleaned = false;
		// The flag is reset so the new load can apply, and the version is bumped so older loads
		// are discarded. For example, if a load started at version 0 is still waiting when a
		// switch makes it 1, that load sees 0 ≠ 1 and skips the update.
		mLoadVersion++;

		// 切换链接的贴图资源
		mLinkedAssetDataNode = pAssetDataNode;
		TallenorGlobalDefs.ShareGlobalHelper.StartCoroutine(LoadBackgroundTexture());
	}
	#endregion /* Instance Properties Methods */
	
	#region - Constructors -
	////////////////////
	// Constructors //
	////////////////////

	public SceneImageBackground(UITexture pUiBackground, LinkedListNode<TallenorAssetRefData> pLinkedAssetDataNode) {
		mUiBackground = pUiBackground;
		mLinkedAssetDataNode = pLinkedAssetDataNode;
		mIsCleaned = false;
		TallenorGlobalDefs.ShareGlobalHelper.StartCoroutine(LoadBackgroundTexture());
	}
	#endregion /* Constructors */
	
	#region - Private Instance Methods -
	//////////////////////////
	// Instance Methods //
	/////////////////////////

	// 加载背景贴图
	private IEnumerator LoadBackgroundTexture() {
		// The version is captured before any yield, so it reflects the request that started this
		// load.
		int loadVersion = mLoadVersion;
		if (mLinkedAssetDataNode == null) {
			yield break;
		}

		TallenorAssetRefData assetData = mLinkedAssetDataNode.Value;
		if (assetData == null) {
			yield break;
		}
		// Polls once per frame. If the asset never finishes downloading, this coroutine never
		// finishes.
		while (!assetData.IsDownloaded) {
			yield return new WaitForEndOfFrame();
		}

		if (!mIsCleaned && loadVersion == mLoadVersion) {
			UpdateBackgroundTexture();
		}
		// Asset cleanup is requested even when the texture update was skipped.
		GameMainController.SharedController.RequestCleanAssets();
	}

	// 更新背景贴图
	private void UpdateBackgroundTexture() {
		Texture2D backgroundTexture = null;
		if (mLinkedAssetDataNode.Value is TallenorAssetBundleAssetRefData<Texture2D>) {
			backgroundTexture = ((TallenorAssetBundleAssetRefData<Texture2D>)mLinkedAssetDataNode.Value).UseAsset();
		}
		else if (mLinkedAssetDataNode.Value is TallenorTextureRefData) {
			backgroundTexture = ((TallenorTextureRefData)mLinkedAssetDataNode.Value).UseTexture();
		}

		if (backgroundTexture != null && mUiBackground != null) {
			mUiBackground.mainTexture = backgroundTexture;
			// The UI object is renamed after the texture it now shows.
			mUiBackground.name = backgroundTexture.name;
			TallenorGlobalDefs.NormalizeUITextureUVRect(mUiBackground, false);
		}
	}
	#endregion /* Private Instance Methods */
	
	#region - Instance Variables -
	////////////////////////
	// Instance Variables //
	////////////////////////

	// 背景所属的UI
	private UITexture mUiBackground;

	// 背景所链接的资源数据节点
	private LinkedListNode<TallenorAssetRefData> mLinkedAssetDataNode;

	// 标记背景是否已经被清除
	private bool mIsCleaned;

	// 当前加载请求的序号
	private int mLoadVersion;
	#endregion /* Instance Variables */
}
