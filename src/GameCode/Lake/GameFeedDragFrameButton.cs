/*
 * A drag button for feed items that shows a remaining-count badge and a "get free" marker, and
 * finds its child widgets by name. Setting RemainingCount writes the label text, shows or hides
 * the badge per ShowRemainingCount, and decides whether the get-free sprite shows. Each widget
 * accessor calls InitTarget while its field is null, so widgets are found on first use. While
 * dragging, the icon is kept at or above y = -0.6 and then shifted by iconDragOffset.
 */
using System;
using System.Linq;
using UnityEngine;
using RenreRia.GlobalCommon;

public class GameFeedDragFrameButton : GameUIDragButton
{
	bool mShowingGetFree = false;
	public bool ShowRemainingCount{ get; set;}
	public bool AllowGetFree{ get; set;}
	public bool IsGetFreeShowing{ get; set;}
	
	int mRemainingCount;
	public int RemainingCount{
		get{
			return mRemainingCount;
		}
		set{
			mRemainingCount = value;
			if(NumSprite!=null){
				NumSprite.gameObject.SetActive(ShowRemainingCount);
			}
			
			if(CountLabel != null){
				// Any count above 99 shows as "99+" (int.MaxValue included). For example, 150
				// shows "99+" and 42 shows "42".
				if (value == int.MaxValue || value > 99)
				{
					CountLabel.text = "99+";
				}
				else
				{
					CountLabel.text = value.ToString();
				}
				
				CountLabel.gameObject.SetActive(ShowRemainingCount);
				
				// IsGetFreeShowing is cleared first and set again only when the count is zero or
				// less and AllowGetFree is on. All of this runs only when a CountLabel exists.
				IsGetFreeShowing = false;
				if(value>0){
					if(GetfreeSprite != null){
						GetfreeSprite.gameObject.SetActive(false);
					}
					if(LockSprite != null){
						LockSprite.gameObject.SetActive(false);
					}
				}else if(AllowGetFree){
					IsGetFreeShowing = true;
					if(GetfreeSprite != null){
						GetfreeSprite.gameObject.SetActive(true);
					}
					if(LockSprite != null){
						LockSprite.gameObject.SetActive(false);
					}
				}else{
					if(GetfreeSprite != null){
						GetfreeSprite.gameObject.SetActive(false);
					}
					if(LockSprite != null){
						LockSprite.gameObject.SetActive(false);
					}
				}
			}
		}
	}
	
	
	public UISprite numSprite;
	public UILabel countLabel;
	public UISprite lockSprite;
	public UISprite getfreeSprite;
	
	protected override void InitTarget ()
	{
		base.InitTarget ();
		
		foreach (UISprite sprite in gameObject.GetComponentsInChildren<UISprite>()){
			string lowname = sprite.name.ToLower();
			// Names are matched as lowercase substrings, and the first match in
			// GetComponentsInChildren order wins. Fields already assigned in the inspector are
			// never overwritten.
			if(lockSprite == null && lowname.Contains("lock")){
				lockSprite = sprite;
			}
			if(getfreeSprite == null && lowname.Contains("getfree")){
				getfreeSprite = sprite;
			}
			if(numSprite == null && lowname.Contains("num")){
				numSprite = sprite;
			}
		}
		
		foreach (UILabel label in gameObject.GetComponentsInChildren<UILabel>()){
			string lowname = label.name.ToLower();
			if(countLabel == null && lowname.Contains("count")){
				countLabel = label;
			}
		}
		
	}
	
	/// <summary>
	/// If no child matches, every access runs the scan again and returns null.
	/// </summary>
	protected UISprite LockSprite{
		get{
			if(lockSprite == null){
				InitTarget();
			}
			return lockSprite;
		}
	}
	
	protected UISprite GetfreeSprite{
		get{
			if(getfreeSprite == null){
				InitTarget();
			}
			return getfreeSprite;
		}
	}
	
	protected UISprite NumSprite{
		get{
			if(numSprite == null){
				InitTarget();
			}
			return numSprite;
		}
	}
	
	protected UILabel CountLabel{
		get{
			if(countLabel == null){
				InitTarget();
			}
			return countLabel;
		}
	}

	public Vector3 iconDragOffset = Vector3.zero;
	#region implemented abstract members of GameUIDragButton

	public override void OnDragItemUpdate (GameObject go, Vector2 delta)
	{
		base.OnDragItemUpdate (go, delta);

		Vector3 inPos = IconSprite.transform.position;
		// Clamping comes before the offset, so the offset is added to the clamped position.
		inPos.y = Mathf.Max(-0.6f,inPos.y);
		IconSprite.transform.position = inPos;
		
		if (!DragIsBreaked) {
			// TransformPoint applies iconDragOffset in the icon's own local space, scaled and
			// rotated with it.
			IconSprite.transform.position = IconSprite.transform.TransformPoint (iconDragOffset);
		}
	}

	#endregion
}
