/*
 * Popup content that shows a preview texture at its pixel size and a title, finding the UITexture
 * and UILabel among its children when they are not assigned.
 */
using UnityEngine;

[AddComponentMenu("Game/UI/Popup StoreProduct - Content")]
public class GameUIPopupStoreProductContent : MonoBehaviour {

	public UITexture previewTexture;
	public UILabel titleLabel;

	public Texture ContentTexture {
		set {
			if (previewTexture == null) {
				previewTexture = GetComponentInChildren<UITexture>();
			}

			previewTexture.mainTexture = value;
			previewTexture.MakePixelPerfect();
		}
	}

	public string ContentTitle {
		set {
			if (titleLabel == null) {
				titleLabel = GetComponentInChildren<UILabel>();
			}
			titleLabel.text = value;
		}
	}
}
