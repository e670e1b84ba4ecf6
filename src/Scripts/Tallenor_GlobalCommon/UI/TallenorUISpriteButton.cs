/*
 * The base single-sprite NGUI button. A press swaps the target between normalSprite and
 * selectedSprite, or, when no selectedSprite is set, scales the object by selectedScaleRatio from
 * the cached localScale. Init runs at Start: it creates empty data if none is assigned, takes the
 * resting sprite from the target when the data leaves it empty, and re-applies the stored press
 * state.
 */
using UnityEngine;

namespace RenreRia.GlobalCommon
{
    [AddComponentMenu("RenreRia/Global Common/UI/Sprite Button")]
    public class TallenorUISpriteButton : TallenorUIWidget<TallenorUISpriteButtonData> {
	    public UISprite target;
	
	    private bool mIsPressed;
	
	    public override bool Pressed {
		    get {
			    return mIsPressed;
		    }
		    set {
			    mIsPressed = value;
			    if (enabled && Target != null) {
				    if (UsingScale) {
						// With isUsingScale false, a button without a selected sprite shows no
						// press feedback at all.
						if (isUsingScale){
							transform.localScale = value ? Vector3.Scale(Scale, selectedScaleRatio) : Scale;
						}
					}
				    else {
					    Target.spriteName = value ? contentData.selectedSprite : contentData.normalSprite;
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
			    contentData = new TallenorUISpriteButtonData(string.Empty, string.Empty);
		    }
		    if (string.IsNullOrEmpty(contentData.normalSprite))
		    {
			    contentData.normalSprite = Target.spriteName;
		    }
		    Target.spriteName = contentData.normalSprite;
		    Pressed = mIsPressed;
	    }

		protected bool UsingScale
		{
			get
			{
				if (Target == null) return true;
				return string.IsNullOrEmpty(contentData.selectedSprite);
			}
		}

		protected UISprite Target {
		    get {
				if (target == null) {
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
				// The first non-zero localScale read is kept, and both sizes derive from it. From
				// (1,1,1) with the 1.1 ratio, a press gives (1.1,1.1,1.1) and a release gives
				// (1,1,1) again, with no growth over repeated presses.
				if (mScale == Vector3.zero)
				{
					mScale = transform.localScale;
				}
				return mScale;
			}
		}
	    public Vector3 selectedScaleRatio = new Vector3(1.1f, 1.1f, 1.1f);
	    public bool isUsingScale = true;
    }
    
	[System.Serializable]
	public class TallenorUISpriteButtonData : TallenorUIWidgetData
	{
		public string normalSprite;
		public string selectedSprite;
		
        public TallenorUISpriteButtonData(string pNomalSprite, string pSelectSprite) {
			normalSprite = pNomalSprite;
			selectedSprite = pSelectSprite;
		}

		public override bool HasContent
		{
			get
			{
                return !string.IsNullOrEmpty(normalSprite);
			}
		}
	}
	
}
