/*
 * Holds an obstacle type set in the inspector on a scene object.
 */
using UnityEngine;


public class GameSceneContentInteractionDatas :MonoBehaviour {
	public GameObstacleType obstacleType;
}
