/*
 * Blinks a set of tip markers over a target. Positions go from the main camera's world space to
 * screen coordinates and then into the UI camera's world space, with z zeroed each time.
 * StartTipEffect shows and hides the markers for 0.25 s each, up to three times, and always ends
 * with them hidden. It does nothing once mIsHaveComplete is set.
 */
using UnityEngine;
using System.Collections;

public class GameHospitalTipData : MonoBehaviour
{
	public GameObject[] targetTipObjs;

	public bool mIsNeedStopTipEffect
	{
		get;
		set;
	}

	public bool isNeedResetPos;
	public Vector3 targetInitPos;

	public bool mIsHaveComplete
	{
		get;
		set;
	}

	void Start ()
	{
		if (isNeedResetPos)
		{
			for(int i = 0; i < targetTipObjs.Length; i++)
			{
				ResetTransPosition(targetTipObjs[i].transform);
			}
		}
	}

	private void ResetTransPosition (Transform pTrans)
	{
		Vector3 targetPos = Camera.main.WorldToScreenPoint (targetInitPos);
		targetPos = new Vector3(targetPos.x,targetPos.y,0.0f);
		targetPos = transform.GetComponentInParent<Camera>().ScreenToWorldPoint(targetPos);
		targetPos = new Vector3(targetPos.x,targetPos.y,0.0f);
		pTrans.position = targetPos;
	}

	public void ResetXrayTipTranPosition (int pIndex)
	{
		// The target is found by name, so pIndex 2 looks up the object named XRayCollider2.
		Transform targetTrans = GameObject.Find("XRayCollider" + pIndex.ToString()).transform;
		Vector3 targetPos = Camera.main.WorldToScreenPoint (targetTrans.position);
		targetPos = new Vector3(targetPos.x,targetPos.y,0.0f);
		targetPos = transform.GetComponentInParent<Camera>().ScreenToWorldPoint(targetPos);
		targetPos = new Vector3(targetPos.x,targetPos.y,0.0f);
		for( int i = 0; i < targetTipObjs.Length; i++)
		{
			targetTipObjs[i].transform.position = targetPos;
		}
	}

	public IEnumerator StartTipEffect ()
	{
		if (mIsHaveComplete)
		{
			yield break;
		}
		mIsNeedStopTipEffect = false;
		// The stop flag is read only at the start of a cycle, so a running show-and-hide pair
		// still finishes first.
		for(int i = 0; !mIsNeedStopTipEffect && i < 3 ; i++)
		{
			for(int j = 0; j < targetTipObjs.Length; j++)
			{
				targetTipObjs[j].SetActive(true);
			}
			yield return new WaitForSeconds(0.25f);
			for(int j = 0; j < targetTipObjs.Length; j++)
			{
				targetTipObjs[j].SetActive(false);
			}
			yield return new WaitForSeconds(0.25f);
		}
		for(int j = 0; j < targetTipObjs.Length; j++)
		{
			targetTipObjs[j].SetActive(false);
		}
	}
	
	public void StopTipEffect ()
	{
		mIsNeedStopTipEffect = true;
	}
}
