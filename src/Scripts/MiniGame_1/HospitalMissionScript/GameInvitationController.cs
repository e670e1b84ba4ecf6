/*
 * Tracks a daily invitation allowance and, when none remains, shows a countdown to midnight on a
 * label. InitInvitationData must run first: it caches GameData, instantiates the prefab from
 * Resources and finds the label by name. Update waits for GameMainController's daily-present flag,
 * then runs ResetInvitationDatas every frame and refreshes the countdown at most once per second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameInvitationController : MonoBehaviour
{
	#region --- 公共变量
	GameData mData;
	UILabel mRemainingTimeLabel;
	GameObject mInvitationParentObj;
	string mInvitationPrefabResName = "InvatationPrefab";
	bool mIsShouldShowRemainingTime;
	bool mIsShouldShowInvatation;
	float mTimeDuration;
	public bool mIsInvitationShowing { get; set; }
	bool mIsStartCheck;
    #endregion


    #region --- 私有变量

	
	// 私有变量
	#endregion


	#region --- 系统函数
	void Start ()
	{
	}

	void Update ()
	{
		if (!GameMainController.SharedController.ShouldCheckDailyPresent) {
			return;
		}
		// remainingTime
		ResetInvitationDatas ();
		// mTimeDuration holds the next refresh time; a refresh at Time.time 12.3 schedules the
		// next one for 13.3.
		if (mIsShouldShowRemainingTime && mTimeDuration < Time.time) {
			SetRemaingDateTimeData ();
			mTimeDuration = Time.time + 1f;
		}
    }
	#endregion


	#region --- 初始化
	public void InitInvitationData ()
	{
		mData = GameData.SharedData;
		GameObject tempPrefab = Resources.Load (mInvitationPrefabResName, typeof(GameObject)) as GameObject;
		if (tempPrefab == null) {
			Debug.LogWarning ("GameInvitationController -> invitation prefab is null !!!");
			return;
		}
		mInvitationParentObj = GameObject.Instantiate (tempPrefab, new Vector3 (0, 0.15F, 0.175F), Quaternion.identity) as GameObject;
		// GameObject.Find only returns active objects, so the label must be active when this runs.
		mRemainingTimeLabel = GameObject.Find ("Label_Invitation_Time").GetComponent<UILabel> ();
		mRemainingTimeLabel.text = string.Empty;
	}
	#endregion
	
	#region --- 外部调用函数
	public IEnumerator ShowInvitationObj (bool pIsSet = false)
	{
		if (!mIsShouldShowRemainingTime) {
			StopRemaingTime ();
		}
		if (pIsSet) {//点击邀请不再弹出界面
			mIsShouldShowInvatation = false;
		}
		mInvitationParentObj.transform.position = new Vector3 (0, 0.15F, 0.175F);
		mInvitationParentObj.transform.localScale = Vector3.one;
		// Pops the object from 0.01 to full scale over 0.4 seconds.
		iTween.ScaleFrom (mInvitationParentObj, iTween.Hash ("scale", Vector3.one * 0.01F, "time", 0.4F, "easetype", iTween.EaseType.easeOutBack));
		yield break;
	}

	public GameObject InvitationObj {
		get {
			return mInvitationParentObj;
		}
	}

	public bool CheckShouldAddInvatation {
		get {
			return mIsShouldShowInvatation;
		}
	}
	#endregion


	#region --- 自身 内部调用函数

    void ResetInvitationDatas()
    {

        // Nothing happens while IsSceneReleasedAllowEnter reports the InvitationAllowSceneId
        // scene.
        if (mData.IsSceneReleasedAllowEnter (mData.InvitationAllowSceneId)) {
            return;
        }
		// A nonzero interval adds one remaining time, and requests the popup unless it is already
		// showing.
		if (mData.DailyPresentIntervalDays != 0) {
			mData.InvitationAddRemainingTimes (1);
            if (!mIsInvitationShowing)
            {
                mIsShouldShowInvatation = true;
            }
        }
		mData.DailyPresentSaveDate ();
        mData.SaveRecord();
        // The countdown runs only when no invitation times remain.
        if (mData.InvitationHasRemainingTimes) {
			mIsShouldShowRemainingTime = false;
		} else {
			mIsShouldShowRemainingTime = true;
		}
    }



	void SetRemaingDateTimeData ()
	{
		DateTime nowDate = DateTime.Now;
		DateTime compareDate = DateTime.Today.AddDays (1);
		// Time left until next midnight: at 21:15:30 this shows 02:44:30. The span is always under
		// one day, so Hours covers it.
		TimeSpan leftTimeSpan = compareDate - nowDate;
		mRemainingTimeLabel.text = string.Format ("{0:D2}:{1:D2}:{2:D2}", leftTimeSpan.Hours, leftTimeSpan.Minutes, leftTimeSpan.Seconds);
    }

	void StopRemaingTime ()
	{
		mIsShouldShowRemainingTime = false;
		mRemainingTimeLabel.text = string.Empty;
	}
    #endregion
}
