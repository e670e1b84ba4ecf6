/*
 * An NGUI button built from a frame sprite and a content sprite. A press is shown by swapping the
 * frame between its normal and selected sprites, or, when no selected frame sprite is set, by
 * scaling the whole object by selectedScaleRatio. Init runs at Start: it builds default data from
 * the content sprite if none is assigned, then re-applies the stored press state. The Target and
 * FrameTarget getters fill in missing sprites through InitTarget. A scaled press always multiplies
 * the cached Scale, so repeated presses don't compound.
 */
using DG.Tweening;
using UnityEngine;

namespace RenreRia.GlobalCommon
{
    [AddComponentMenu("RenreRia/Global Common/UI/Sprite Button - Frame")]
    public class TallenorUIFrameSpriteButton : TallenorUIWidget<TallenorUIFrameSpriteButtonData> {
	    public UISprite target;

	    public UISprite frameTarget;
	
	    protected bool mIsPressed;
	
	    public override bool Pressed {
		    get {
			    return mIsPressed;
		    }
		    set {
			    mIsPressed = value;
			    // While disabled, only the flag is stored; the look is not changed.
			    if (enabled && FrameTarget != null) {
					if (UsingScale) {
						transform.localScale = value ? Vector3.Scale(Scale, selectedScaleRatio) : Scale;
					}
					else {
						FrameTarget.spriteName = value ? contentData.frameSelectedSprite : contentData.frameNormalSprite;
						if (pixelSnap && !string.IsNullOrEmpty(FrameTarget.spriteName)) {
							FrameTarget.MakePixelPerfect();
						}
					}
				}
		    }
	    }
	
	    public override int Depth {
		    get {
				if (FrameTarget == null) return 0;
				return FrameTarget.depth;
		    }
		    set {
				if (FrameTarget != null) {
					FrameTarget.depth = value;
					// The content sits one depth above the frame so it draws on top of it.
					if (Target != null) Target.depth = value + 1;
				}
		    }
	    }
	
	    protected override void Init()
	    {
		    base.Init();
			if (contentData == null) {
				contentData = new TallenorUIFrameSpriteButtonData(Target != null ? Target.spriteName : string.Empty, string.Empty, string.Empty);
			}
		    FrameTarget.spriteName = contentData.frameNormalSprite;
		    Pressed = mIsPressed;
	    }

		protected bool UsingScale
		{
			get
			{
				if (Target == null) return true;
				return string.IsNullOrEmpty(contentData.frameSelectedSprite);
			}
		}

		protected UISprite Target {
		    get {
				if (target == null) {
					InitTarget();
				}
			    return target;
		    }
	    }

	    protected UISprite FrameTarget {
		    get {
				if (frameTarget == null) {
					InitTarget();
				}
			    return frameTarget;
		    }
	    }

	    
	    /// <summary>
	    /// Fills only the references that are still null. The frame is this object's own sprite, or
	    /// else the first sprite found whose name contains "frame" in any letter case. The content
	    /// is any found sprite that isn't the frame.
	    /// </summary>
	    private void InitTarget()
	    {
		    if (target != null && frameTarget != null) return;
		    UISprite tSprite = GetComponent<UISprite>();
		    if (frameTarget == null && tSprite != null)
		    {
			    frameTarget = tSprite;
		    }
		    foreach (UISprite tChild in GetComponentsInChildren<UISprite>())
		    {
			    if (frameTarget == null && tChild.name.ToLower().Contains("frame"))
			    {
				    frameTarget = tChild;
				    continue;
			    }
			    if (target == null && tChild != frameTarget)
			    {
				    target = tChild;
			    }
		    }
	    }
	    
	    private Vector3 mScale;
		public Vector3 Scale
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
	public class TallenorUIFrameSpriteButtonData : TallenorUIWidgetData
	{
		public string sprite;
		public string frameNormalSprite;
		public string frameSelectedSprite;
		
        public TallenorUIFrameSpriteButtonData(string pSprite, string pFrameNormalSprite, string pFrameSelectSprite) {
			sprite = pSprite;
			frameNormalSprite = pFrameNormalSprite;
			frameSelectedSprite = pFrameSelectSprite;
		}

		public override bool HasContent
		{
			get
			{
                return !string.IsNullOrEmpty(sprite);
			}
		}
	}
	
}
