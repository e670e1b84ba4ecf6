/*
 * Shows a photo in a UITexture and widens the widget so it keeps its height but takes the photo's
 * aspect ratio. The border strips are then filled with repeated border items. Setting
 * TextureContent fetches the UITexture on first use, computes a stretch ratio and passes it to
 * StretchBorders. StretchBorders resizes the widget, widens each border panel's clip region and
 * adds enough prefab copies to each border grid to span the new width.
 */
using System;

using UnityEngine;

using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

using RenreRia.GlobalCommon;
using RenreRia.GlobalCommon.TouchControl;

[AddComponentMenu("Game/UI/Popup Photo - Content")]
public class GameUIPopupPhotoContent : MonoBehaviour {

	public GameObject photoBackground;
	private UITexture mUITexture;

	public GameObject[] photoBorders;
	public GameObject captureBorderItemPrefab;

	public Texture TextureContent {
		set {
			if(null == mUITexture) {
				mUITexture = GetComponent<UITexture>();
			} // End if

			mUITexture.mainTexture = value;

			float tWidth, tHeight;
			if(value != null) {
				tWidth = value.width;
				tHeight = value.height;
			} else {
				// A null texture uses the screen size instead, so the widget takes the screen's
				// aspect ratio.
				tWidth = Screen.width;
				tHeight = Screen.height;
			} // End if

			// This is the photo's aspect divided by the widget's. A 400x300 widget showing a
			// 1600x900 photo gives (300*1600)/(400*900) = 1.33, so the width becomes 533.
			StretchBorders((mUITexture.height * tWidth) / (mUITexture.width * tHeight));
		}
	}

	void StretchBorders(float pStretchRatio) {
		if (pStretchRatio == 1.0f) {
			return;
		}

		mUITexture.width = (int)(pStretchRatio * mUITexture.width);
		if (captureBorderItemPrefab == null) {
			return;
		}
		UISprite tCaptureBorderSprite = captureBorderItemPrefab.GetComponent<UISprite>();
		if (tCaptureBorderSprite == null) {
			return;
		}

		int tCaptureBorderItemWidth = tCaptureBorderSprite.width;
		int tCaptureBorderItemHeight = tCaptureBorderSprite.height;
		// One extra item covers the remainder. With width 533 and 40-pixel items this gives 13 + 1
		// = 14.
		int tChildCount = mUITexture.width / tCaptureBorderItemWidth + 1;
	
		foreach (GameObject tBorder in photoBorders) {
			UIPanel tBorderUIPanel = tBorder.GetComponent<UIPanel>();
			if(tBorderUIPanel != null) {
				Vector4 tClipRegion = tBorderUIPanel.baseClipRegion;
				tClipRegion.z = mUITexture.width + 2;
				tBorderUIPanel.baseClipRegion = tClipRegion;
			} // End if

			UIGrid tBorderItemsGrid = tBorder.GetComponentInChildren<UIGrid>();
	        // Add child into grid
	        if (tBorderItemsGrid != null) {
		        tBorderItemsGrid.cellWidth = tCaptureBorderItemWidth - 1;
				tBorderItemsGrid.cellHeight = tCaptureBorderItemHeight;
		        tBorderItemsGrid.pivot = UIWidget.Pivot.Center;

		        for (int i = 0; i < tChildCount; i++) {
		        	TallenorGlobalDefs.AddChild(tBorderItemsGrid.gameObject, null, captureBorderItemPrefab);
		        }
		        tBorderItemsGrid.repositionNow = true;
		    } // End if
		} // Next Border
	}
}
