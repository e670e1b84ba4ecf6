/*
 * Drives a character's legacy Animation component and a single AudioSource. Each request names a
 * GameCharacterAnimType, GameData.SharedData resolves it to clip and sound names, and the clip is
 * cross-faded in over 0.1 seconds while its sound plays. Single-clip calls and three coroutines
 * share mCurAnimName, mCurAnimNameList and mPlayMode, so a new request rewinds or replaces what
 * the previous one left. InitAnimationCompoment must run first, since it sets the Animation and
 * GameData references every lookup uses. Queues advance by waiting each clip's length and end
 * through mIsNeedLoop or by coroutine name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameAnimPlayerController : MonoBehaviour {
	/// <summary>
	/// Set by InitAnimationCompoment; PlayCharacterAnim, PlayCharacterAnimsQueue and
	/// SetCharacterAnimSpeed do nothing while it is null, the other members use it unchecked.
	/// </summary>
	private Animation mCharacterAnimation;
	private GameData mData;
	/// <summary>
	/// Working copy of the current list; the coroutines replace it with a new list built from the
	/// GameData list, so playback never alters the list GameData returned.
	/// </summary>
	private List<GameSceneSimpleAnimData> mCurAnimNameList;
	/// <summary>
	/// Last index stored by RandomIndex.
	/// </summary>
	private int mCurAnimIndex;
	/// <summary>
	/// Loop condition for PlayListAnims and PlaySingleListAnims; clearing it ends them at their
	/// next check, after the current wait finishes.
	/// </summary>
	private bool mIsNeedLoop;
	/// <summary>
	/// Read by AutoPlayAnims and PlaySingleListAnims to choose between sequential and random order.
	/// </summary>
	private AnimListPlayMode mPlayMode;

	private void Start()
	{
		// The coroutines replace this list, but AutoPlayAnims calls Clear on it before its first
		// replacement, so it must already exist.
		mCurAnimNameList=new List<GameSceneSimpleAnimData>();
	}

	/// <summary>
	/// Inits the animation compoment.
	/// </summary>
	/// <param name="pTargetTrans">P target trans.</param>
	public void InitAnimationCompoment(Transform pTargetTrans=null)
	{
		// Without a target the Animation on this object is used, otherwise the one on the given
		// transform, such as a separate model object.
		if(pTargetTrans==null)
		{
			mCharacterAnimation=GetComponent<Animation>();
			Debug.LogWarning("XXX");
		}
		else
		{
			mCharacterAnimation=pTargetTrans.GetComponent<Animation>();
		}
		mData=GameData.SharedData;
	}

	/// <summary>
	/// Plaies the character animation.
	/// </summary>
	/// <param name="pCharacterAnimType">P character animation type.</param>
	/// <param name="pCharacterAnimWrapMode">P character animation wrap mode.</param>
	public void PlayCharacterAnim(GameCharacterAnimType pCharacterAnimType,WrapMode pCharacterAnimWrapMode=WrapMode.Once)
	{
		if(mCharacterAnimation==null)
		{
			return;
		}
		// Stopping by name only affects coroutines started by name, so this cancels a queue from
		// PlayCharacterAnimsQueue; PlayListAnims, started with a handle, keeps running.
		StopCoroutine("AutoPlayAnims");

		GameSceneSimpleAnimData pGameSimpleAniData=mData.GameSceneAnimDatas(pCharacterAnimType);
		string pTempAnimName=pGameSimpleAniData.TargetAnimName;
		string pTempAudioName=pGameSimpleAniData.TargetAudionName;

		// The wrap mode is set on the clip's AnimationState before fading, so a WrapMode.Loop call
		// keeps repeating until another clip replaces it.
		mCharacterAnimation[pTempAnimName].wrapMode=pCharacterAnimWrapMode;
		mCharacterAnimation.CrossFade (pTempAnimName, 0.1f);
		PlayAnimTargetAudio(pTempAudioName);

		// The clip being left gets WrapMode.Once back and is rewound, so if faded in later it
		// starts from its beginning and does not keep looping; mCurAnimName starts empty, so the
		// first call skips this.
		if(mCurAnimName!=string.Empty &&mCurAnimName!=pTempAnimName)
		{
			mCharacterAnimation[mCurAnimName].wrapMode=WrapMode.Once;
			mCharacterAnimation.Rewind(mCurAnimName);
		}
		mCurAnimName=pTempAnimName;
	}

	/// <summary>
	/// Plaies the character animation.
	/// </summary>
	/// <param name="pTargetname">P target name.</param>
	/// <param name="pWrapMode">P wrap mode.</param>
	public void PlayCharacterOneAnim(string pTargetname,WrapMode pWrapMode=WrapMode.Once)
	{
		// Unlike PlayCharacterAnim there is no null check, and the clip name also serves as the
		// Resources audio path; if no AudioClip exists under that name no sound plays.
		StopCoroutine("AutoPlayAnims");
		mCharacterAnimation[pTargetname].wrapMode=pWrapMode;
		mCharacterAnimation.CrossFade (pTargetname, 0.1f);
		PlayAnimTargetAudio(pTargetname);

		if(mCurAnimName!=string.Empty &&mCurAnimName!=pTargetname)
		{
			mCharacterAnimation[mCurAnimName].wrapMode=WrapMode.Once;
			mCharacterAnimation.Rewind(mCurAnimName);
		}
		mCurAnimName=pTargetname;
	}




	/// <summary>
	/// Plaies the character animation list.
	/// </summary>
	/// <param name="pCharacterAnimType">P character animation type.</param>
	/// <param name="pEndAnimType">P end animation type.</param>
	/// <param name="pIsLoopSecond">If set to <c>true</c> p is loop second.</param>
	public void PlayCharacterAnimsQueue(GameCharacterAnimType pCharacterAnimType,GameCharacterAnimType pEndAnimType,bool pIsLoopSecond=true,AnimListPlayMode pMode=AnimListPlayMode.RandomList)
	{
		if(mCharacterAnimation==null)
		{
			return;
		}
		// Stored before the coroutine starts because AutoPlayAnims reads them only after the first
		// clip has finished.
		mIsLoopList=pIsLoopSecond;
		mPlayMode=pMode;
		StopCoroutine("AutoPlayAnims");
		//播放第一个动作
		PlayCharacterAnim(pCharacterAnimType);
		//开启循环播放后续动作
		StartCoroutine("AutoPlayAnims",pEndAnimType);
	}

	/// <summary>
	/// Stops the character animation.
	/// </summary>
	public void StopCharacterAnim()
	{
		// Clearing the flag ends PlayListAnims and PlaySingleListAnims at their next check, the
		// name-based stop ends AutoPlayAnims, and the shared AudioSource is stopped as well.
		mIsNeedLoop=false;
		StopCoroutine("AutoPlayAnims");
		mCharacterAnimation.Stop();
		StopTargetAudio();
	}
		
	/// <summary>
	/// Checks at the end of each frame until the first clip stops, which it does because
	/// PlayCharacterAnim defaults to WrapMode.Once. Then the end type's clip, if GameData has one,
	/// loops, and the end type's list, if any, plays as mIsLoopList and mPlayMode dictate. An end
	/// type of None leaves the character on the finished first clip.
	/// </summary>
	private IEnumerator AutoPlayAnims(GameCharacterAnimType pEndType)
	{
		string pTempAudioName;
		while(mCharacterAnimation.IsPlaying(mCurAnimName))
		{
			yield return new WaitForEndOfFrame();
		}
		//对于第一个动作为静止类型的判断
		if(pEndType==GameCharacterAnimType.None)
		{
			yield break;
		}
		//非静止类动作初始化播放
		if(mData.GameSceneAnimDatas(pEndType)!=null)
		{
			GameSceneSimpleAnimData pEndAnimData=mData.GameSceneAnimDatas(pEndType);
			string pEndAnimName=pEndAnimData.TargetAnimName;
			mCharacterAnimation[pEndAnimName].wrapMode=WrapMode.Loop;
			mCharacterAnimation.CrossFade (pEndAnimName, 0.1f);
			PlayAnimTargetAudio(pEndAnimData.TargetAudionName);
			if(mCurAnimName!=string.Empty &&mCurAnimName!=pEndAnimName)
			{
				mCharacterAnimation[mCurAnimName].wrapMode=WrapMode.Once;
				mCharacterAnimation.Rewind(mCurAnimName);
			}
			mCurAnimName=pEndAnimName;
		}
		//动作队列获取
		if(mData.GameScenePlayerAnimDatas(pEndType)==null)
		{
			yield break;
		}
		
		mCurAnimNameList.Clear();
		List<GameSceneSimpleAnimData> pTempDatas=mData.GameScenePlayerAnimDatas(pEndType);
		mCurAnimNameList=new List<GameSceneSimpleAnimData>(pTempDatas);

		if(mIsLoopList)
		{
			switch(mPlayMode)
			{
			// Sequential cycle: with three entries the order is 0, 1, 2, 0, 1, and so on, each
			// held for its clip length, until the coroutine is stopped by name.
			case AnimListPlayMode.OneByOneCycle:
				//顺序播放
				int pCurIndex=0;
				while(true)
				{
					GameSceneSimpleAnimData pTargetData=mCurAnimNameList[pCurIndex];
					string pTargetName=pTargetData.TargetAnimName;
					float pTargetLength=mCharacterAnimation.GetClip(pTargetName).length;

					pTempAudioName=pTargetData.TargetAudionName;
					PlayAnimTargetAudio(pTempAudioName);

					mCharacterAnimation.CrossFade (pTargetName, 0.1f);

					pCurIndex++;
					if(pCurIndex==mCurAnimNameList.Count)
					{
						pCurIndex=0;
					}
					yield return new WaitForSeconds(pTargetLength);
				}

			case AnimListPlayMode.RandomList:
				while(true)
				{
					// Random.Range with int bounds excludes the maximum, so the index runs from 0
					// to Count-1; the same entry can be picked twice in a row.
					int randomIndex=UnityEngine.Random.Range(0,mCurAnimNameList.Count);
					GameSceneSimpleAnimData pTargetData=mCurAnimNameList[randomIndex];
					pTempAudioName=pTargetData.TargetAudionName;
					PlayAnimTargetAudio(pTempAudioName);

					string pTargetAminName=pTargetData.TargetAnimName;
					float pAnimLength=mCharacterAnimation.GetClip(pTargetAminName).length;
					mCharacterAnimation.CrossFade (pTargetAminName, 0.1f);

					yield return new WaitForSeconds(pAnimLength);
				}

			// Any other mode starts no list, so the end clip keeps looping.
			default:
				break;
			}
		}
		else
		{
			//顺序播放一遍,最后一个动作循环
			int pCurIndex=0;
			// Index of the last entry, which is the one looped; four entries play 0, 1 and 2 once
			// each, then 3 loops. With one entry the while loop is skipped and that entry loops at
			// once.
			int pTotalAnimNum=mCurAnimNameList.Count-1;
			while(pCurIndex<pTotalAnimNum)
			{
				pTempAudioName=mCurAnimNameList[pCurIndex].TargetAudionName;
				PlayAnimTargetAudio(pTempAudioName);

				string pTargetAminName=mCurAnimNameList[pCurIndex].TargetAnimName;
				float pAnimLength=mCharacterAnimation.GetClip(pTargetAminName).length;
				mCharacterAnimation.CrossFade(pTargetAminName, 0.1f);
				yield return new WaitForSeconds(pAnimLength);
				pCurIndex++;
			}
			string pLastAniName=mCurAnimNameList[pTotalAnimNum].TargetAnimName;
			mCharacterAnimation[pLastAniName].wrapMode=WrapMode.Loop;
			mCharacterAnimation.CrossFade(mCurAnimNameList[pTotalAnimNum].TargetAnimName, 0.1f);

			pTempAudioName=mCurAnimNameList[pTotalAnimNum].TargetAudionName;
			PlayAnimTargetAudio(pTempAudioName);
		}
	}

	/// <summary>
	/// Plaies the character animation list to list.
	/// </summary>
	/// <param name="pFirstList">P first list.</param>
	/// <param name="pEndList">P end list.</param>
	public void PlayCharacterAnimListToList(GameCharacterAnimType pFirstList,GameCharacterAnimType pEndList)
	{
		mIsNeedLoop=true;
		// This coroutine is tracked by handle, so it is stopped here rather than by name;
		// StopCharacterAnim reaches it only through mIsNeedLoop.
		if(mListAnimsCoroutine!=null)
		{
			StopCoroutine(mListAnimsCoroutine);
		}
		mListAnimsCoroutine=StartCoroutine(PlayListAnims(pFirstList,pEndList));
	}

	/// <summary>
	/// Handle to the running PlayListAnims, null until PlayCharacterAnimListToList first runs.
	/// </summary>
	private Coroutine mListAnimsCoroutine;

	/// <summary>
	/// Plays each entry of the first list once in order, waiting each clip's length, then picks
	/// random entries of the second list while mIsNeedLoop stays true.
	/// </summary>
	private IEnumerator PlayListAnims(GameCharacterAnimType pFirstListAnim,GameCharacterAnimType pEndListAnim)
	{
		//播放第一个动作
		List<GameSceneSimpleAnimData> pTempDatas=mData.GameScenePlayerAnimDatas(pFirstListAnim);
		mCurAnimNameList=new List<GameSceneSimpleAnimData>(pTempDatas);
		for(int pNum=0;pNum <mCurAnimNameList.Count && mIsNeedLoop;pNum++)
		{
			PlayAnimTargetAudio(mCurAnimNameList[pNum].TargetAudionName);

			string pTargetAminName=mCurAnimNameList[pNum].TargetAnimName;
			float pAnimLength=mCharacterAnimation.GetClip(pTargetAminName).length;
			mCharacterAnimation.CrossFade(pTargetAminName, 0.1f);
			yield return new WaitForSeconds(pAnimLength);
		}

		// Cleared during the first list, so the random second phase is skipped.
		if(!mIsNeedLoop)
		{
			yield break;
		}
		//播放循环动作
		pTempDatas=mData.GameScenePlayerAnimDatas(pEndListAnim);
		mCurAnimNameList=new List<GameSceneSimpleAnimData>(pTempDatas);
		while(mIsNeedLoop)
		{
			int randomIndex=UnityEngine.Random.Range(0,mCurAnimNameList.Count);

			string pTargetAminName=mCurAnimNameList[randomIndex].TargetAnimName;
			float pAnimLength=mCharacterAnimation.GetClip(pTargetAminName).length;
			mCharacterAnimation.CrossFade(pTargetAminName, 0.1f);

			PlayAnimTargetAudio(mCurAnimNameList[randomIndex].TargetAudionName);

			yield return new WaitForSeconds(pAnimLength);
		}
	}

	/// <summary>
	/// Plaies the character animation list.
	/// </summary>
	/// <param name="pAnimList">P anim list.</param>
	/// <param name="pPlayMode">P play mode.</param>
	public void PlayAnimationList(GameCharacterAnimType pAnimList,AnimListPlayMode pPlayMode)
	{
		mPlayMode=pPlayMode;
		mIsNeedLoop=true;
		// Restarting by name keeps at most one PlaySingleListAnims running.
		StopCoroutine("PlaySingleListAnims");
		StartCoroutine("PlaySingleListAnims",pAnimList);
	}
	/// <summary>
	/// Each step goes through PlayCharacterOneAnim, which also stops AutoPlayAnims, rewinds the
	/// previous clip and plays a sound named after the clip.
	/// </summary>
	private IEnumerator PlaySingleListAnims(GameCharacterAnimType pTempAnimList)
	{
		List<GameSceneSimpleAnimData> pTempDatas=mData.GameScenePlayerAnimDatas(pTempAnimList);
		mCurAnimNameList=new List<GameSceneSimpleAnimData>(pTempDatas);
		//播放列表随机出动作之一
		Debug.LogWarning("num "+mCurAnimNameList.Count);
		switch(mPlayMode)
		{
		case AnimListPlayMode.RandomList:
			while(mIsNeedLoop)
			{
				int randomIndex=UnityEngine.Random.Range(0,mCurAnimNameList.Count);
				float pAnimLength=mCharacterAnimation.GetClip(mCurAnimNameList[randomIndex].TargetAnimName).length;

				PlayCharacterOneAnim(mCurAnimNameList[randomIndex].TargetAnimName,WrapMode.Once);

				yield return new WaitForSeconds(pAnimLength);
			}
			break;

		case AnimListPlayMode.OneByOneCycle:
			//按顺序播放
			int pCurIndex=0;
			while(mIsNeedLoop)
			{
				float pAnimLength=mCharacterAnimation.GetClip(mCurAnimNameList[pCurIndex].TargetAnimName).length;

				PlayCharacterOneAnim(mCurAnimNameList[pCurIndex].TargetAnimName,WrapMode.Once);

				pCurIndex++;
				if(pCurIndex==mCurAnimNameList.Count)
				{
					pCurIndex=0;
				}
				yield return new WaitForSeconds(pAnimLength);
			}
			break;

		// Any other mode plays nothing and the coroutine ends.
		default:
			break;
		}
	}

	/// <summary>
	/// Plaies the anim target audio.
	/// </summary>
	/// <param name="pTempName">P temp name.</param>
	private void PlayAnimTargetAudio(string pTempName)
	{
		// An empty name means no sound; it also returns while music is switched off in
		// GameMainController.
		if(pTempName==string.Empty)
		{
			return;
		}
		if (GameMainController.SharedController.MusicIsOn == false) {
			return;
		}
		// The AudioSource is created on first use and shared with PlayTargetAudio, so a clip set
		// here replaces one playing there.
		AudioSource pCharacterAudio=transform.GetComponent<AudioSource>();
		if(pCharacterAudio==null)
		{
			pCharacterAudio=gameObject.AddComponent<AudioSource>();
		}

		// Loaded from a Resources path on every call; a missing clip ends the call silently.
		AudioClip pTempAudio = Resources.Load (pTempName,typeof(AudioClip)) as AudioClip;
		if(pTempAudio==null)
		{
			return;
		}
		pCharacterAudio.loop=false;
		pCharacterAudio.clip=pTempAudio;
		pCharacterAudio.Play();
	}

	/// <summary>
	/// Stops the anim target audio.
	/// </summary>
	private void StopAnimTargetAudio()
	{
		// Adds an AudioSource if none exists, so Stop always has a target.
		AudioSource pCharacterAudio=transform.GetComponent<AudioSource>();
		if(pCharacterAudio==null)
		{
			pCharacterAudio=gameObject.AddComponent<AudioSource>();
		}
		pCharacterAudio.Stop();
	}

	/// <summary>
	/// Judge the particular animation isPlaying Method or not.
	/// </summary>
	/// <returns><c>true</c>, if playing animation was ised, <c>false</c> otherwise.</returns>
	/// <param name="pAniName">P animation nmae.</param>
	public bool IsPlayingAnimation(string pAniName)
	{
		// A name with no clip logs an error and reports false instead of querying playback.
		if(mCharacterAnimation.GetClip(pAniName)==null)
		{
			Debug.LogError("GameAnimPlayerController find animation clip error !");
			return false;
		}
		return mCharacterAnimation.IsPlaying(pAniName);
	}

	/// <summary>
	/// Gets the clip length.
	/// </summary>
	/// <returns>The animClip length.</returns>
	/// <param name="pAniName">P animation nmae.</param>
	public float TargetAnimClipLength(string pAniName)
	{
		// A missing clip logs an error and returns 100 seconds in place of a length.
		if(mCharacterAnimation.GetClip(pAniName)==null)
		{
			Debug.LogError("GameAnimPlayerController find animation clip error !");
			return 100f;
		}
		return mCharacterAnimation.GetClip(pAniName).length;
	}

	/// <summary>
	/// Sets the current animation info.
	/// </summary>
	private void SetListCurAnim()
	{
		
	}

	/// <summary>
	/// 随机获取一个基于动作集合的索引
	/// </summary>
	/// <param name="pIsDefferent">If set to <c>true</c> p is defferent.</param>
	private void RandomIndex(bool pIsDefferent=false)
	{
		// Draws from 0 to Count-1 and draws again until the result differs from the index stored
		// last.
		int pIndex=UnityEngine.Random.Range(0,mCurAnimNameList.Count);
		if(pIndex==mCurAnimIndex)
		{
			RandomIndex(true);
		}
		else
		{
			mCurAnimIndex=pIndex;
		}
	}

	/// <summary>
	/// 设置动画播放速度
	/// </summary>
	/// <param name="pCharacterAnimType">P character animation type.</param>
	/// <param name="pAnimSpeedValue">P animation speed value.</param>
	public void SetCharacterAnimSpeed(GameCharacterAnimType pCharacterAnimType,float pAnimSpeedValue)
	{
		if(mCharacterAnimation==null)
		{
			return;
		}
				
		// Speed is set on the AnimationState, so it persists for that clip in later plays; 0.5
		// plays it at half rate, 2 at double.
		string pTempAnimName=mData.GameSceneAnimDatas(pCharacterAnimType).TargetAnimName;
		mCharacterAnimation[pTempAnimName].speed=pAnimSpeedValue;
	}

	/// <summary>
	/// Plaies the targe tAudio.
	/// </summary>
	/// <param name="pAudioClip">P audio clip.</param>
	/// <param name="pIsLoop">If set to <c>true</c> p is loop.</param>
	/// <param name="pIsOneShot">If set to <c>true</c> p is one shot.</param>
	/// <param name="pVolume">P volume.</param>
	public void PlayTargetAudio(AudioClip pAudioClip,bool pIsLoop=false,bool pIsOneShot=false,float pVolume=1f)
	{
		AudioSource pTargetAudio=transform.GetComponent<AudioSource>();
		if(pTargetAudio==null)
		{
			pTargetAudio=gameObject.AddComponent<AudioSource>();
		}
		// The AudioSource is added even when no clip is given.
		if(pAudioClip==null)
		{
			return;
		}
		// PlayOneShot layers the clip on top without changing the source's clip, loop or volume;
		// the volume scales that shot only.
		if(pIsOneShot)
		{
			pTargetAudio.PlayOneShot(pAudioClip,pVolume);
			return;
		}
		pTargetAudio.volume=pVolume;
		pTargetAudio.loop=pIsLoop;
		pTargetAudio.clip=pAudioClip;
		pTargetAudio.Play();
	}

	/// <summary>
	/// Stops the targe taudio.
	/// </summary>
	public void StopTargetAudio()
	{
		AudioSource pTargetAudio=transform.GetComponent<AudioSource>();
		if(pTargetAudio==null)
		{
			pTargetAudio=gameObject.AddComponent<AudioSource>();
		}
		pTargetAudio.Stop();
	}

	/// <summary>
	/// Gets the target audio clip length (a fixed value).
	/// </summary>
	/// <returns>The targe taudio clip length.</returns>
	public float GetTargetAudioClipLength()
	{
		return 1f;
	}

	/// <summary>
	/// Clip last started by a single-clip call or by AutoPlayAnims' end clip; the list steps in
	/// AutoPlayAnims and PlayListAnims leave it unchanged.
	/// </summary>
	string mCurAnimName=string.Empty;

	/// <summary>
	/// Chooses AutoPlayAnims' branch: true cycles the list, false plays it once and loops its last
	/// entry.
	/// </summary>
	bool mIsLoopList=true;
}
