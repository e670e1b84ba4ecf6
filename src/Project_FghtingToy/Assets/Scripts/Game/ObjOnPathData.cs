using UnityEngine;

/// <summary>
/// Where a runner is on the race track: the point under it and its heading, advanced by GameTrackPoints.
/// </summary>
public class ObjOnPathData
{
	/// <summary>
	/// Heading around Y in degrees.
	/// </summary>
	public float mCurrentAngle;

	/// <summary>
	/// Point on the track: x is the world X, y the world Z.
	/// </summary>
	public Vector2 mCurrentMidPoint;

	/// <summary>
	/// Distance run along the track.
	/// </summary>
	public float mPathDistance;

	/// <summary>
	/// Track segment that holds mPathDistance (search hint).
	/// </summary>
	public int mCurrentIndex;
}
