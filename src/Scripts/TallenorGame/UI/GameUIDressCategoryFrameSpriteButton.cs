/*
 * Category button for dress organization. Setting ItemData copies the category's sprite and frame
 * sprite names into this button's content data and applies them. ItemUiAtlas keeps the icon and
 * frame on one atlas, and Selected maps to the pressed state.
 */
using UnityEngine;

using RenreRia.GlobalCommon;
using RenreRia.DressOrganization;

[AddComponentMenu("Game/UI/Dress Item - (Button) Category")]
public class GameUIDressCategoryFrameSpriteButton : TallenorUIFrameSpriteButton, ITallenorUIDressCategoryWidget {

	public UIAtlas ItemUiAtlas {
		get {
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
	public TallenorUIDressCategoryData ItemData {
		get {
			return mUICategoryData;
		}

		set {
			mUICategoryData = value;
			// The category's UIItemData must be a TallenorUIFrameSpriteButtonData. Only the normal
			// frame is applied here; the selected-frame name is just stored.
			TallenorUIFrameSpriteButtonData tUiContentData = (TallenorUIFrameSpriteButtonData)mUICategoryData.UIItemData;

			contentData.sprite = tUiContentData.sprite;
			contentData.frameNormalSprite = tUiContentData.frameNormalSprite;
			contentData.frameSelectedSprite = tUiContentData.frameSelectedSprite;

			target.spriteName = contentData.sprite;
			frameTarget.spriteName = contentData.frameNormalSprite;

			if (pixelSnap) {
				target.MakePixelPerfect();
				frameTarget.MakePixelPerfect ();
			}
		}
	}

	#region ITallenorUIDressCategoryWidget implementation
	public bool Selected {
		get {
			return Pressed;
		}
		set {
			Pressed = value;
		}
	}
	#endregion

	private TallenorUIDressCategoryData mUICategoryData;

}
