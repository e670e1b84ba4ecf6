/*
 * Makes an NGUI button icon follow the touch while dragged and return to its rest position
 * afterward. The drag callbacks share mIsDraging and are all gated by AllowDragItem. Init records
 * the icon's starting local position, which is used both by the tweened return on drag end and by
 * the instant snap on a forced break. The icon sprite is found lazily by name among the child
 * sprites.
 */
using UnityEngine;

public class GameUIDragButton : MonoBehaviour 
{
	
	void Start ()
	{
		this.Init();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	
	public	UISprite	iconSprite;
	public	bool		pixelSnap = true;
	
	private	bool mAllowDrag = true;
	private	GameUIDragButtonData  mButtonData;
	private	Camera	mUICamera;
	private	Vector3 mIconOriginPosition;

	public	Vector3	normalScale = Vector3.one;
	public	Vector3	selectedScale = Vector3.one * 1.2f;
	
	private	bool	mIsDraging = false;
	private	bool	mDragIsBreaked = false;
	
	protected virtual void Init()
	{
		if(mUICamera == null) 
		{
			// Falls back to a Camera on this object or a parent; ObjectCamera can set one
			// beforehand.
			mUICamera = this.gameObject.GetComponentInParent<Camera>();
		}
	
		mIconOriginPosition = this.IconSprite.transform.localPosition;
	}
	
	public virtual void OnPressItem(GameObject go, bool isPressed)
	{
		this.IconSprite.transform.localScale = isPressed == true ? selectedScale : normalScale;
	}
	
	public virtual void OnDragItemStart(GameObject go)
	{
		if(!mAllowDrag)
			return ;
		
		mIsDraging = true;
		mDragIsBreaked = false;
	}
	
	public virtual void OnDragItemUpdate(GameObject go, Vector2 delta)
	{
		if(!mAllowDrag)
			return ;
	
		if(!mIsDraging )
		{
			return ;
		}
		
		Vector3	pos = UICamera.currentTouch.pos;
		// Converts the touch's screen position to world space through the UI camera, so the icon
		// stays under the finger.
		this.IconSprite.transform.position = mUICamera.ScreenToWorldPoint(pos);
	}
	
	public virtual void OnDragItemEnd (GameObject go)
	{
		if(!mAllowDrag)
			return ;
		
		mIsDraging = false;
		mDragIsBreaked = false;
		// Tweens the icon back over 0.3 seconds instead of snapping it.
		this.ResetDragIconPosition();
	}
	
	protected virtual void InitTarget()
	{
		UISprite[] 	spriteArray = gameObject.GetComponentsInChildren<UISprite>();
		if(spriteArray != null)
		{
			foreach(UISprite sprite in spriteArray)
			{
				string name = sprite.name.ToLower();
				// Keeps the first child sprite whose lowercase name contains icon; later matches
				// are skipped because iconSprite is already set.
				if(iconSprite == null &&  name.Contains("icon"))
				{
					iconSprite = sprite;
				}
			}
		}
	}

	public UISprite IconSprite
	{
		get 
		{
			if(iconSprite == null)
				InitTarget();
			return iconSprite;
		}
	}
	
	public UIAtlas	ItemUiAtlas
	{
		get {	return IconSprite.atlas;}
		set {
				if(IconSprite != null && IconSprite.atlas != value)
				{
					IconSprite.atlas = value;
				}
			}
	}

	public GameUIDragButtonData ItemData
	{
		get { return mButtonData;}
		set 
			{
				mButtonData = value;
				// The style data supplies the sprite name; when pixelSnap is on, the sprite is
				// then resized to its pixel size.
				GameUIDragButtonStyleData buttonData = mButtonData.UIStyleData as GameUIDragButtonStyleData;
				{
					IconSprite.spriteName = buttonData.itemSpriteName;
				}
				
				if(pixelSnap)
					IconSprite.MakePixelPerfect();
			}
	}
	
	public Camera ObjectCamera
	{
		set { mUICamera = value;}
	}
	
	public bool	AllowDragItem
	{
	    set{ mAllowDrag = value;}
		get {return mAllowDrag;}
	}
	
	public bool	IsDragingItem
	{
		get{return mIsDraging;}
	}
	
	public bool DragIsBreaked
	{
		  set{ mDragIsBreaked = value;
				// Setting true ends the drag at once and snaps the icon back without a tween;
				// setting false only records the flag.
				if(mDragIsBreaked)
				{
		    		StopDrag();
				}
			}
		  get{ return mDragIsBreaked;}
	}
	
	public void UpdateDragIconPosition(Vector3 pLocalPosition)
	{
		this.IconSprite.transform.localPosition = pLocalPosition;
	}
	
	public void	ResetDragIconPosition()
	{
		iTween.MoveTo(this.IconSprite.gameObject, iTween.Hash("position", mIconOriginPosition, "islocal", true ,"time", 0.3f));
	}
	
	private void StopDrag()
	{
		if(!mAllowDrag)
			return ;
		
		mIsDraging = false;
		this.UpdateDragIconPosition(mIconOriginPosition);
	}
	
}
