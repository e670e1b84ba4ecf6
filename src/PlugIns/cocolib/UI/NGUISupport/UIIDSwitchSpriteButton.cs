/*
 * Switch-style sprite button whose inspector-set GameButtonId is exposed only through the explicit
 * IGameUIButtonIdentifier.ButtonId implementation.
 */
using UnityEngine;

using RenreRia.GlobalCommon;

[AddComponentMenu("Game/UI/Sprite Button (ID) - Switch")]
public class GameUISwitchSpriteIDButton : TallenorUISwitchSpriteButton, IGameUIButtonIdentifier {
	public GameButtonId buttonId;

	#region IGameUIButtonIdentifier implementation

	GameButtonId IGameUIButtonIdentifier.ButtonId {
		get {
			return buttonId;
		}
	}

	#endregion

}
