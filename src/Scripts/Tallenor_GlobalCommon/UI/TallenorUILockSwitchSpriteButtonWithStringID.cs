/*
 * The switch button with a string id and a locked state. Locking grays the target and shows the
 * first sprite found under a child. While locked, neither turning on nor pressing down is allowed,
 * but switching off and releasing still are.
 */
using RenreRia;
using UnityEngine;
using UnityEngine.Events;

namespace RenreRia.GlobalCommon {
	[AddComponentMenu("RenreRia/Global Common/UI/Sprite Button - Switch [Lock](String ID)")]
	public class TallenorUILockSwitchSpriteButtonWithStringID : TallenorUISwitchSpriteButtonWithStringID {
		public UISprite lockSprite;
		
		private bool mIsLocked;

		public bool IsLocked {
			get {
				return mIsLocked;
			}
			set {
				mIsLocked = value;
				Target.color = mIsLocked ? Color.gray : Color.white;
				if(LockSprite != null)
					LockSprite.enabled = mIsLocked;
			}
		}

        private UISprite LockSprite {
			get {
				if (lockSprite == null)
				{
					foreach (Transform tChild in transform)
					{
						lockSprite = tChild.GetComponentInChildren<UISprite>();
						if (lockSprite != null) break;
					}
				}
				return lockSprite;
			}
        }

		public override bool IsOn {
			get {
				return base.IsOn;
			}
			set {
				if (IsLocked && value) return;
				base.IsOn = value;
			}
		}

		public override bool Pressed {
			get {
				return base.Pressed;
			}
			set {
				// The base IsOn setter re-applies Pressed through this override. A held button
				// switched off while locked therefore keeps the off resting sprite.
				if (IsLocked && value) return;
				base.Pressed = value;
			}
		}
	}
}
