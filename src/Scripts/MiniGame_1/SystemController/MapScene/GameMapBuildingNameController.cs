/*
 * Shows a building's name label on the map that pops in and is tinted by lock state. Start records
 * the label's scale and shrinks it to 0.01. StartChangeColor picks the color in CheckLockColor and
 * scales the label back elastically over one second. The FeedOutdoor label unlocks when an
 * invitation time remains or the scene is allowed. Update rechecks that after StartChangeColor
 * until it unlocks.
 */
using UnityEngine;

public class GameMapBuildingNameController : MonoBehaviour
{
	#region --- 公共变量
	Camera mUICamera;
	public GameSceneId targetSceneId;
	public Color targetUnLockedColor;
	public Color targetLockedColor;
    #endregion


    #region --- 私有变量
	UITexture selfUITexture;
	Color mSelfToColor;
	Vector3 mSelfScaleRecord;

    // 私有变量
    #endregion


    #region --- 系统函数
	void Start ()
	{
		
		mSelfScaleRecord = transform.localScale;
		selfUITexture = this.gameObject.GetComponent<UITexture> ();
		transform.localScale = Vector3.one * 0.01f;
	}

	void Update ()
	{
		if (targetSceneId != GameSceneId.FeedOutdoor) {
			return;
		}
		// Set by StartChangeColor and cleared on unlock, so the check stops once it succeeds.
		if (!mIsNeedChange) {
			return;
		}
		if ((GameData.SharedData.InvitationRemainingTimes > 0 || GameData.SharedData.IsSceneAllowEnter (targetSceneId))) {
			selfUITexture.color = targetUnLockedColor;
			mSelfToColor = targetUnLockedColor;
			mIsNeedChange = false;
		}
    }
	#endregion


	#region --- 初始化
	private void CheckLockColor ()
	{
		if (targetSceneId == GameSceneId.FeedOutdoor) {
			if (GameData.SharedData.InvitationRemainingTimes > 0 || GameData.SharedData.IsSceneAllowEnter (targetSceneId)) {
				selfUITexture.color = targetUnLockedColor;
				mSelfToColor = targetUnLockedColor;
			} else {
				selfUITexture.color = targetLockedColor;
				mSelfToColor = targetLockedColor;
			}
		} else {
			// Other scenes are gated by scene access only when WJUtils reports this channel name;
			// everywhere else they show as unlocked.
			if (WJUtils.GetChannelName () == "HUAWEI") {
				if (GameData.SharedData.IsSceneAllowEnter (targetSceneId)) {
					selfUITexture.color = targetUnLockedColor;
					mSelfToColor = targetUnLockedColor;
				} else {
					selfUITexture.color = targetLockedColor;
					mSelfToColor = targetLockedColor;
				}
			} else {
				selfUITexture.color = targetUnLockedColor;
				mSelfToColor = targetUnLockedColor;
			}
		}
	}
	
	#endregion
	

	#region --- 外部调用函数


	#endregion


	#region --- 自身 内部调用函数

	private void OnItemPress (GameObject pObj, bool pIsDown)
	{
		if (pIsDown) {
			// Uses absolute scales of 1.3 and 1, not the recorded mSelfScaleRecord.
			transform.localScale = Vector3.one * 1.3f;
		} else {
			transform.localScale = Vector3.one;
		}
	}

	bool mIsNeedChange;
	public void StartChangeColor ()
	{
		mIsNeedChange = true;
		CheckLockColor ();
		iTween.ScaleTo (this.gameObject, iTween.Hash ("scale", mSelfScaleRecord, "time", 1f, "easetype", iTween.EaseType.easeOutElastic));
	}

	private void ChangeColorAlpha (float pValue)
	{
		// Changes only the alpha and keeps the current RGB.
		Color tempColor = selfUITexture.color;
		tempColor.a = pValue;
		selfUITexture.color = tempColor;
	}

	#endregion
}
