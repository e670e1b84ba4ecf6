/*
 * Store product button. Setting StoreProductData shows or hides the button, applies the product's
 * normal sprite and refreshes the price and title labels through UpdatePriceLabel, which can also
 * be called again on its own. Init finds the labels by child name when they are not assigned.
 * Depth keeps both labels one layer above the button.
 */
using UnityEngine;

using RenreRia.GlobalCommon;

public class GameUIStoreProductSpriteButton : TallenorUISpriteButton {

	public UILabel priceLabel;
	public UILabel titleLabel;

	private TallenorStoreProductItemData mProductData;
	public TallenorStoreProductItemData StoreProductData {
		get {
			return mProductData;
		}
		set {
			mProductData = value;
			// A null product hides the button and leaves the earlier sprite and labels as they
			// were.
			gameObject.SetActive(mProductData != null);
			if (mProductData == null) {
				return;
			}
			// UIData must be a TallenorUISpriteButtonData for this cast to succeed.
			contentData = (TallenorUISpriteButtonData)mProductData.UIData;

			target.spriteName = contentData.normalSprite;
			target.MakePixelPerfect();

			UpdatePriceLabel();
		}
	}

	public void UpdatePriceLabel() {
		if (mProductData == null) {
			return;
		}

		if (priceLabel == null) {
			return;
		}

		// An obtained product shows the unlocked text. Otherwise an empty price clears the label,
		// and a price "1.99" with symbol "$" shows "$1.99".
		if (mProductData.IsContentsObtained) {
			priceLabel.text = Localization.Get("txt_store_product_unlocked");
		} else if(string.IsNullOrEmpty(mProductData.Price)) {
			priceLabel.text = "";
		} else {
			priceLabel.text = mProductData.CurrencySymbol + mProductData.Price;
		}
		priceLabel.MakePixelPerfect();

		if (titleLabel != null) {
			string tTitleText = Localization.Get(mProductData.Title);
			if (mProductData.IsContentsObtained
			    && mProductData is GameStoreProductItemData) {
				string tObtainedTitle = Localization.Get (((GameStoreProductItemData)mProductData).obtainedTitle);
				// For an obtained GameStoreProductItemData with a non-empty localized obtained
				// title, the price label is hidden and the title is centred and replaced.
				if (!string.IsNullOrEmpty (tObtainedTitle)) {
					priceLabel.gameObject.SetActive (false);
					titleLabel.transform.localPosition = Vector3.zero;
					tTitleText = tObtainedTitle;
				}
			}

			titleLabel.text = tTitleText;
			titleLabel.MakePixelPerfect ();
		}
	}

	public override int Depth {
		get {
			return base.Depth;
		}
		set {
			base.Depth = value;

			if (priceLabel != null) {
				priceLabel.depth = value + 1;
			}

			if (titleLabel != null) {
				titleLabel.depth = value + 1;
			}
		}
	}

	public UIAtlas UiAtlas {
		set {
			target.atlas = value;
		}
	}

	protected override void Init() {
		base.Init ();

		if (priceLabel == null) {
			UILabel[] tAllLabels = GetComponentsInChildren<UILabel> ();
			foreach (UILabel tLabel in tAllLabels) {
				// Names are compared in lower case, and a label whose name contains both words
				// becomes the price label. The title label is searched for only when priceLabel is
				// unassigned.
				string tLabelName = tLabel.name.ToLower ();
				if (priceLabel == null && tLabelName.Contains ("price")) {
					priceLabel = tLabel;
				} else if (titleLabel == null && tLabelName.Contains ("title")) {
					titleLabel = tLabel;
				}
			}
		}
	}
}

internal class GameStoreProductItemData : TallenorStoreProductItemData {
	public string obtainedTitle;

	public GameStoreProductItemData(string pPrefix
	                                , string pBundleId
	                                , string pTitle
	                                , TallenorUIWidgetData pUiData
	                                , string pUiPreviewTexture
	                                , TallenorStoreProductItemContentBaseData[] pContents
	                                , string pObtainedTitle)
		: base(pPrefix, pBundleId, pTitle, pUiData, pUiPreviewTexture, pContents)
	{
		obtainedTitle = pObtainedTitle;
	}
}
