/*
 * The switch button plus a string id. The id is exposed through ITallenorUIStringIdentifier and
 * stored in the serialized stringId field; Init passes the field through the property after the
 * switch's own setup.
 */
using RenreRia;
using UnityEngine;
using UnityEngine.Events;

namespace RenreRia.GlobalCommon {
	[AddComponentMenu("RenreRia/Global Common/UI/Sprite Button")]
	public class TallenorUISwitchSpriteButtonWithStringID : TallenorUISwitchSpriteButton, ITallenorUIStringIdentifier {
		public string stringId;

        public string StringIdentifier {
            get {
                return stringId;
            }
            set {
                stringId = value;
            }
        }

        protected override void Init()
        {
            base.Init();
            StringIdentifier = stringId;
        }

    }
}
