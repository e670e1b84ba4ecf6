using UnityEngine;

/// <summary>
/// The race track: the points the ponies run through (the children of "Race_Pony_Points" when not set in the inspector).
/// </summary>
public class GameTrackPoints : MonoBehaviour
{
	public Vector3[] mPathPoints;

	/// <summary>
	/// Track distance run per second at speed 1.
	/// </summary>
	public float mDistancePerSpeed = 15f;

	/// <summary>
	/// How far ahead the heading looks, to turn smoothly at the points.
	/// </summary>
	public float mLookAheadDistance = 3f;

	private float[] mPointDistances;

	void Awake()
	{
		if(mPathPoints == null || mPathPoints.Length == 0)
		{
			mPathPoints = new Vector3[transform.childCount];
			for(int i = 0; i < mPathPoints.Length; i++)
			{
				mPathPoints[i] = transform.GetChild(i).position;
			}
		}
	}

	/// <summary>
	/// Moves the runner along the track by its speed for this step and gives its new point and heading.
	/// </summary>
	public ObjOnPathData SetNextMidPointandRotationNew(ObjOnPathData pData, float pSpeed)
	{
		if(pData == null)
		{
			pData = new ObjOnPathData();
		}
		if(mPathPoints == null || mPathPoints.Length == 0)
		{
			return pData;
		}
		InitPointDistances();

		float totalDistance = mPointDistances[mPointDistances.Length - 1];
		pData.mPathDistance = Mathf.Clamp(pData.mPathDistance + Mathf.Max(pSpeed, 0f) * mDistancePerSpeed * Time.deltaTime, 0f, totalDistance);

		Vector3 position = PointAtDistance(pData, pData.mPathDistance);
		Vector3 direction;
		if(pData.mPathDistance + mLookAheadDistance <= totalDistance || mPathPoints.Length < 2)
		{
			ObjOnPathData lookAheadData = new ObjOnPathData();
			lookAheadData.mCurrentIndex = pData.mCurrentIndex;
			direction = PointAtDistance(lookAheadData, pData.mPathDistance + mLookAheadDistance) - position;
		}
		else
		{
			direction = mPathPoints[mPathPoints.Length - 1] - mPathPoints[mPathPoints.Length - 2];
		}

		pData.mCurrentMidPoint = new Vector2(position.x, position.z);
		if(direction.x != 0f || direction.z != 0f)
		{
			pData.mCurrentAngle = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
		}
		return pData;
	}

	/// <summary>
	/// Releases the track data when the race is over.
	/// </summary>
	public void CleanTrackAssets()
	{
		mPathPoints = null;
		mPointDistances = null;
	}

	private void InitPointDistances()
	{
		if(mPointDistances != null && mPointDistances.Length == mPathPoints.Length)
		{
			return;
		}
		mPointDistances = new float[mPathPoints.Length];
		for(int i = 1; i < mPathPoints.Length; i++)
		{
			Vector3 delta = mPathPoints[i] - mPathPoints[i - 1];
			delta.y = 0f;
			mPointDistances[i] = mPointDistances[i - 1] + delta.magnitude;
		}
	}

	private Vector3 PointAtDistance(ObjOnPathData pData, float pDistance)
	{
		int index = Mathf.Clamp(pData.mCurrentIndex, 0, mPathPoints.Length - 1);
		while(index > 0 && mPointDistances[index] > pDistance)
		{
			index--;
		}
		while(index < mPathPoints.Length - 2 && mPointDistances[index + 1] < pDistance)
		{
			index++;
		}
		pData.mCurrentIndex = index;
		if(index >= mPathPoints.Length - 1)
		{
			return mPathPoints[mPathPoints.Length - 1];
		}
		float segmentLength = mPointDistances[index + 1] - mPointDistances[index];
		float t = segmentLength > 0f ? (pDistance - mPointDistances[index]) / segmentLength : 1f;
		return Vector3.Lerp(mPathPoints[index], mPathPoints[index + 1], Mathf.Clamp01(t));
	}
}
