/*
 * One selection button on the plaster plate. A button whose name contains 2 to 5 starts locked
 * unless the key "Plaste" plus its name is unlocked. Pressing a locked button plays a reward video
 * if one is ready and otherwise shows a message. A press and release on the item sends its sprite
 * name to the controller, while the background or close object sends an empty string. The
 * controller's mIsCanClick is shared by every button, and the first accepted press clears it, so
 * one choice goes through per plate opening.
 */
using UnityEngine;

public class GameHospitalWoundplaseSelectData : MonoBehaviour
{	
	public Vector3 onNormalScale;
	public Vector3 onPressedScale;

	public Transform targetSpriteTrans;
	private string targetSpriteName;
	public GameHospitalWoundplastController targetWoundplastController;
	private bool pIsWork = false;
	private bool pIsLock = false;

	public GameObject targetShieldObj;

	public GameObject targetBgObj;

	public GameObject targetCloseObj;

	public GameObject getFree;

	void Start ()
	{
		InitLockState ();
		UISprite targetSprite = targetSpriteTrans.GetComponent<UISprite> ();
		// The sprite name is read once here, and this is the value sent on selection.
		targetSpriteName = targetSprite.spriteName;
		UIEventListener.Get (gameObject).onPress =  new  UIEventListener.BoolDelegate(OnItemPressed);
		UIEventListener.Get (targetBgObj).onPress = new UIEventListener.BoolDelegate (OnClosePressed);
		UIEventListener.Get (targetCloseObj).onPress = new UIEventListener.BoolDelegate (OnClosePressed);
		WJUtils.OnGetFreeRewardVideoClose += new WJUtils.RewardVideoCallbackDelegate (OnRewardClosedCallback);
	}

	private void InitLockState ()
	{
		// Any occurrence counts, so a name such as Item12 also goes through the unlock check.
		if (gameObject.name.Contains ("2") || gameObject.name.Contains ("3") || gameObject.name.Contains ("4") || gameObject.name.Contains ("5"))
		{
			if (!WJUtils.IsGetFreeUnlocked ("Plaste" + gameObject.name))
			{
				pIsLock = true;
				getFree.SetActive (true);
				return;
			}
		}
		pIsLock = false;
		getFree.SetActive (false);
	}

	private void OnRewardClosedCallback (string rewardkey, int rewardTag)
	{
		if (WJUtils.IsGetFreeUnlocked (rewardkey) && rewardkey == "Plaste" + gameObject.name)
		{
			pIsLock = false;
			getFree.SetActive (false);
			// A full press then release runs the normal selection path, which still requires
			// mIsCanClick.
			OnItemPressed (gameObject, true);
			OnItemPressed (gameObject, false);
		}
	}

	void OnDestroy ()
	{
		// Removing a fresh delegate works because delegate equality compares target and method.
		WJUtils.OnGetFreeRewardVideoClose -= new WJUtils.RewardVideoCallbackDelegate (OnRewardClosedCallback);
	}

	void OnItemPressed (GameObject pObj , bool pIsDown)
	{
		if (pIsDown && pIsLock)
		{
			if (TorvilorCommon.IsGetFreeRewardVideoReady ())
			{
				WJUtils.PlayGetFreeRewardVideo ("Plaste" + gameObject.name, true);
				return;
			}
			WJUtils.ShowMessageBox ("请连接网络后免费解锁");
			return;
		}
		if (pIsDown)
		{
			if (!targetWoundplastController.mIsCanClick)
			{
				return;
			}
			targetSpriteTrans.localScale = onPressedScale;
			targetWoundplastController.mIsCanClick = false;
			pIsWork = true;
			targetShieldObj.SetActive(true);
		}
		else
		{
			// The scale resets on every release, even when the press was rejected, but the message
			// is sent only if this button accepted the press.
			targetSpriteTrans.localScale = onNormalScale;
			if (!pIsWork)
			{
				return;
			}
			targetWoundplastController.GetWoundplastSelectMessage(targetSpriteName);
			pIsWork = false;
			// The shield stays up for 0.3 s more, matching the plate's hide animation.
			Invoke("HideShield",0.3f);
		}
	}

	void OnClosePressed (GameObject pObj , bool pIsDown)
	{
		if (pIsDown)
		{
			if (!targetWoundplastController.mIsCanClick)
			{
				return;
			}
			if (pObj == targetCloseObj)
			{
				targetCloseObj.transform.localScale = onPressedScale;
			}
			targetWoundplastController.mIsCanClick = false;
			pIsWork = true;
			targetShieldObj.SetActive(true);
		}
		else
		{
			if (pObj == targetCloseObj)
			{
				targetCloseObj.transform.localScale = onNormalScale;
			}
			if (!pIsWork)
			{
				return;
			}
			targetWoundplastController.GetWoundplastSelectMessage(string.Empty);
			pIsWork = false;
			Invoke("HideShield",0.3f);
		}
	}

	private void HideShield ()
	{
		targetShieldObj.SetActive(false);
	}
}
