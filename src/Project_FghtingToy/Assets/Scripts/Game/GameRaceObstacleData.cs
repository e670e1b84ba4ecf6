/*
 * Handles trigger contacts for a race obstacle or coin. When the player touches it, the type and
 * this object go to the shared scene manager. An "AIPlayerRoot" contact sends the type to that
 * AI's controller, and a "MagnetCollider" contact starts pulling a coin toward the magnet. A coin
 * is consumed by disabling its collider and deactivating its parent, and a particle effect is
 * spawned that is destroyed after one second. IsMagnetCollide is the shared flag that lets the
 * magnet pull, not the player contact, finish a coin it has captured. Coins with mIsAutoRotate
 * spin from Start; StartCoinAnimation can also start the spin.
 */
using UnityEngine;
using System.Collections;

public class GameRaceObstacleData :MonoBehaviour {
	private GameRaceSceneManager mGameRaceController;

	/// <summary>
	/// Degrees per second of spin about world up.
	/// </summary>
	public float mRotateSpeed=150f;
	public float mLerpSpeed=10f;
	public string ObstacleName;
	public GameObstacleType mObstacleType;
	public bool mIsAutoRotate;
	public GameObject mChildEffectParticle;

	private bool IsCollisionWihtPlayer{ set; get;}
	private bool IsMagnetCollide{ set; get;}
	void Start()
	{
		if(GameRaceSceneManager.SharedRaceController!=null)
		{
			mGameRaceController=GameRaceSceneManager.SharedRaceController;
		}
		if(mObstacleType!=GameObstacleType.Coin)
		{
			return;
		}
		if(!mIsAutoRotate)
		{
			return;
		}
		StartCoroutine(ObstacleActionProgress());
	}

	private IEnumerator ProcessInteraction()
	{
		yield return new WaitForEndOfFrame();
	}

	void OnTriggerEnter(Collider pCollider)
	{
		if(pCollider.tag=="Player")
		{
			mGameRaceController.GetObstacleMessage(mObstacleType,gameObject);
			if(mObstacleType==GameObstacleType.Coin)
			{
				// Disabling the collider stops a collected coin from firing more trigger contacts.
				GetComponent<Collider>().enabled=false;
				// During a magnet pull the coin is still reported above, but the effect and the
				// hiding are left to CoinColliderMagnetProgress.
				if(!IsMagnetCollide)
				{
					Destroy(Instantiate(mChildEffectParticle,transform.position, Quaternion.identity),1);
					transform.parent.gameObject.SetActive(false);
				}
			}
		}
		else if(pCollider.tag=="AIPlayerRoot")
		{
			pCollider.GetComponentInChildren<GameAIPlayerController>().GetObstacleMessage(mObstacleType);
		}
		else if(pCollider.tag=="MagnetCollider")
		{
			//非金币类物体
			if(mObstacleType!=GameObstacleType.Coin)
			{
				return;
			}
			StartCoroutine(CoinColliderMagnetProgress(pCollider.transform));
		}
	}

	private IEnumerator ObstacleActionProgress()
	{
		while(true)
		{
			// Scaled by frame time: at 150 degrees per second and a 0.02 s frame, the coin turns 3
			// degrees.
			transform.Rotate(Vector3.up*Time.deltaTime*mRotateSpeed,Space.World);
			yield return new WaitForEndOfFrame();
		}
	}

	private IEnumerator CoinColliderProgress()
	{
		mRotateSpeed=400f;
		Vector3 pPosVec=transform.position;
		Vector3 pFinalPos=pPosVec + Vector3.up*10;
		Vector3 pDistanceVec3=pFinalPos-pPosVec;
		float pDis=Vector3.SqrMagnitude(pDistanceVec3);
		while(pDis<1.2f)
		{
			pPosVec=Vector3.Lerp(pPosVec,pFinalPos,Time.deltaTime*mLerpSpeed);
			transform.position=pPosVec;

			pDistanceVec3=pFinalPos-pPosVec;
			pDis=Vector3.SqrMagnitude(pDistanceVec3);

			yield return new WaitForEndOfFrame();
		}
		// As in the player-contact path, the effect and the hiding are skipped while a magnet pull
		// owns the coin.
		if(!IsMagnetCollide)
		{
			UnityEngine.Object pTempGameObject=Instantiate(mChildEffectParticle,transform.position, Quaternion.identity);
			Debug.LogWarning(pTempGameObject.name);
			Destroy(pTempGameObject,1f);
			transform.parent.gameObject.SetActive(false);
		}
		IsCollisionWihtPlayer=true;
	}

	private IEnumerator CoinColliderMagnetProgress(Transform pTrans)
	{
		IsMagnetCollide=true;
		Vector3 pDistanceVec3=pTrans.position-transform.position;
		float pDis=Vector3.SqrMagnitude(pDistanceVec3);
		// This is a squared distance, so the pull ends within about 3.16 units (the square root of
		// 10) of the magnet. Each frame closes a Time.deltaTime*5 share of the gap, about 8% at 60
		// fps.
		while(pDis>10)
		{
			transform.position=Vector3.Lerp(transform.position,pTrans.position,Time.deltaTime*5f);
			pDistanceVec3=pTrans.position-transform.position;
			pDis=Vector3.SqrMagnitude(pDistanceVec3);
			yield return new WaitForEndOfFrame();
		}
		// Reports the coin with a null GameObject, then hides its parent and clears the flag so
		// player contact behaves normally again.
		mGameRaceController.GetObstacleMessage(GameObstacleType.Coin,null);
		transform.parent.gameObject.SetActive(false);
		IsMagnetCollide=false;
	}

	/// <summary>
	/// Starts the coin animation.
	/// </summary>
	/// <param name="pRotateIndex">P rotate index.</param>
	public void StartCoinAnimation(int pRotateIndex)
	{
		if(mObstacleType!=GameObstacleType.Coin)
		{
			return;
		}
		// Only parity matters: index 3 gives 1 and adds a 90 degree yaw, while index 4 gives 0 and
		// leaves the angle as it is.
		int pIndex=pRotateIndex%2;
		transform.localEulerAngles+=Vector3.up*90*pIndex;
		StartCoroutine(ObstacleActionProgress());
	}
}
