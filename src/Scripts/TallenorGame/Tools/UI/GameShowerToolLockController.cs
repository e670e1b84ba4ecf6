/*
 * Controls the lock and get-free buttons of a shower tool. While mIsNeedCheck is set, Update hides
 * both buttons when ads are removed and otherwise shows only get-free. Clicking get-free stops the
 * checks and plays a reward video. Its result either unlocks the tool with particle and audio
 * feedback or resumes checking. The other button opens the store.
 */
using UnityEngine;

public class GameShowerToolLockController : MonoBehaviour {

	public GameObject mGetFreeObj;
	public GameObject mLockObj;

	private bool mIsNeedCheck = true;

	private GameData mData;
	private TallenorAdRewardController mAdRewardController;
	private GameShowerSceneManager mShowerController;

	void Start () {
		mData = GameData.SharedData;
		mAdRewardController = TallenorAdRewardController.SharedController;
		mShowerController = GameShowerSceneManager.SharedShowerController;

		UIEventListener.Get (mGetFreeObj).onClick = OnButtonItemClick;
		UIEventListener.Get (mLockObj).onClick = OnButtonItemClick;
	}

	void Update () {
		if (mIsNeedCheck) {
			CheckItemIsLockOrGetFree ();
		}
	}

	void OnButtonItemClick(GameObject pObj) {
		if (pObj == mGetFreeObj) {
			// Checks stop first so Update does not show the button again while the video plays.
			mIsNeedCheck = false;
			StartCoroutine (mAdRewardController.PlayRewardVideo ((pIsSucces) => OnRewardVideoFinished (pIsSucces)));
		} else {
			mShowerController.GoToStore ();
			mIsNeedCheck = false;
		}
	}

	void CheckItemIsLockOrGetFree() {
		if (mData.AdsIsRemoved) {
			mIsNeedCheck = false;

			mGetFreeObj.SetActive (false);
			mLockObj.SetActive (false);
		} else {
			mLockObj.SetActive (false);
			mGetFreeObj.SetActive (true);
		}
	}

	void OnRewardVideoFinished(bool pIsSucces) {
		if (pIsSucces) {
			mIsNeedCheck = false;

			mGetFreeObj.SetActive (false);
			mLockObj.SetActive (false);
			mShowerController.PlayTaskCompleteParticleEffect (transform.position, false);
			mShowerController.PlayEffectAudio (GameAudioClipType.Shower_ToolFinishedAudio, false, true, 1f);
		} else {
			mIsNeedCheck = true;
		}
	}
}
