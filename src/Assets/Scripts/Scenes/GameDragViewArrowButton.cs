/*
 * Slides targetTrans, over 0.5 seconds with an overshoot ease, to its starting local position plus
 * moveOffset, on a UIEventListener click or via Move. Repeated calls aim at the same spot, because
 * the origin is captured once in Start.
 */
using UnityEngine;

public class GameDragViewArrowButton : MonoBehaviour
{
	public Vector3 moveOffset;
	public Transform targetTrans;

	private Vector3 mOriginPosition;
	// Use this for initialization
	void Start () 
	{
		mOriginPosition = targetTrans.localPosition;

		UIEventListener.Get(gameObject).onClick = this.OnItemClicked;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	private void OnItemClicked(GameObject go)
	{
		MoveTargetTransform(mOriginPosition + moveOffset);
	}

	public void Move()
	{
		MoveTargetTransform(mOriginPosition + moveOffset);
	}

	private void MoveTargetTransform (Vector3 pTargetPosition)
	{
		iTween.MoveTo(targetTrans.gameObject, iTween.Hash(
			"position"  , pTargetPosition,
			"time"      , 0.5f,
			"islocal"   , true,
			"easetype"  , iTween.EaseType.easeOutBack
			));
	}
}
