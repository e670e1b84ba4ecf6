using UnityEngine;

/// <summary>
/// The gift on the main map: plays its animation (and sound) once when the map asks for it.
/// </summary>
[AddComponentMenu("Game/Map/Gift Controller")]
public class GameMapGiftController : MonoBehaviour
{
	#region --- 公共变量
	public Animation targetAnimation;	// the gift's animation (found in the children when not set)
	#endregion

	#region --- 私有变量
	private bool mNeedPlayAnimation;
	#endregion

	#region --- 系统函数
	void Start()
	{
		if (targetAnimation == null)
		{
			targetAnimation = GetComponentInChildren<Animation>();
		}
	}

	void Update()
	{
		if (!mNeedPlayAnimation)
		{
			return;
		}
		if (targetAnimation == null || targetAnimation.clip == null)
		{
			mNeedPlayAnimation = false;
			return;
		}
		// let a running animation end first
		if (targetAnimation.isPlaying)
		{
			return;
		}

		mNeedPlayAnimation = false;
		targetAnimation.Play(targetAnimation.clip.name);
		GameGlobalDefs.PlayAudioSource(gameObject);
	}
	#endregion

	#region --- 外部调用函数
	/// <summary>
	/// Asks the gift to play its animation (once, as soon as it is free).
	/// </summary>
	public bool NeedPlayAnimation
	{
		set
		{
			mNeedPlayAnimation = value;
		}
	}
	#endregion
}
