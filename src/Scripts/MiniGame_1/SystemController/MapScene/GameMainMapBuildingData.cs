/*
 * Holds one map building's settings and wraps its Animation: sets the speed of the default clip,
 * plays that clip when it is idle, and tints every mesh under it for the locked or unlocked state.
 * Each method returns quietly when no Animation is assigned.
 */
using UnityEngine;

public class GameMainMapBuildingData : MonoBehaviour
{
	#region --- 公共变量
	public GameBuildingType bulidType;
	public Animation targetAnimation;
	public GameSceneId targetSceneId;//场景ID
    public Vector3 cameraTargetPos;
	public Color sceneLockedColor;
	public Color sceneUnLockedColor;

    #endregion


    #region --- 私有变量


    #endregion

    #region --- 外部调用函数
    public void SetAnimationSpeed (float pTargetSpeed)
	{
		if (!targetAnimation) {
			return;
		}
		if (targetAnimation.clip == null) {
			return;
		}
		string tempName = targetAnimation.clip.name;
		// Indexing by the clip's name returns its AnimationState, so the speed applies only to the
		// default clip.
		targetAnimation [tempName].speed = pTargetSpeed;
	}

	public void PlayTargetAnimation ()
	{
		if (!targetAnimation) {
			return;
		}
		if (targetAnimation.clip == null) {
			return;
		}
		if (targetAnimation.isPlaying) {
			return;
		}
		targetAnimation.Play ();
	}

	//修改场景颜色
	public void ChangeSceneBuildingColor (bool pIsLock)
	{
		if (!targetAnimation) {
			return;
		}
		Color tempColor = pIsLock ? sceneLockedColor : sceneUnLockedColor;
		// Collects the renderers on the animation's own object and its active children.
		MeshRenderer[] tempRenders = targetAnimation.GetComponentsInChildren<MeshRenderer> ();
		if (tempRenders.Length != 0) {
			for (int i = 0; i < tempRenders.Length; i++) {
				// Reading .material gives each renderer its own material instance, so the tint
				// leaves the shared asset unchanged.
				tempRenders [i].material.color = tempColor;
			}
		}
		SkinnedMeshRenderer[] tempSkRenders = targetAnimation.GetComponentsInChildren<SkinnedMeshRenderer> ();
		if (tempSkRenders.Length != 0) {
			for (int i = 0; i < tempSkRenders.Length; i++) {
				tempSkRenders [i].material.color = tempColor;
			}
		}
	}
    #endregion
}
