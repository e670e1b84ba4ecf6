/*
 * Keeps what each character wears and puts it on in two steps: public Prepare calls only stage
 * added or removed style items and a skin to switch to on the current character, and
 * UpdateStyleItems, UpdateDressSkin or the basic-dress coroutine later apply them. Applying
 * instantiates item models under the character, binds their skinned renderers to its bones by
 * name, and takes and gives back uses of models, materials and textures from each item's pack
 * bundle data. Callers must first run PrepareDressDatas and wait for AllsDressDataPrepareIsReady,
 * then call SetDressCharacter, stage changes, and poll AllWillAddedStyleItemsIsReady and
 * AllWillSwitchSkinItemsIsReady before applying. Suit completion, effects, idle and dress
 * animations and the reward-unlocked items saved in PlayerPrefs follow from the worn set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RenreRia.GlobalCommon;


namespace RenreRia.DressOrganization
{
	/// <summary>
	/// Puts the dress of TallenorDressAssetManager on a character: prepares the packs, keeps what each character wears,
	/// applies added, removed and switched style/skin items on the character's bones, suits and their effect, idle animation.
	/// </summary>
	public class TallenorDressController
	{
		/// <summary>
		/// What one character wears.
		/// </summary>
		private class DressCharacterData {
			/// <summary>
			/// Key of this data in mCharacterDatas; item models are parented under it and take its
			/// layer.
			/// </summary>
			public Transform characterTrans;
			/// <summary>
			/// Set by name in SetDressCharacter; while it is null the bone map stays empty and item
			/// renderers keep their own bones.
			/// </summary>
			public Transform rootBoneTrans;
			/// <summary>
			/// Bone name to transform under the root bone; with duplicate names the first one met
			/// in a depth-first walk is kept.
			/// </summary>
			public Dictionary<string, Transform> bones = new Dictionary<string, Transform>();

			/// <summary>
			/// Worn items by item name; suit checks, skin switches and refreshes all walk this map.
			/// </summary>
			public Dictionary<string, TallenorDressStyleCategoryItemData> dressedStyleItems = new Dictionary<string, TallenorDressStyleCategoryItemData>();
			/// <summary>
			/// The instantiated model of each worn item; additional items never get an entry here.
			/// </summary>
			public Dictionary<string, GameObject> dressedStyleItemObjects = new Dictionary<string, GameObject>();
			/// <summary>
			/// Texture names the item currently holds a use on, so they can be given back when its
			/// material or skin changes or it is taken off.
			/// </summary>
			public Dictionary<string, List<string>> dressedStyleItemTextures = new Dictionary<string, List<string>>();
			/// <summary>
			/// For a model item its first skinned renderer, for an additional item the renderer of
			/// the item it goes on; the current character's map is also exposed as
			/// mDressedSytleItemLinkedRenderers.
			/// </summary>
			public Dictionary<string, SkinnedMeshRenderer> linkedRenderers = new Dictionary<string, SkinnedMeshRenderer>();
			/// <summary>
			/// Suit names found complete by the last UpdateSuits, compared with the next result to
			/// detect a newly completed suit.
			/// </summary>
			public HashSet<string> completedSuits = new HashSet<string>();

			/// <summary>
			/// Staged additions by item name; cleared after each apply, whether each item was
			/// dressed or not.
			/// </summary>
			public Dictionary<string, TallenorDressStyleCategoryItemData> willAddedStyleItems = new Dictionary<string, TallenorDressStyleCategoryItemData>();
			/// <summary>
			/// Staged removals; only names already worn are put here.
			/// </summary>
			public HashSet<string> willRemovedStyleItems = new HashSet<string>();

			public TallenorDressSkinCategoryItemData skinItemData;
			/// <summary>
			/// Skin waiting to be applied; null when nothing is pending or the staged skin is the
			/// one already worn.
			/// </summary>
			public TallenorDressSkinCategoryItemData willSwitchSkinItemData;

			/// <summary>
			/// Null when no skin is worn; texture names and skin material properties are chosen by
			/// this name.
			/// </summary>
			public string SkinName {
				get {
					return skinItemData == null ? null : skinItemData.SkinItemInfo.name;
				}
			}
		}

		/// <summary>
		/// The reward-unlocked model item names are stored under this key as one string joined by
		/// '|'.
		/// </summary>
		private const string RewardUnlockedItemsPrefsKey = "dress_reward_unlocked_items";

		/// <summary>
		/// Created on first access of SharedController; the private constructor keeps every caller
		/// on this one instance.
		/// </summary>
		private static TallenorDressController mSharedController = null;
		private TallenorDressController()
		{
			// The asset manager is read once here, so every later lookup goes through the same
			// manager.
			mAssetManager = TallenorDressAssetManager.SharedManager;
			mCharacterDatas = new Dictionary<Transform, DressCharacterData>();
			mDressedSytleItemLinkedRenderers = new Dictionary<string, SkinnedMeshRenderer>();
		}
		public static TallenorDressController SharedController {
			get {
				if (mSharedController == null) {
					mSharedController = new TallenorDressController ();
				}
				return mSharedController;
			}
		}

		private TallenorDressAssetManager mAssetManager;
		/// <summary>
		/// Every character ever set and not cleaned, so switching back to one finds what it still
		/// wears.
		/// </summary>
		private Dictionary<Transform, DressCharacterData> mCharacterDatas;
		/// <summary>
		/// The character that the public calls act on; null before the first SetDressCharacter and
		/// after cleaning it.
		/// </summary>
		private DressCharacterData mCurrCharacterData;

		/// <summary>
		/// Renderers of the current character's dressed style items, by style item name.
		/// </summary>
		public Dictionary<string, SkinnedMeshRenderer> mDressedSytleItemLinkedRenderers;

		/// <summary>
		/// Particle effect played on the main character when a suit is complete or a dressed item shines.
		/// </summary>
		public ParticleSystem MainCharacterSuitEffect { get; set; }

		/// <summary>
		/// No sound with the dress effects.
		/// </summary>
		public bool DressSoundEffectDisabled { get; set; }

		#region dress datas preparation
		/// <summary>
		/// Guards PrepareDressDatas so the preparation coroutine starts once; it is never reset.
		/// </summary>
		private bool mDressDataPrepareIsStarted = false;
		/// <summary>
		/// Set only after the pack relationships are made; the dress methods return early until
		/// then.
		/// </summary>
		private bool mAllsDressDataPrepareIsReady = false;
		public bool AllsDressDataPrepareIsReady {
			get {
				return mAllsDressDataPrepareIsReady;
			}
		}

		/// <summary>
		/// Starts loading the global info and every pack, then links them together.
		/// </summary>
		public void PrepareDressDatas() {
			if (mDressDataPrepareIsStarted) {
				return;
			}
			mDressDataPrepareIsStarted = true;
			// This class is not a component, so the coroutine runs on the shared global helper.
			TallenorGlobalDefs.ShareGlobalHelper.StartCoroutine(PrepareDressDatasProgress());
		}

		private IEnumerator PrepareDressDatasProgress() {
			// The pack progress values are read only after the global info is there.
			while (! mAssetManager.GlobalDataIsReady) {
				yield return null;
			}
			while (true) {
				// each getter starts its downloads, so all of them are asked every frame
				bool tStyleReady = mAssetManager.StylePackDatasProgress >= 1.0f;
				bool tSkinReady = mAssetManager.SkinPackDatasProgress >= 1.0f;
				bool tSlotReady = mAssetManager.SlotPackDatasProgress >= 1.0f;
				bool tModelReady = mAssetManager.ModelPackDatasProgress >= 1.0f;
				// All four pack kinds must reach 1 in the same frame before moving on.
				if (tStyleReady && tSkinReady && tSlotReady && tModelReady) {
					break;
				}
				yield return null;
			}
			// Linking happens once all packs are in; the UI category datas return null until then.
			mAssetManager.CreatePackDataRelationships();
			mAllsDressDataPrepareIsReady = true;
		}
		#endregion

		#region dress character
		/// <summary>
		/// Makes the given character the one that the next calls dress; its bones are found under the root bone.
		/// </summary>
		public void SetDressCharacter(Transform pCharacterTrans, string pRootBoneName) {
			// A null character is ignored and the current character stays as it was.
			if (pCharacterTrans == null) {
				return;
			}
			DressCharacterData tCharacterData = null;
			// A character seen before keeps its data, so what it wears survives switching away and
			// back.
			if (! mCharacterDatas.TryGetValue(pCharacterTrans, out tCharacterData)) {
				tCharacterData = new DressCharacterData();
				tCharacterData.characterTrans = pCharacterTrans;
				mCharacterDatas.Add(pCharacterTrans, tCharacterData);
			}
			// The search runs only while no root bone is known, so a later call with another bone
			// name does not change a found root, and a failed search is tried again next call.
			if (tCharacterData.rootBoneTrans == null) {
				tCharacterData.rootBoneTrans = FindChildRecursively(pCharacterTrans, pRootBoneName);
				tCharacterData.bones.Clear();
				if (tCharacterData.rootBoneTrans != null) {
					CollectBones(tCharacterData.rootBoneTrans, tCharacterData.bones);
				} else {
					Debug.LogWarning(this.GetType() + "->SetDressCharacter: can NOT find root bone [" + pRootBoneName + "] in [" + pCharacterTrans.name + "]!");
				}
			}
			// On the first call the old data is null, which MarkSuitsDressed ignores.
			if (mCurrCharacterData != tCharacterData) {
				// suit datas are shared, they follow the current character
				MarkSuitsDressed(mCurrCharacterData, false);
				MarkSuitsDressed(tCharacterData, true);
			}
			mCurrCharacterData = tCharacterData;
			// The field refers to the character's own map, so later dressing on this character
			// shows through it.
			mDressedSytleItemLinkedRenderers = tCharacterData.linkedRenderers;
		}

		/// <summary>
		/// Takes everything off the given character and forgets it.
		/// </summary>
		public void CleanDressCharacter(Transform pCharacterTrans) {
			// Unknown or null characters are ignored.
			if (pCharacterTrans == null) {
				return;
			}
			DressCharacterData tCharacterData = null;
			if (! mCharacterDatas.TryGetValue(pCharacterTrans, out tCharacterData)) {
				return;
			}
			// The keys are copied because RemoveDressedStyleItem takes entries out of the map
			// being walked.
			foreach (var tItemName in new List<string>(tCharacterData.dressedStyleItems.Keys)) {
				RemoveDressedStyleItem(tCharacterData, tItemName);
			}
			if (tCharacterData.skinItemData != null) {
				// Every style item use of this skin is cleared, not only those of this character.
				tCharacterData.skinItemData.usedByStyleItems.Clear();
			}
			mCharacterDatas.Remove(pCharacterTrans);
			if (mCurrCharacterData == tCharacterData) {
				mCurrCharacterData = null;
				// A new empty map keeps readers of the field away from the forgotten character's
				// renderers.
				mDressedSytleItemLinkedRenderers = new Dictionary<string, SkinnedMeshRenderer>();
			}
		}

		/// <summary>
		/// Depth-first search in child order that also checks the given transform itself; null when
		/// no transform has the name.
		/// </summary>
		private static Transform FindChildRecursively(Transform pParent, string pName) {
			if (pParent.name == pName) {
				return pParent;
			}
			foreach (Transform tChild in pParent) {
				var tFound = FindChildRecursively(tChild, pName);
				if (tFound != null) {
					return tFound;
				}
			}
			return null;
		}

		/// <summary>
		/// Records the bone and every descendant; a name already present keeps its first transform.
		/// </summary>
		private static void CollectBones(Transform pBone, Dictionary<string, Transform> pBones) {
			if (! pBones.ContainsKey(pBone.name)) {
				pBones.Add(pBone.name, pBone);
			}
			foreach (Transform tChild in pBone) {
				CollectBones(tChild, pBones);
			}
		}

		/// <summary>
		/// Walks up the parents, so a transform counts as inside itself.
		/// </summary>
		private static bool IsSameOrChildOf(Transform pTrans, Transform pParent) {
			while (pTrans != null) {
				if (pTrans == pParent) {
					return true;
				}
				pTrans = pTrans.parent;
			}
			return false;
		}
		#endregion

		#region basic & random dress
		/// <summary>
		/// Cleared when basic dressing starts and set when its coroutine has applied everything.
		/// </summary>
		private bool mAllBasicDressPrepareIsReady = false;
		public bool AllBasicDressPrepareIsReady {
			get {
				return mAllBasicDressPrepareIsReady;
			}
		}

		/// <summary>
		/// Dresses the current character with a random basic item of each category and a random basic skin.
		/// </summary>
		public void PrepareBasicDress() {
			// Does nothing before the pack data is ready or without a current character.
			if (mCurrCharacterData == null || ! mAllsDressDataPrepareIsReady) {
				return;
			}
			mAllBasicDressPrepareIsReady = false;
			var tSkinItemData = mAssetManager.DressRandomInitSkinItemData;
			// With no skin yet there are no worn items to retexture, so the skin is set directly
			// and only the icons change.
			if (mCurrCharacterData.skinItemData == null) {
				// nothing is worn yet: the skin goes on with the items
				mCurrCharacterData.skinItemData = tSkinItemData;
				UpdateSkinIcons(null, tSkinItemData);
			} else {
				PrepareSwitchSkin(tSkinItemData);
			}
			// Basic only: the random category items are not mixed in.
			PrepareRandomStyleItems(true);
			// The coroutine gets this character's data, so a later SetDressCharacter does not
			// redirect it.
			TallenorGlobalDefs.ShareGlobalHelper.StartCoroutine(PrepareBasicDressProgress(mCurrCharacterData));
		}

		private IEnumerator PrepareBasicDressProgress(DressCharacterData pCharacterData) {
			// Waits until both the staged items and the staged skin are loaded or failed.
			while (! WillAddedStyleItemsIsReady(pCharacterData) || ! WillSwitchSkinItemsIsReady(pCharacterData)) {
				yield return null;
			}
			// The skin goes first so the new items are dressed with its textures.
			ApplyWillSwitchSkin(pCharacterData);
			// No dress effect, and the sound flag passed is true, so basic dressing is silent.
			ApplyWillChangedStyleItems(pCharacterData, false, true);
			PlayCharacterIdleAnimation(pCharacterData);
			mAllBasicDressPrepareIsReady = true;
		}

		/// <summary>
		/// Prepares a random dress for the current character: one item of each category, the basic one or,
		/// with the category's optional probability, any item of it.
		/// </summary>
		public void PrepareRandomStyleItems(bool pBasicOnly) {
			if (mCurrCharacterData == null || ! mAllsDressDataPrepareIsReady) {
				return;
			}
			// Item name to basic item; optional picks below replace entries of this map.
			var tRandomItemDatas = mAssetManager.DressRandomInitStyleItemDatas;
			// Only style tabs are looked at; the skin tab has no categories.
			if (! pBasicOnly && mAssetManager.DressUICategoryDatas != null) {
				foreach (var tUICategoryData in mAssetManager.DressUICategoryDatas.Values) {
					if (! (tUICategoryData is TallenorUIDressStyleCategoryData)) {
						continue;
					}
					foreach (var tCategory in tUICategoryData.Categories) {
						var tCategoryData = mAssetManager.StyleCategoryData(tCategory);
						if (tCategoryData == null || tCategoryData.ItemDatas.Count == 0) {
							continue;
						}
						// The probability may be a fraction or a percentage: values above 1 are
						// divided by 100, so 30 becomes 0.3 while 0.3 stays 0.3; then a random
						// value of 0.25 picks an optional item and 0.4 keeps the basic one.
						float tProbability = tCategoryData.Info.optionalProbability > 1.0f ? tCategoryData.Info.optionalProbability / 100.0f : tCategoryData.Info.optionalProbability;
						if (UnityEngine.Random.value >= tProbability) {
							continue;
						}
						var tCandidates = new List<TallenorDressStyleCategoryItemData>();
						foreach (var tItemData in tCategoryData.ItemDatas.Values) {
							var tStyleItemData = tItemData as TallenorDressStyleCategoryItemData;
							// Only items with a linked model that are not in a hidden model pack
							// can be picked.
							if (tStyleItemData != null && tStyleItemData.linkedModelItemInfo != null && ! mAssetManager.DressModelPackIsHidden(tStyleItemData.StyleItemInfo.modelPack)) {
								tCandidates.Add(tStyleItemData);
							}
						}
						// With no candidate the category keeps its basic item.
						if (tCandidates.Count == 0) {
							continue;
						}
						// the optional item takes the place of the category's basic one
						foreach (var tBasicPair in new List<KeyValuePair<string, TallenorDressStyleCategoryItemData>>(tRandomItemDatas)) {
							if (tBasicPair.Value.StyleItemInfo.category == tCategory) {
								tRandomItemDatas.Remove(tBasicPair.Key);
							}
						}
						// Random.Range with integers excludes the upper bound, so every candidate
						// index is possible.
						var tChosen = tCandidates[UnityEngine.Random.Range(0, tCandidates.Count)];
						// Keyed by item name like the basic entries, so the staging below treats
						// both alike.
						tRandomItemDatas[tChosen.itemInfo.name] = tChosen;
					}
				}
			}
			// Makes sure a skin is set before the items are staged.
			if (mCurrCharacterData.skinItemData == null) {
				mCurrCharacterData.skinItemData = mAssetManager.DressRandomInitSkinItemData;
			}
			foreach (var tItemPair in tRandomItemDatas) {
				// Items without model info are skipped rather than staged.
				if (tItemPair.Value.linkedModelItemInfo == null) {
					continue;
				}
				PrepareAddStyleItem(tItemPair.Key, tItemPair.Value);
			}
		}
		#endregion

		#region style items
		/// <summary>
		/// Dressed style item of the current character by name, or null.
		/// </summary>
		public TallenorDressStyleCategoryItemData CurrStyleItemData(string pItemName) {
			// Null for a missing character, an empty name or an item that is not worn.
			if (mCurrCharacterData == null || string.IsNullOrEmpty(pItemName)) {
				return null;
			}
			TallenorDressStyleCategoryItemData tItemData = null;
			mCurrCharacterData.dressedStyleItems.TryGetValue(pItemName, out tItemData);
			return tItemData;
		}

		/// <summary>
		/// Dressed style item of the current character that the given object (or one of its parents) shows.
		/// </summary>
		public TallenorDressStyleCategoryItemData GetDressStyleCategoryItemData(GameObject pObject) {
			if (mCurrCharacterData == null || pObject == null) {
				return null;
			}
			// Model hierarchies are checked first, so a tap on a renderer that an additional item
			// also uses returns the model item.
			foreach (var tObjectPair in mCurrCharacterData.dressedStyleItemObjects) {
				if (tObjectPair.Value != null && IsSameOrChildOf(pObject.transform, tObjectPair.Value.transform)) {
					return CurrStyleItemData(tObjectPair.Key);
				}
			}
			// Covers renderers that are not under a worn item's model.
			foreach (var tRendererPair in mCurrCharacterData.linkedRenderers) {
				if (tRendererPair.Value != null && tRendererPair.Value.gameObject == pObject) {
					return CurrStyleItemData(tRendererPair.Key);
				}
			}
			return null;
		}

		public bool StyleItemIsDressed(string pItemName) {
			return mCurrCharacterData != null && mCurrCharacterData.dressedStyleItems.ContainsKey(pItemName);
		}

		/// <summary>
		/// Staging an add cancels a staged removal of the same name; an item already worn is then
		/// left as it is, otherwise the newest staged data for that name wins.
		/// </summary>
		public void PrepareAddStyleItem(string pItemName, TallenorDressStyleCategoryItemData pItemData) {
			if (mCurrCharacterData == null || pItemData == null) {
				return;
			}
			mCurrCharacterData.willRemovedStyleItems.Remove(pItemName);
			if (mCurrCharacterData.dressedStyleItems.ContainsKey(pItemName)) {
				return;
			}
			mCurrCharacterData.willAddedStyleItems[pItemName] = pItemData;
		}

		/// <summary>
		/// Cancels a staged add and stages a removal only when the item is worn.
		/// </summary>
		public void PrepareRemoveStyleItem(string pItemName, TallenorDressStyleCategoryItemData pItemData) {
			if (mCurrCharacterData == null) {
				return;
			}
			mCurrCharacterData.willAddedStyleItems.Remove(pItemName);
			if (mCurrCharacterData.dressedStyleItems.ContainsKey(pItemName)) {
				mCurrCharacterData.willRemovedStyleItems.Add(pItemName);
			}
		}

		/// <summary>
		/// Prepares taking off every dressed item of the UI category's style categories.
		/// </summary>
		public void PrepareRemoveStyleItemsByUICategory(TallenorUIDressCategoryData pUICategoryData) {
			if (mCurrCharacterData == null || pUICategoryData == null) {
				return;
			}
			// Categories are compared by their names.
			var tCategories = new HashSet<string>(pUICategoryData.Categories);
			// PrepareRemoveStyleItem changes only the staged sets, so the worn map can be walked
			// directly.
			foreach (var tItemPair in mCurrCharacterData.dressedStyleItems) {
				if (tCategories.Contains(tItemPair.Value.StyleItemInfo.category)) {
					PrepareRemoveStyleItem(tItemPair.Key, tItemPair.Value);
				}
			}
			// Copied because staged adds of these categories are removed while walking.
			foreach (var tItemPair in new List<KeyValuePair<string, TallenorDressStyleCategoryItemData>>(mCurrCharacterData.willAddedStyleItems)) {
				if (tCategories.Contains(tItemPair.Value.StyleItemInfo.category)) {
					mCurrCharacterData.willAddedStyleItems.Remove(tItemPair.Key);
				}
			}
		}

		/// <summary>
		/// True when every item waiting to be added is loaded (or failed to load).
		/// </summary>
		public bool AllWillAddedStyleItemsIsReady {
			get {
				return WillAddedStyleItemsIsReady(mCurrCharacterData);
			}
		}

		/// <summary>
		/// With no character nothing waits. A pending skin's name is used because the item textures
		/// to load depend on the skin they will be worn with.
		/// </summary>
		private bool WillAddedStyleItemsIsReady(DressCharacterData pCharacterData) {
			if (pCharacterData == null) {
				return true;
			}
			string tSkinName = pCharacterData.willSwitchSkinItemData != null ? pCharacterData.willSwitchSkinItemData.SkinItemInfo.name : pCharacterData.SkinName;
			bool tAllReady = true;
			// Every staged item is checked; one unready item makes the result false.
			foreach (var tItemData in pCharacterData.willAddedStyleItems.Values) {
				if (! StyleItemIsReadyOrFailed(tItemData, tSkinName)) {
					tAllReady = false;
				}
			}
			return tAllReady;
		}

		private bool StyleItemIsReadyOrFailed(TallenorDressStyleCategoryItemData pItemData, string pSkinName) {
			// An item with missing links can never load, so it counts as done instead of holding
			// the wait forever.
			if (pItemData.linkedModelPackBundleData == null || pItemData.linkedModelItemInfo == null || pItemData.linkedAssetItemInfo == null) {
				return true;
			}
			return mAssetManager.StyleItemIsReady(pItemData, pSkinName) || StyleItemLoadFailed(pItemData, pSkinName);
		}

		private bool StyleItemLoadFailed(TallenorDressStyleCategoryItemData pItemData, string pSkinName) {
			if (pItemData.linkedModelPackBundleData == null || pItemData.linkedModelItemInfo == null || pItemData.linkedAssetItemInfo == null) {
				return true;
			}
			// Besides the model pack bundle, a texture, the material or the model counts as failed
			// only when it is already among the loaded bundle datas with a download error; one
			// that has not started yet is not a failure.
			if (pItemData.linkedModelPackBundleData.IsDownLoadError) {
				return true;
			}
			foreach (var tTextureName in mAssetManager.StyleItemMaterialTextureNames(pItemData.linkedModelItemInfo.materialInfo, pSkinName)) {
				TallenorAssetBundleAssetRefData<Texture> tTextureData = null;
				if (mAssetManager.LoadedTextureBundleDatas.TryGetValue(tTextureName, out tTextureData) && tTextureData.IsDownLoadError) {
					return true;
				}
			}
			TallenorAssetBundleAssetRefData<Material> tMaterialData = null;
			if (mAssetManager.LoadedMaterialBundleDatas.TryGetValue(pItemData.linkedModelItemInfo.materialInfo.shaderName, out tMaterialData) && tMaterialData.IsDownLoadError) {
				return true;
			}
			TallenorAssetBundleAssetRefData<TallenorDressModelHolder> tModelData = null;
			if (mAssetManager.LoadedModelBundleDatas.TryGetValue(pItemData.linkedAssetItemInfo.name, out tModelData) && tModelData.IsDownLoadError) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Applies the prepared changes on the current character.
		/// </summary>
		/// <param name="pShowDressedEffect">play the light/suit effect, the sound and the dress animation for newly dressed items</param>
		/// <param name="pRefreshDressed">re-show and re-dress the items already worn (a scene may have hidden or recolored them)</param>
		/// <param name="pStopDressedEffects">stop the effects still playing (scenes that are not about dressing)</param>
		/// <param name="pSilent">no sound at all</param>
		public void UpdateStyleItems(bool pShowDressedEffect = true, bool pRefreshDressed = true, bool pStopDressedEffects = false, bool pSilent = false) {
			// Without a current character nothing is applied and the staged sets stay.
			if (mCurrCharacterData == null) {
				return;
			}
			// Worn items are restored before the staged changes so newly applied items are not
			// refreshed twice.
			if (pRefreshDressed) {
				RefreshDressedStyleItems(mCurrCharacterData);
			}
			// Sound is off when the caller asks for silence or dress sound is disabled for good.
			var tAddedItems = ApplyWillChangedStyleItems(mCurrCharacterData, pShowDressedEffect, pSilent || DressSoundEffectDisabled);
			// Only the last newly dressed item picks the dress animation.
			if (pShowDressedEffect && tAddedItems.Count > 0) {
				PlayDressedAnimation(mCurrCharacterData, tAddedItems[tAddedItems.Count - 1]);
			}
			if (pStopDressedEffects && MainCharacterSuitEffect != null) {
				MainCharacterSuitEffect.Stop();
			}
		}

		// returns the newly dressed items
		private List<TallenorDressStyleCategoryItemData> ApplyWillChangedStyleItems(DressCharacterData pCharacterData, bool pShowDressedEffect, bool pSilent) {
			var tAddedItems = new List<TallenorDressStyleCategoryItemData>();
			// Removals go first, so the slots they free are empty when the additions check
			// compatibility.
			foreach (var tItemName in pCharacterData.willRemovedStyleItems) {
				RemoveDressedStyleItem(pCharacterData, tItemName);
			}
			pCharacterData.willRemovedStyleItems.Clear();

			foreach (var tItemPair in pCharacterData.willAddedStyleItems) {
				var tItemData = tItemPair.Value;
				// Uses the worn skin at apply time, so a staged skin switch must be applied before
				// this for the item to get the new skin's textures.
				if (StyleItemLoadFailed(tItemData, pCharacterData.SkinName)) {
					Debug.LogWarning(this.GetType() + "->UpdateStyleItems: style item [" + tItemPair.Key + "] can NOT be loaded!");
					continue;
				}
				// take off what the new item can not be worn with
				foreach (var tDressedPair in new List<KeyValuePair<string, TallenorDressStyleCategoryItemData>>(pCharacterData.dressedStyleItems)) {
					if (! SlotsAreCompatible(tItemData, tDressedPair.Value)) {
						RemoveDressedStyleItem(pCharacterData, tDressedPair.Key);
					}
				}
				// An item whose model can not be dressed is not counted as added.
				if (AddDressedStyleItem(pCharacterData, tItemPair.Key, tItemData)) {
					tAddedItems.Add(tItemData);
				}
			}
			// Failed or skipped items are dropped with the rest; they have to be staged again.
			pCharacterData.willAddedStyleItems.Clear();

			// Suits are checked once, after every removal and addition.
			UpdateSuits(pCharacterData, pShowDressedEffect, pSilent);
			if (pShowDressedEffect && tAddedItems.Count > 0) {
				ShowDressedEffect(tAddedItems[tAddedItems.Count - 1], pSilent);
			}
			return tAddedItems;
		}

		/// <summary>
		/// Without slot info on either item they clash only within one category: two items of the
		/// same category can not be worn together, items of different categories can.
		/// </summary>
		private static bool SlotsAreCompatible(TallenorDressStyleCategoryItemData pItemData, TallenorDressStyleCategoryItemData pOtherItemData) {
			if (pItemData.linkedSlotItemInfo == null || pOtherItemData.linkedSlotItemInfo == null) {
				return pItemData.StyleItemInfo.category != pOtherItemData.StyleItemInfo.category;
			}
			return pItemData.linkedSlotItemInfo.IsCompatible(pOtherItemData.linkedSlotItemInfo);
		}

		/// <summary>
		/// The item is entered before its model is dressed and taken out again if dressing fails,
		/// so on failure nothing of it stays recorded.
		/// </summary>
		private bool AddDressedStyleItem(DressCharacterData pCharacterData, string pItemName, TallenorDressStyleCategoryItemData pItemData) {
			if (pCharacterData.dressedStyleItems.ContainsKey(pItemName)) {
				return false;
			}
			pCharacterData.dressedStyleItems.Add(pItemName, pItemData);
			if (! DressStyleItemModel(pCharacterData, pItemName, pItemData)) {
				pCharacterData.dressedStyleItems.Remove(pItemName);
				return false;
			}
			// The skin keeps track of the items that use it, and a switch moves these uses to the
			// new skin.
			if (pCharacterData.skinItemData != null) {
				pCharacterData.skinItemData.UseByStyleItem(pItemName, pItemData);
			}
			// Suit flags and icon selection are shared, so only the current character may change
			// them.
			if (pCharacterData == mCurrCharacterData) {
				pItemData.LinkedSuitsDressed(true);
				if (pItemData.linkedUiIconItem != null) {
					pItemData.linkedUiIconItem.Selected = true;
				}
			}
			return true;
		}

		private void RemoveDressedStyleItem(DressCharacterData pCharacterData, string pItemName) {
			TallenorDressStyleCategoryItemData tItemData = null;
			if (! pCharacterData.dressedStyleItems.TryGetValue(pItemName, out tItemData)) {
				return;
			}
			// The model and textures are given back before the entry goes, while the item data is
			// still at hand.
			UndressStyleItemModel(pCharacterData, pItemName, tItemData);
			pCharacterData.dressedStyleItems.Remove(pItemName);
			if (pCharacterData.skinItemData != null) {
				pCharacterData.skinItemData.UnuseByStyleItem(pItemName);
			}
			if (pCharacterData == mCurrCharacterData) {
				tItemData.LinkedSuitsDressed(false);
				if (tItemData.linkedUiIconItem != null) {
					tItemData.linkedUiIconItem.Selected = false;
				}
			}
		}

		private void RefreshDressedStyleItems(DressCharacterData pCharacterData) {
			foreach (var tItemPair in new List<KeyValuePair<string, TallenorDressStyleCategoryItemData>>(pCharacterData.dressedStyleItems)) {
				GameObject tItemObject = null;
				pCharacterData.dressedStyleItemObjects.TryGetValue(tItemPair.Key, out tItemObject);
				// A model item whose object is missing is dressed again from its holder;
				// additional items never have an object, so they only get their material back.
				if (tItemObject == null && ! tItemPair.Value.linkedAssetItemInfo.isAdditional) {
					// destroyed by a scene: dress it again
					UndressStyleItemModel(pCharacterData, tItemPair.Key, tItemPair.Value);
					DressStyleItemModel(pCharacterData, tItemPair.Key, tItemPair.Value);
					continue;
				}
				if (tItemObject != null) {
					// The object and each renderer's object are turned back on, since a scene may
					// have hidden either.
					tItemObject.SetActive(true);
					foreach (var tRenderer in tItemObject.GetComponentsInChildren<SkinnedMeshRenderer>(true)) {
						tRenderer.gameObject.SetActive(true);
					}
				}
				// Reapplies the skin's textures and properties, undoing any recolor.
				ApplyStyleItemMaterial(pCharacterData, tItemPair.Key, tItemPair.Value);
			}
		}
		#endregion

		#region models & materials
		private bool DressStyleItemModel(DressCharacterData pCharacterData, string pItemName, TallenorDressStyleCategoryItemData pItemData) {
			var tAssetInfo = pItemData.linkedAssetItemInfo;
			if (tAssetInfo.isAdditional) {
				// an additional item has no model: it dresses the renderer of the item its asset is linked to
				var tLinkedRenderer = LinkedAssetRenderer(pCharacterData, tAssetInfo.linkedAsset);
				if (tLinkedRenderer == null) {
					Debug.LogWarning(this.GetType() + "->DressStyleItemModel: additional item [" + pItemName + "] has no dressed asset [" + tAssetInfo.linkedAsset + "] to go on!");
					return false;
				}
				// The additional item shares that renderer, and its material properties are
				// written on top of the other item's.
				pCharacterData.linkedRenderers[pItemName] = tLinkedRenderer;
				ApplyStyleItemMaterial(pCharacterData, pItemName, pItemData);
				return true;
			}

			// UseModel takes a use on the model; on failure the use is given back when a holder
			// came back without a model.
			var tModelHolder = pItemData.linkedModelPackBundleData.UseModel(tAssetInfo.name);
			if (tModelHolder == null || tModelHolder.model == null) {
				if (tModelHolder != null) {
					pItemData.linkedModelPackBundleData.UnuseModel(tAssetInfo.name);
				}
				Debug.LogWarning(this.GetType() + "->DressStyleItemModel: model [" + tAssetInfo.name + "] of [" + pItemName + "] is NOT loaded!");
				return false;
			}
			var tItemObject = UnityEngine.Object.Instantiate(tModelHolder.model) as GameObject;
			tItemObject.name = tModelHolder.model.name;
			var tItemTrans = tItemObject.transform;
			// Parented with a zero local transform so the model lines up with the character's
			// bones.
			tItemTrans.parent = pCharacterData.characterTrans;
			tItemTrans.localPosition = Vector3.zero;
			tItemTrans.localRotation = Quaternion.identity;
			tItemTrans.localScale = Vector3.one;
			tItemObject.layer = pCharacterData.characterTrans.gameObject.layer;

			// bind the model on the character's bones
			var tRenderers = tItemObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
			foreach (var tRenderer in tRenderers) {
				// Each bone name of the holder maps to the character's bone of that name, or to
				// the root bone when missing; with names Spine and Tail on a character without
				// Tail, the second slot gets the root bone.
				if (tModelHolder.boneNames != null && pCharacterData.rootBoneTrans != null) {
					var tBones = new Transform[tModelHolder.boneNames.Length];
					for (int tIndex = 0; tIndex < tBones.Length; tIndex++) {
						Transform tBone = null;
						if (! pCharacterData.bones.TryGetValue(tModelHolder.boneNames[tIndex], out tBone)) {
							tBone = pCharacterData.rootBoneTrans;
						}
						tBones[tIndex] = tBone;
					}
					tRenderer.bones = tBones;
					tRenderer.rootBone = pCharacterData.rootBoneTrans;
				}
			}
			pCharacterData.dressedStyleItemObjects[pItemName] = tItemObject;
			// The first renderer is the one additional items go on and the one exposed through
			// linkedRenderers.
			if (tRenderers.Length > 0) {
				pCharacterData.linkedRenderers[pItemName] = tRenderers[0];
			}

			// the material is shared by every item of a shader, so each item gets its own copy
			var tSharedMaterial = pItemData.linkedModelPackBundleData.UseMaterial(pItemData.linkedModelItemInfo.materialInfo.shaderName);
			// Without a shared material the renderers keep the model's own one.
			if (tSharedMaterial != null) {
				foreach (var tRenderer in tRenderers) {
					// The copy lets skin textures and colors differ between items of the same
					// shader.
					tRenderer.material = new Material(tSharedMaterial);
				}
			}
			ApplyStyleItemMaterial(pCharacterData, pItemName, pItemData);
			return true;
		}

		private void UndressStyleItemModel(DressCharacterData pCharacterData, string pItemName, TallenorDressStyleCategoryItemData pItemData) {
			// Textures are given back first, whether the item is a model or an additional item.
			UnuseStyleItemTextures(pCharacterData, pItemName, pItemData);
			GameObject tItemObject = null;
			// Material and model uses are given back only when the item had an object entry, which
			// additional items never have.
			if (pCharacterData.dressedStyleItemObjects.TryGetValue(pItemName, out tItemObject)) {
				if (tItemObject != null) {
					UnityEngine.Object.Destroy(tItemObject);
				}
				pCharacterData.dressedStyleItemObjects.Remove(pItemName);
				pItemData.linkedModelPackBundleData.UnuseMaterial(pItemData.linkedModelItemInfo.materialInfo.shaderName);
				pItemData.linkedModelPackBundleData.UnuseModel(pItemData.linkedAssetItemInfo.name);
			}
			pCharacterData.linkedRenderers.Remove(pItemName);
			// An additional item had written over another item's renderer, so that item's material
			// is applied again.
			if (pItemData.linkedAssetItemInfo.isAdditional) {
				// give the linked item back its own look
				foreach (var tDressedPair in pCharacterData.dressedStyleItems) {
					if (tDressedPair.Key != pItemName && tDressedPair.Value.linkedAssetItemInfo.name == pItemData.linkedAssetItemInfo.linkedAsset) {
						ApplyStyleItemMaterial(pCharacterData, tDressedPair.Key, tDressedPair.Value);
					}
				}
			}
		}

		/// <summary>
		/// The first worn model item whose asset has the given name and has a recorded renderer;
		/// additional items are never returned.
		/// </summary>
		private SkinnedMeshRenderer LinkedAssetRenderer(DressCharacterData pCharacterData, string pAssetName) {
			foreach (var tDressedPair in pCharacterData.dressedStyleItems) {
				SkinnedMeshRenderer tRenderer = null;
				if (tDressedPair.Value.linkedAssetItemInfo.name == pAssetName && ! tDressedPair.Value.linkedAssetItemInfo.isAdditional
					&& pCharacterData.linkedRenderers.TryGetValue(tDressedPair.Key, out tRenderer)) {
					return tRenderer;
				}
			}
			return null;
		}

		// sets the common and the current skin's properties on the item's renderers
		private void ApplyStyleItemMaterial(DressCharacterData pCharacterData, string pItemName, TallenorDressStyleCategoryItemData pItemData) {
			var tMaterialInfo = pItemData.linkedModelItemInfo.materialInfo;
			var tRenderers = new List<SkinnedMeshRenderer>();
			GameObject tItemObject = null;
			// A model item's own renderers, otherwise the recorded renderer, which for an
			// additional item belongs to another item.
			if (pCharacterData.dressedStyleItemObjects.TryGetValue(pItemName, out tItemObject) && tItemObject != null) {
				tRenderers.AddRange(tItemObject.GetComponentsInChildren<SkinnedMeshRenderer>(true));
			} else {
				SkinnedMeshRenderer tLinkedRenderer = null;
				if (pCharacterData.linkedRenderers.TryGetValue(pItemName, out tLinkedRenderer) && tLinkedRenderer != null) {
					tRenderers.Add(tLinkedRenderer);
				}
			}
			// With no renderer no textures are taken, so the item's recorded textures stay as they
			// were.
			if (tRenderers.Count == 0) {
				return;
			}

			// textures are ref-counted: take the new ones before giving the old ones back
			var tOldTextures = pCharacterData.dressedStyleItemTextures.ContainsKey(pItemName) ? pCharacterData.dressedStyleItemTextures[pItemName] : null;
			var tNewTextures = mAssetManager.StyleItemMaterialTextureNames(tMaterialInfo, pCharacterData.SkinName);
			var tTextures = new Dictionary<string, Texture>();
			foreach (var tTextureName in tNewTextures) {
				// A texture named twice is taken once, matching the single release per name later.
				if (! tTextures.ContainsKey(tTextureName)) {
					tTextures.Add(tTextureName, pItemData.linkedModelPackBundleData.UseTexture(tTextureName));
				}
			}
			if (tOldTextures != null) {
				foreach (var tTextureName in tOldTextures) {
					pItemData.linkedModelPackBundleData.UnuseTexture(tTextureName);
				}
			}
			pCharacterData.dressedStyleItemTextures[pItemName] = new List<string>(tTextures.Keys);

			TallenorDressMaterialPropertyInfo tSkinPropertyInfo = null;
			// Skin properties are matched by index of the skin name; if the arrays differ in
			// length the extra entries are ignored.
			if (tMaterialInfo.skinNames != null && tMaterialInfo.skinPropertyInfos != null) {
				for (int tIndex = 0; tIndex < tMaterialInfo.skinNames.Length && tIndex < tMaterialInfo.skinPropertyInfos.Length; tIndex++) {
					if (tMaterialInfo.skinNames[tIndex] == pCharacterData.SkinName) {
						tSkinPropertyInfo = tMaterialInfo.skinPropertyInfos[tIndex];
						break;
					}
				}
			}
			foreach (var tRenderer in tRenderers) {
				var tMaterial = tRenderer.material;
				if (tMaterial == null) {
					continue;
				}
				// Common properties go first, so skin properties override them where both set the
				// same name.
				SetMaterialProperties(tMaterial, tMaterialInfo.commonPropertyInfo, tTextures);
				SetMaterialProperties(tMaterial, tSkinPropertyInfo, tTextures);
			}
		}

		/// <summary>
		/// Each property array pairs with its value array by index up to the shorter one; a texture
		/// missing from the taken set is skipped, leaving the material's current texture.
		/// </summary>
		private static void SetMaterialProperties(Material pMaterial, TallenorDressMaterialPropertyInfo pPropertyInfo, Dictionary<string, Texture> pTextures) {
			if (pPropertyInfo == null) {
				return;
			}
			if (pPropertyInfo.texturePropertys != null && pPropertyInfo.textures != null) {
				for (int tIndex = 0; tIndex < pPropertyInfo.texturePropertys.Length && tIndex < pPropertyInfo.textures.Length; tIndex++) {
					Texture tTexture = null;
					pTextures.TryGetValue(pPropertyInfo.textures[tIndex], out tTexture);
					if (tTexture == null) {
						continue;
					}
					pMaterial.SetTexture(pPropertyInfo.texturePropertys[tIndex], tTexture);
				}
			}
			if (pPropertyInfo.colorePropertys != null && pPropertyInfo.coloreValues != null) {
				for (int tIndex = 0; tIndex < pPropertyInfo.colorePropertys.Length && tIndex < pPropertyInfo.coloreValues.Length; tIndex++) {
					pMaterial.SetColor(pPropertyInfo.colorePropertys[tIndex], pPropertyInfo.coloreValues[tIndex]);
				}
			}
			if (pPropertyInfo.floatPropertys != null && pPropertyInfo.floatValues != null) {
				for (int tIndex = 0; tIndex < pPropertyInfo.floatPropertys.Length && tIndex < pPropertyInfo.floatValues.Length; tIndex++) {
					pMaterial.SetFloat(pPropertyInfo.floatPropertys[tIndex], pPropertyInfo.floatValues[tIndex]);
				}
			}
		}

		/// <summary>
		/// Gives back every texture recorded for the item and forgets the list; does nothing when
		/// none is recorded.
		/// </summary>
		private void UnuseStyleItemTextures(DressCharacterData pCharacterData, string pItemName, TallenorDressStyleCategoryItemData pItemData) {
			List<string> tTextureNames = null;
			if (! pCharacterData.dressedStyleItemTextures.TryGetValue(pItemName, out tTextureNames)) {
				return;
			}
			foreach (var tTextureName in tTextureNames) {
				pItemData.linkedModelPackBundleData.UnuseTexture(tTextureName);
			}
			pCharacterData.dressedStyleItemTextures.Remove(pItemName);
		}
		#endregion

		#region skin
		/// <summary>
		/// Compares skin names; with no skin worn the name is null, so a null argument matches.
		/// </summary>
		public bool StyleItemIsSkinned(string pSkinName) {
			return mCurrCharacterData != null && mCurrCharacterData.SkinName == pSkinName;
		}

		public void PrepareSwitchSkin(TallenorDressSkinCategoryItemData pSkinItemData) {
			if (mCurrCharacterData == null || pSkinItemData == null) {
				return;
			}
			// Choosing the worn skin again cancels a pending switch.
			mCurrCharacterData.willSwitchSkinItemData = pSkinItemData == mCurrCharacterData.skinItemData ? null : pSkinItemData;
		}

		/// <summary>
		/// True when every worn item has the textures of the skin to switch to.
		/// </summary>
		public bool AllWillSwitchSkinItemsIsReady {
			get {
				return WillSwitchSkinItemsIsReady(mCurrCharacterData);
			}
		}

		/// <summary>
		/// Checks the worn items against the target skin; staged additions are checked by
		/// WillAddedStyleItemsIsReady with the same skin.
		/// </summary>
		private bool WillSwitchSkinItemsIsReady(DressCharacterData pCharacterData) {
			if (pCharacterData == null || pCharacterData.willSwitchSkinItemData == null) {
				return true;
			}
			string tSkinName = pCharacterData.willSwitchSkinItemData.SkinItemInfo.name;
			bool tAllReady = true;
			foreach (var tItemData in pCharacterData.dressedStyleItems.Values) {
				if (! StyleItemIsReadyOrFailed(tItemData, tSkinName)) {
					tAllReady = false;
				}
			}
			return tAllReady;
		}

		/// <summary>
		/// Switches the current character to the prepared skin: every worn item takes that skin's textures.
		/// </summary>
		public void UpdateDressSkin() {
			if (mCurrCharacterData == null) {
				return;
			}
			// Applies only a pending skin; staged style items are left for UpdateStyleItems.
			ApplyWillSwitchSkin(mCurrCharacterData);
		}

		private void ApplyWillSwitchSkin(DressCharacterData pCharacterData) {
			var tNewSkinItemData = pCharacterData.willSwitchSkinItemData;
			if (tNewSkinItemData == null) {
				return;
			}
			// The pending switch is cleared before applying, so it is applied once.
			pCharacterData.willSwitchSkinItemData = null;
			var tOldSkinItemData = pCharacterData.skinItemData;
			pCharacterData.skinItemData = tNewSkinItemData;
			// Each worn item's use moves from the old skin to the new one, and its material is
			// reapplied so it takes the new skin's textures.
			foreach (var tItemPair in pCharacterData.dressedStyleItems) {
				if (tOldSkinItemData != null) {
					tOldSkinItemData.UnuseByStyleItem(tItemPair.Key);
				}
				tNewSkinItemData.UseByStyleItem(tItemPair.Key, tItemPair.Value);
				ApplyStyleItemMaterial(pCharacterData, tItemPair.Key, tItemPair.Value);
			}
			// Icons belong to the UI of the current character only.
			if (pCharacterData == mCurrCharacterData) {
				UpdateSkinIcons(tOldSkinItemData, tNewSkinItemData);
			}
		}

		private static void UpdateSkinIcons(TallenorDressSkinCategoryItemData pOldSkinItemData, TallenorDressSkinCategoryItemData pNewSkinItemData) {
			if (pOldSkinItemData != null && pOldSkinItemData.linkedUiIconItem != null) {
				pOldSkinItemData.linkedUiIconItem.Selected = false;
			}
			if (pNewSkinItemData != null && pNewSkinItemData.linkedUiIconItem != null) {
				pNewSkinItemData.linkedUiIconItem.Selected = true;
			}
		}
		#endregion

		#region suits & effects
		/// <summary>
		/// Sets the shared suit flags of every worn item; called on a character change to hand the
		/// flags over.
		/// </summary>
		private void MarkSuitsDressed(DressCharacterData pCharacterData, bool pIsDressed) {
			if (pCharacterData == null) {
				return;
			}
			foreach (var tItemData in pCharacterData.dressedStyleItems.Values) {
				tItemData.LinkedSuitsDressed(pIsDressed);
			}
		}

		// the suits that the character completes, by their items only (the shared suit flags may belong to another character)
		private List<TallenorDressSuitData> CompletedSuits(DressCharacterData pCharacterData) {
			// A suit counts once, when every item of it is worn; items are compared as the same
			// data objects.
			var tSuits = new List<TallenorDressSuitData>();
			foreach (var tItemData in pCharacterData.dressedStyleItems.Values) {
				if (tItemData.linkedSuitDatas == null) {
					continue;
				}
				foreach (var tSuitData in tItemData.linkedSuitDatas) {
					if (tSuits.Contains(tSuitData)) {
						continue;
					}
					bool tAllDressed = true;
					foreach (var tSuitItemData in tSuitData.containStyleItems.Keys) {
						if (! pCharacterData.dressedStyleItems.ContainsValue(tSuitItemData)) {
							tAllDressed = false;
							break;
						}
					}
					if (tAllDressed) {
						tSuits.Add(tSuitData);
					}
				}
			}
			return tSuits;
		}

		/// <summary>
		/// The completed names are replaced on each call, so taking a suit item off and putting it
		/// back counts as a new completion and plays the effect again.
		/// </summary>
		private void UpdateSuits(DressCharacterData pCharacterData, bool pShowDressedEffect, bool pSilent) {
			var tCompletedSuitNames = new HashSet<string>();
			bool tNewSuitCompleted = false;
			foreach (var tSuitData in CompletedSuits(pCharacterData)) {
				tCompletedSuitNames.Add(tSuitData.name);
				if (! pCharacterData.completedSuits.Contains(tSuitData.name)) {
					tNewSuitCompleted = true;
				}
			}
			pCharacterData.completedSuits = tCompletedSuitNames;
			if (tNewSuitCompleted && pShowDressedEffect) {
				PlaySuitEffect(pSilent);
			}
		}

		/// <summary>
		/// The particle plays whatever the sound flags; only its audio is held back.
		/// </summary>
		private void PlaySuitEffect(bool pSilent) {
			if (MainCharacterSuitEffect == null) {
				return;
			}
			MainCharacterSuitEffect.Play();
			if (pSilent || DressSoundEffectDisabled) {
				return;
			}
			// The sound comes from an AudioSource on the effect's own object, if it has one.
			var tAudio = MainCharacterSuitEffect.GetComponent<AudioSource>();
			if (tAudio != null) {
				tAudio.Play();
			}
		}

		private void ShowDressedEffect(TallenorDressStyleCategoryItemData pItemData, bool pSilent) {
			bool tLooped;
			// The dressed effect is the suit effect, played only for categories the asset manager
			// marks.
			if (mAssetManager.ShouldShowDressedEffect(pItemData.StyleItemInfo.category, out tLooped)) {
				PlaySuitEffect(pSilent);
			}
		}

		/// <summary>
		/// The tapped dressed item shines when its category has a light effect.
		/// </summary>
		public void ShowTappedDressEffect(TallenorDressStyleCategoryItemData pItemData) {
			if (pItemData == null) {
				return;
			}
			ShowDressedEffect(pItemData, false);
		}

		/// <summary>
		/// The photo effect: plays when the character wears a complete suit or an item of a photo effect category.
		/// </summary>
		public void DressShowPhotoSuitEffect() {
			// Uses the suits found by the last applied change.
			if (mCurrCharacterData == null) {
				return;
			}
			bool tShouldShow = mCurrCharacterData.completedSuits.Count > 0;
			foreach (var tItemData in mCurrCharacterData.dressedStyleItems.Values) {
				if (mAssetManager.ShouldShowPhotoDressedEffect(tItemData.StyleItemInfo.category)) {
					tShouldShow = true;
					break;
				}
			}
			if (tShouldShow) {
				PlaySuitEffect(false);
			}
		}

		/// <summary>
		/// Backgrounds that the style packs of the worn items prefer for photos.
		/// </summary>
		public string[] DressPriorityBackgroundNames {
			// Distinct non-empty names in the order of the worn items; null rather than an empty
			// array when none.
			get {
				if (mCurrCharacterData == null) {
					return null;
				}
				var tNames = new List<string>();
				foreach (var tItemData in mCurrCharacterData.dressedStyleItems.Values) {
					if (tItemData.linkedIconPackBundleData == null) {
						continue;
					}
					var tStylePackInfo = tItemData.linkedIconPackBundleData.IconPackInfo as TallenorDressStylePackInfo;
					if (tStylePackInfo == null || tStylePackInfo.prioBgs == null) {
						continue;
					}
					foreach (var tBgName in tStylePackInfo.prioBgs) {
						if (! string.IsNullOrEmpty(tBgName) && ! tNames.Contains(tBgName)) {
							tNames.Add(tBgName);
						}
					}
				}
				return tNames.Count > 0 ? tNames.ToArray() : null;
			}
		}
		#endregion

		#region animations
		/// <summary>
		/// Running dress animation, so a newer one can stop it.
		/// </summary>
		private Coroutine mDressedAnimationCoroutine;
		/// <summary>
		/// The idle player the running dress animation turned off, so stopping can turn it back on.
		/// </summary>
		private TallenorRoleIdleAnimationPlayer mDressedAnimationIdlePlayer;

		/// <summary>
		/// Does nothing without idle animation data or an idle player on the character.
		/// </summary>
		private void PlayCharacterIdleAnimation(DressCharacterData pCharacterData) {
			var tAnimPlayerData = mAssetManager.RoleAvailableIdleAnimPlayerData;
			if (tAnimPlayerData == null || pCharacterData.characterTrans == null) {
				return;
			}
			var tAnimPlayer = pCharacterData.characterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
			if (tAnimPlayer == null) {
				return;
			}
			tAnimPlayer.enabled = true;
			tAnimPlayer.UpdateAnimationDatas(tAnimPlayerData);
		}

		// a newly dressed item shows off with its own (or its category's) animation
		private void PlayDressedAnimation(DressCharacterData pCharacterData, TallenorDressStyleCategoryItemData pItemData) {
			var tAnimation = pCharacterData.characterTrans.GetComponent<Animation>();
			if (tAnimation == null) {
				return;
			}
			// The item's own animations win; the category's are used only when the item has none.
			string[] tAnimNames = pItemData.StyleItemInfo.specAnims;
			if (tAnimNames == null || tAnimNames.Length == 0) {
				var tCategoryData = mAssetManager.StyleCategoryData(pItemData.StyleItemInfo.category);
				tAnimNames = tCategoryData != null ? tCategoryData.Info.specAnims : null;
			}
			if (tAnimNames == null || tAnimNames.Length == 0) {
				return;
			}
			string tAnimName = tAnimNames[UnityEngine.Random.Range(0, tAnimNames.Length)];
			// A chosen name without a clip on the character's Animation plays nothing.
			if (string.IsNullOrEmpty(tAnimName) || tAnimation.GetClip(tAnimName) == null) {
				return;
			}
			// Stops a dress animation still running, turning its idle player back on, before
			// starting the new one.
			StopDressedAnimation();
			mDressedAnimationCoroutine = TallenorGlobalDefs.ShareGlobalHelper.StartCoroutine(DressedAnimationProgress(pCharacterData, tAnimation, tAnimName));
		}

		private IEnumerator DressedAnimationProgress(DressCharacterData pCharacterData, Animation pAnimation, string pAnimName) {
			var tAnimPlayer = pCharacterData.characterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
			// The idle player is turned off during the clip and turned on again afterwards only if
			// it was on before.
			bool tPlayerWasEnabled = tAnimPlayer != null && tAnimPlayer.enabled;
			if (tAnimPlayer != null) {
				tAnimPlayer.enabled = false;
			}
			mDressedAnimationIdlePlayer = tPlayerWasEnabled ? tAnimPlayer : null;
			pAnimation.CrossFade(pAnimName, 0.2f);
			// Waits the clip's length, then hands the character back to its idle player.
			yield return new WaitForSeconds(pAnimation.GetClip(pAnimName).length);
			if (tAnimPlayer != null && tPlayerWasEnabled) {
				tAnimPlayer.enabled = true;
			}
			mDressedAnimationIdlePlayer = null;
			mDressedAnimationCoroutine = null;
		}

		private void StopDressedAnimation() {
			if (mDressedAnimationCoroutine != null) {
				TallenorGlobalDefs.ShareGlobalHelper.StopCoroutine(mDressedAnimationCoroutine);
				mDressedAnimationCoroutine = null;
			}
			if (mDressedAnimationIdlePlayer != null) {
				mDressedAnimationIdlePlayer.enabled = true;
			}
			mDressedAnimationIdlePlayer = null;
		}

		/// <summary>
		/// Stops the current character's idle and dress animations; with pDisablePlayer its idle player stays off.
		/// </summary>
		public void StopCharacterIdleAnimation(bool pDisablePlayer = false) {
			// A running dress animation is stopped even without a current character.
			StopDressedAnimation();
			if (mCurrCharacterData == null || mCurrCharacterData.characterTrans == null) {
				return;
			}
			var tAnimPlayer = mCurrCharacterData.characterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
			if (tAnimPlayer == null) {
				return;
			}
			tAnimPlayer.StopAnimation();
			if (pDisablePlayer) {
				tAnimPlayer.enabled = false;
			}
		}
		#endregion

		#region UI
		/// <summary>
		/// True when the icon atlases of every item the UI category shows are loaded (or failed to load); asking starts the loads.
		/// </summary>
		public bool UiCategoryIconUiAtlasesIsReady(TallenorUIDressCategoryData pUICategoryData) {
			// A null or not yet linked tab counts as ready.
			if (pUICategoryData == null) {
				return true;
			}
			var tCategoryItemPackDatas = pUICategoryData.CategoryItemPackDatas;
			if (tCategoryItemPackDatas == null) {
				return true;
			}
			bool tAllReady = true;
			foreach (var tCategoryItemPackData in tCategoryItemPackDatas) {
				foreach (var tItemData in tCategoryItemPackData.ItemDatas.Values) {
					// Items without icon data or an icon atlas name need no atlas.
					if (tItemData.linkedIconPackBundleData == null || string.IsNullOrEmpty(tItemData.itemInfo.icon) || string.IsNullOrEmpty(tItemData.itemInfo.iconInUiAtlas)) {
						continue;
					}
					if (tItemData.linkedIconPackBundleData.IsUiAtlasLoaded(tItemData.itemInfo.iconInUiAtlas)) {
						continue;
					}
					TallenorAssetBundleAssetRefData<UIAtlas> tAtlasData = null;
					// An atlas that failed to download counts as done, so the UI does not wait
					// forever.
					if (mAssetManager.LoadedUiAtlasBundleDatas.TryGetValue(tItemData.itemInfo.iconInUiAtlas, out tAtlasData) && tAtlasData.IsDownLoadError) {
						continue;
					}
					tAllReady = false;
				}
			}
			return tAllReady;
		}
		#endregion

		#region reward unlocked items
		private HashSet<string> mRewardUnlockedItems;
		private HashSet<string> RewardUnlockedItems {
			get {
				// Read once from PlayerPrefs by splitting on '|' and dropping empty pieces; later
				// changes go through this set.
				if (mRewardUnlockedItems == null) {
					mRewardUnlockedItems = new HashSet<string>();
					var tSavedItems = PlayerPrefs.GetString(RewardUnlockedItemsPrefsKey, string.Empty);
					foreach (var tItem in tSavedItems.Split('|')) {
						if (! string.IsNullOrEmpty(tItem)) {
							mRewardUnlockedItems.Add(tItem);
						}
					}
				}
				return mRewardUnlockedItems;
			}
		}

		/// <summary>
		/// Unlocks a model item for good after a reward video (kept in PlayerPrefs).
		/// </summary>
		public void AddRewardUnlockDressItem(string pModelItem) {
			// An empty name or one already unlocked changes nothing and saves nothing.
			if (string.IsNullOrEmpty(pModelItem) || ! RewardUnlockedItems.Add(pModelItem)) {
				return;
			}
			// The whole set is written back and saved at once.
			PlayerPrefs.SetString(RewardUnlockedItemsPrefsKey, string.Join("|", new List<string>(RewardUnlockedItems).ToArray()));
			PlayerPrefs.Save();
		}

		public bool DressItemIsRewardUnlocked(string pModelItem) {
			return ! string.IsNullOrEmpty(pModelItem) && RewardUnlockedItems.Contains(pModelItem);
		}
		#endregion
	}
}
