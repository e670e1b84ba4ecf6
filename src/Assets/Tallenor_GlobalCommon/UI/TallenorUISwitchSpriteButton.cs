/*
 * An NGUI on/off toggle with one sprite pair for on (normalSprite, selectedSprite) and one for off
 * (offNormalSprite, offSelectedSprite). IsOn sets the resting sprite of the new state, then
 * re-applies Pressed, so a button held while toggled shows the pressed look of its new state. When
 * the current state has a pressed sprite, Pressed swaps to it; otherwise Pressed scales the object
 * from its cached Scale by selectedScaleRatio. Init runs at Start and applies the press state,
 * then IsOn.
 */
using UnityEngine;

namespace RenreRia.GlobalCommon
{
    [AddComponentMenu("RenreRia/Global Common/UI/Sprite Button - Switch")]
    public class TallenorUISwitchSpriteButton : TallenorUIWidget<TallenorUISwitchSpriteButtonData> {
	    public UISprite target;

	    public bool isOn;

		public virtual bool IsOn
		{
			get { return isOn; }
			set
			{
				var tIsPressed = Pressed;
				isOn = value;
				if (enabled && Target != null) {
					if (isOn) {
						// Only a null sprite name is skipped here; an empty name is still
						// assigned.
						if (contentData.normalSprite != null)
						{
							Target.spriteName = contentData.normalSprite;
							if (pixelSnap && !string.IsNullOrEmpty(Target.spriteName)) {
								Target.MakePixelPerfect();
							}
						}
					}
					else
					{
						if (contentData.offNormalSprite != null)
						{
							Target.spriteName = contentData.offNormalSprite;
							if (pixelSnap && !string.IsNullOrEmpty(Target.spriteName)) {
								Target.MakePixelPerfect();
							}
						}
					}
				}
				Pressed = tIsPressed;
			}
		}
	
	    private bool mIsPressed;
	
	    public override bool Pressed {
		    get {
			    return mIsPressed;
		    }
		    set {
			    mIsPressed = value;
			    if (enabled && Target != null) {
				    if (UsingScale)
				    {
						transform.localScale = mIsPressed ? Vector3.Scale(Scale, selectedScaleRatio) : Scale;
					}
				    else {
					    if (isOn)
						{
							Target.spriteName = mIsPressed ? contentData.selectedSprite : contentData.normalSprite;
						}
						else
						{
						    Target.spriteName = mIsPressed ? contentData.offSelectedSprite : contentData.offNormalSprite;
						}
				    	if (pixelSnap && !string.IsNullOrEmpty(Target.spriteName)) {
						    Target.MakePixelPerfect();
					    }
				    }
			    }
		    }
	    }
	
	    public override int Depth {
		    get {
			    if (Target == null) return 0;
			    return Target.depth;
		    }
		    set {
			    if (Target != null) Target.depth = value;
		    }
	    }
	
	    protected override void Init()
	    {
		    base.Init();
		    if (contentData == null)
		    {
			    contentData = new TallenorUISwitchSpriteButtonData(string.Empty, string.Empty, string.Empty, string.Empty);
		    }
		    // An empty resting sprite is filled from the sprite the target already shows. A button
		    // placed with only its artwork still gets an on-state sprite.
		    if (string.IsNullOrEmpty(contentData.normalSprite))
		    {
			    contentData.normalSprite = Target.spriteName;
		    }
		    Target.spriteName = contentData.normalSprite;
		    Pressed = mIsPressed;
		    IsOn = isOn;
	    }

		protected bool UsingScale
		{
			get
			{
				if (Target == null) return true;
				// Scaling is chosen per state. With a selected sprite for on but no
				// offSelectedSprite, a press while off scales the object and a press while on
				// swaps the sprite.
				if (!isOn)
				{
					return string.IsNullOrEmpty(contentData.offSelectedSprite);
				}
				return string.IsNullOrEmpty(contentData.selectedSprite);
			}
		}

		protected UISprite Target {
		    get {
				if (target == null) {
                    // GetComponentInChildren also searches this object, so its own sprite wins
                    // over those of its children.
                    target = GetComponentInChildren<UISprite>();
				}
			    return target;
		    }
	    }
	    
	    private Vector3 mScale;
		private Vector3 Scale
		{
			get
			{
				if (mScale == Vector3.zero)
				{
					mScale = transform.localScale;
				}
				return mScale;
			}
		}
	    public Vector3 selectedScaleRatio = new Vector3(1.1f, 1.1f, 1.1f);
    }
    
	[System.Serializable]
	public class TallenorUISwitchSpriteButtonData : TallenorUISpriteButtonData
	{
		public string offNormalSprite;
		public string offSelectedSprite;
		
        public TallenorUISwitchSpriteButtonData(string pOnNormalSprite, string pOnSelectedSprite, string pOffNormalSprite, string pOffSelectedSprite) : base(pOnNormalSprite, pOnSelectedSprite) {
			offNormalSprite = pOffNormalSprite;
			offSelectedSprite = pOffSelectedSprite;
		}

		/// <summary>
		/// The data is complete only when both the on and off resting sprites are named.
		/// </summary>
		public override bool HasContent
		{
			get
			{
				return base.HasContent && !string.IsNullOrEmpty(offNormalSprite);
			}
		}
	}
}
