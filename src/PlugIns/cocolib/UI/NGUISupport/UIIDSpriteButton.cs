/*
 * Sprite button whose inspector-set GameButtonId is exposed only through the explicit
 * IGameUIButtonIdentifier.ButtonId implementation.
 */
using UnityEngine;

using RenreRia.GlobalCommon;

[AddComponentMenu("Game/UI/Sprite Button (ID)")]
public class GameUISpriteIDButton : TallenorUISpriteButton, IGameUIButtonIdentifier {
	public GameButtonId buttonId;

	#region IGameUIButtonIdentifier implementation

	GameButtonId IGameUIButtonIdentifier.ButtonId {
		get {
			return buttonId;
		}
	}

	#endregion

}
