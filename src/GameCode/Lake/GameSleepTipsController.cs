/*
 * Fades a tips object in and out with a TweenAlpha, driven by a state machine that runs every
 * frame. From Hide, when AllowShowTips is true and the character is awake, it moves WillShow, then
 * HideToShow, then Show. From Show, when either condition fails, it moves WillHide, then
 * ShowToHide, then Hide. The Will states start the tween within a single frame, and the transition
 * states wait out transitionTotalTime. OnSleepStart, OnSleepEnd and the AllowShowTips setter are
 * its inputs.
 */
using UnityEngine;

public class GameSleepTipsController : MonoBehaviour {
	public float transitionTotalTime = 1.5f;
	
	GameTipsShowStatus mShowStatus;
	float mPassedTime;
	
	TweenAlpha tweenAlpha;

	bool mCharacterIsSleeping = false;
	
	void Start () {
		UpdateShowStatus(GameTipsShowStatus.Hide);
		AllowShowTips = false;
		tweenAlpha = gameObject.GetComponent<TweenAlpha>();
		if(tweenAlpha == null){
			tweenAlpha = gameObject.AddComponent<TweenAlpha>();
		}
	}
	
	void Update () {
		switch(mShowStatus){
			case GameTipsShowStatus.Show:
				if(!AllowShowTips || mCharacterIsSleeping){
					UpdateShowStatus(GameTipsShowStatus.WillHide);
				}
				break;
			case GameTipsShowStatus.WillHide:
				// The collider turns off as soon as hiding begins and comes back only once the tip
				// is fully shown. Taps therefore reach only a fully visible tip.
				gameObject.GetComponent<Collider>().enabled = false;
				tweenAlpha.from = 1;
				tweenAlpha.to = 0;
				tweenAlpha.duration = transitionTotalTime;
				// ResetToBeginning followed by Play(true) restarts the tween forward from its from
				// value.
				tweenAlpha.ResetToBeginning();
				tweenAlpha.Play(true);
				
				UpdateShowStatus(GameTipsShowStatus.ShowToHide);	
				break;
			case GameTipsShowStatus.ShowToHide:
				mPassedTime += Time.deltaTime;
				// The inputs are not checked during a transition, so a fade that has begun always
				// finishes before it can reverse. With the default 1.5 s at 60 fps, this takes
				// about 91 frames.
				if(mPassedTime>transitionTotalTime){
					UpdateShowStatus(GameTipsShowStatus.Hide);			
				}
				break;
			case GameTipsShowStatus.Hide:
				if(AllowShowTips && !mCharacterIsSleeping){
					UpdateShowStatus(GameTipsShowStatus.WillShow);
				}
				break;
			case GameTipsShowStatus.WillShow:
				tweenAlpha.from = 0;
				tweenAlpha.to = 1;
				tweenAlpha.duration = transitionTotalTime;
				tweenAlpha.ResetToBeginning();
				tweenAlpha.Play(true);
				
				UpdateShowStatus(GameTipsShowStatus.HideToShow);	
				break;
			case GameTipsShowStatus.HideToShow:
				mPassedTime += Time.deltaTime;
				if(mPassedTime>transitionTotalTime){
					UpdateShowStatus(GameTipsShowStatus.Show);
					gameObject.GetComponent<Collider>().enabled = true;
				}
				break;
			default:
				break;
		}
	}

	public void OnSleepStart()
	{
		mCharacterIsSleeping = true;
	}

	public void OnSleepEnd()
	{
		mCharacterIsSleeping = false;
	}
	
	public bool AllowShowTips{
		private get;
		set;
	}
	
	/// <summary>
	/// Every status change also resets the transition timer to zero.
	/// </summary>
	void UpdateShowStatus(GameTipsShowStatus pStatus){
		mShowStatus = pStatus;
		mPassedTime = 0;
	}
	
	enum GameTipsShowStatus{
		Show,
		ShowToHide,
		Hide,
		HideToShow,
		WillShow,
		WillHide,
	}
	
}
