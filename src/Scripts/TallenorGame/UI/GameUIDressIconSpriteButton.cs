/*
 * Dress icon button with optional select, lock, get-free and new overlay sprites. Setting ItemData
 * swaps the shown icon, releasing the old item's atlas use and link before acquiring the new one.
 * Locked, IsNew and Selected toggle the overlays, and Depth stacks them around the icon. Init
 * finds unassigned overlays by child name and re-applies the stored flags, so state set before
 * Init still shows.
 */
using UnityEngine;
using System;
using RenreRia.GlobalCommon;
using RenreRia.DressOrganization;

public class GameUIDressIconSpriteButton : TallenorUISpriteButton, ITallenorUIDressIconWidget {

	public UISprite selectTarget;
	private bool mIsSelected = false;

	public UISprite lockTarget;
	public UISprite getFreeTarget;
	private bool mIsLocked = false;

	public UISprite newTarget;
	private bool mIsNew = false;

	private TallenorDressIconCategoryItemData mItemData;

	private bool mShowGetFree = false;

	public bool Locked {
		get {
			return mIsLocked;
		}
		set {
			mIsLocked = value;
			UpdateLockFlag ();
		}
	}

	public bool IsNew {
		get {
			return mIsNew;
		}
		set {
			mIsNew = value;
			if (newTarget != null) {
				newTarget.gameObject.SetActive (value);
			}
		}
	}

	public bool IsGetFreeShowed {
		get {
			return mShowGetFree;
		}
	}

	/// <summary>
	/// Layers are set relative to the icon. With depth 10, select is 9 (behind), lock and get-free
	/// are 12, and new is 13 (on top).
	/// </summary>
	public override int Depth {
		get {
			return base.Depth;
		}
		set {
			base.Depth = value;
			if (selectTarget != null) {
				selectTarget.depth = value - 1;
			}

			if (lockTarget != null) {
				lockTarget.depth = value + 2;
			}

			if (getFreeTarget != null) {
				getFreeTarget.depth = value + 2;
			}

			if (newTarget != null) {
				newTarget.depth = value + 3;
			}
		}
	}

	public void UpdateLockFlag() {
		// A locked item shows the get-free overlay and hides the lock overlay. IsGetFreeShowed
		// reports whether a reward ad was ready at that moment.
		if (mIsLocked) {
			mShowGetFree = TallenorAdRewardController.SharedController.IsAdReady ();
			if (lockTarget != null) {
				lockTarget.gameObject.SetActive (false);
			}

			if (getFreeTarget != null) {
				getFreeTarget.gameObject.SetActive (true);
			}
		} else {
			mShowGetFree = false;
			if (lockTarget != null) {
				lockTarget.gameObject.SetActive (false);
			}

			if (getFreeTarget != null) {
				getFreeTarget.gameObject.SetActive (false);
			}
		}
	}

	protected override void Init() {
		base.Init ();

		if (selectTarget == null || lockTarget == null || newTarget == null || getFreeTarget == null) {
			// Inactive children are included, so overlays already hidden by SetActive are still
			// found. The icon sprite itself is skipped.
			UISprite[] tAllSprites = GetComponentsInChildren<UISprite> (true);
			foreach (UISprite tSprite in tAllSprites) {
				if (tSprite == target) {
					continue;
				}

				string tSpriteName = tSprite.name.ToLower ();
				// Checks run in this order and each sprite fills at most one slot, so a name
				// containing both "select" and "lock" becomes the select overlay.
				if (selectTarget == null && tSpriteName.Contains("select")) {
					selectTarget = tSprite;
				} else if (lockTarget == null && tSpriteName.Contains("lock")) {
					lockTarget = tSprite;
				} else if (newTarget == null && tSpriteName.Contains("new")) {
					newTarget = tSprite;
				} else if (getFreeTarget == null && tSpriteName.Contains("getfree")) {
					getFreeTarget = tSprite;
				}
			}
		}

		Selected = mIsSelected;
		Locked = mIsLocked;
		IsNew = mIsNew;
	}

	#region ITallenorUIDressIconWidget implementation

	public TallenorDressIconCategoryItemData ItemData {
		get {
			return mItemData;
		}

		set {
			// Each UseUiAtlas made on assignment is paired with one UnuseUiAtlas when the item is
			// replaced or cleared.
			if (mItemData != null) {
				if (mItemData.linkedIconPackBundleData != null) {
					mItemData.linkedIconPackBundleData.UnuseUiAtlas (mItemData.itemInfo.iconInUiAtlas);
				}
				target.atlas = null;
				target.spriteName = null;

				mItemData.linkedUiIconItem = null;
			}

			mItemData = value;

			if (mItemData != null) {
				if (mItemData.linkedIconPackBundleData != null) {
					target.atlas = mItemData.linkedIconPackBundleData.UseUiAtlas (mItemData.itemInfo.iconInUiAtlas);
				}
				target.spriteName = mItemData.itemInfo.icon;
				target.MakePixelPerfect ();

				mItemData.linkedUiIconItem = this;
			}
		}
	}

	public bool Selected {
		get {
			return mIsSelected;
		}

		set {
			mIsSelected = value;
			if (selectTarget != null) {
				selectTarget.gameObject.SetActive (value);
			}
		}
	}

	#endregion
}
