/*
 * Frame sprite button that shows a dress icon. ItemUiAtlas keeps the icon and frame sprites on the
 * same atlas. Setting ItemData swaps the shown item: it releases the previous item's atlas use and
 * unlinks that item, then acquires the new one and links this button back to it. Selected maps
 * onto the button's pressed state.
 */
using UnityEngine;

using RenreRia.GlobalCommon;
using RenreRia.DressOrganization;

public class GameUISkinIconFrameSpriteButton : TallenorUIFrameSpriteButton, ITallenorUIDressIconWidget {

	public UIAtlas ItemUiAtlas {
		get {
			// Falls back to the frame's atlas when the icon sprite has none.
			return target.atlas ?? frameTarget.atlas;
		}

		set {
			if (target.atlas != value) {
				target.atlas = value;
			}

			if (frameTarget.atlas != value) {
				frameTarget.atlas = value;
			}
		}
	}

	#region ITallenorUIDressIconWidget implementation

	public TallenorDressIconCategoryItemData ItemData {
		get {
			return mItemData;
		}

		set {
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
			return Pressed;
		}

		set {
			Pressed = value;
		}
	}

	public bool IsNew {
		get;
		set;
	}

	#endregion

	private TallenorDressIconCategoryItemData mItemData;

}
