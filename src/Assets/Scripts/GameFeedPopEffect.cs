/*
 * Animates a collectible pop. On Start it flies along a three-point path from its spawn point to
 * dropTargetPos, with a random peak height, and then waits. A press on its UI texture, a scene
 * tap, StartDisappear or a random 10 to 15 second timer each lead into BeginDisappear.
 * BeginDisappear moves the pop to uiPopTargetTrans, raises OnAddStrengthEvent with popValue in the
 * slot chosen by popType, plays the particles and destroys the object. The hidden public fields
 * are read in Start or later, so the spawner sets them first.
 */
using System;
using UnityEngine;
using System.Collections;
using TallenorMainDeclaration;

[System.Serializable]
public class GameFeedPopData
{
		public float dropFactorMinX = 0.2f;
		public float dropFactorMaxX = 0.8f;
		public float dropHeightMin = 0.5f;
		public float dropHeightMax = 1f;
		/// <summary>
		/// Applied as a uniform local scale in Start.
		/// </summary>
		public float scale = 1f;
}

public class GameFeedPopEffect : MonoBehaviour
{
		/// <summary>
		/// First argument is the power amount and second the feeling amount; a FeelingEffect or
		/// PowerEffect pop fills only one of them.
		/// </summary>
		public event System.Action<int, int> OnAddStrengthEvent;
		public GameObject uiPopPrefab;
		public ParticleSystem shineParticle;
		public ParticleSystem disappearParticle;
		
		[HideInInspector]
		public int popValue;
		[HideInInspector]
		public Transform uiPopTargetTrans;
		[HideInInspector]
		public GameFeedPopData popData;
		[HideInInspector]
		public FeedPopEffectType popType;
		[HideInInspector]
		public Vector3 dropTargetPos;
	
		private Vector3[] mMovePaths;
		private bool mPopBeginDisappear = false;
		private UITexture mUiPopTexture;
		private Camera mUICamera;
	
		// Use this for initialization
		void Start ()
		{
				this.transform.localScale = Vector3.one * popData.scale;
				mUICamera = NGUITools.FindCameraForLayer (this.gameObject.layer);
				mUiPopTexture = GetComponentInChildren<UITexture> ();
			
				Vector3 currentTrans = this.transform.position;
			
				//计算结束位置
				Vector3 desPos = dropTargetPos;
		
				//中部随机位置
				Vector3 tempPos = (this.transform.position + desPos) / 2;
		
				// Only y is randomised and it is an absolute height, not an offset: with min 0.5
				// and max 1 the middle waypoint sits at a world height between 0.5 and 1, halfway
				// along in x and z.
				tempPos.y = UnityEngine.Random.Range (popData.dropHeightMin, popData.dropHeightMax);
		
				mMovePaths = new Vector3[3];
				mMovePaths [0] = currentTrans;
				mMovePaths [1] = tempPos;
				mMovePaths [2] = desPos;
		
				iTween.MoveTo (this.gameObject, iTween.Hash ("path", mMovePaths, 
			                                             "time", 1.0f,
			                                             "easetype", iTween.EaseType.easeOutQuart));
			
				// Reacts only to press-down; mPopBeginDisappear, set first thing in
				// BeginDisappear, turns every later press, tap or timer into a no-op.
				UIEventListener.Get (mUiPopTexture.gameObject).onPress += (go, isPressed) =>
				{
						if (isPressed) {
								if (mPopBeginDisappear) {
										return;
								}
				
								if (GameMainController.SharedController.MusicIsOn) {
	
										if (this.GetComponent<AudioSource> () != null) {
												this.GetComponent<AudioSource> ().Play ();
										}
								}
		
								StartCoroutine (BeginDisappear ());
						}

			
				};
			
				StartCoroutine (CheckPopAutoDisappear ());
		}

		// Update is called once per frame
		void Update ()
		{

		}
	
		void OnDrawGizmos ()
		{
				iTween.DrawLine (mMovePaths, Color.blue);
				iTween.DrawPath (mMovePaths, Color.red);
		}
	
		public void OnSceneTapObject ()
		{
				if (mPopBeginDisappear) {
						return;
				}
		
				if (GameMainController.SharedController.MusicIsOn) {
			
						if (this.GetComponent<AudioSource> () != null) {
								this.GetComponent<AudioSource> ().Play ();
						}
				}
			
				StartCoroutine (BeginDisappear ());
		}
	
		public void StartDisappear ()
		{
				if (mPopBeginDisappear) {
						return;
				}
		
				StartCoroutine (BeginDisappear ());
		}
	
		IEnumerator CheckPopAutoDisappear ()
		{
				// Each pop picks its own lifetime, so pops spawned together do not all vanish on
				// the same frame.
				float colletTime = UnityEngine.Random.Range (10f, 15f);
				yield return new WaitForSeconds (colletTime);
		
				if (mPopBeginDisappear) {
						yield break;
				}
			
				StartCoroutine (BeginDisappear ());
		}
	
		IEnumerator BeginDisappear ()
		{
				mPopBeginDisappear = true;
			
				shineParticle.Play ();
			
				//计算ui目标点到3D物体指定z平面的屏幕上的坐标
				Vector3 barItemScreenPos = NGUITools.FindCameraForLayer (this.gameObject.layer).WorldToScreenPoint (this.transform.position);
				barItemScreenPos.z = 0;
			
				Vector3 curentPos = this.transform.position;
		 
			
				Vector3 targetPos = uiPopTargetTrans.position;
				Vector3 centerPos = (curentPos + targetPos) / 2;
				centerPos.x = targetPos.x - 0.3f;
		
				iTween.MoveTo (this.gameObject, iTween.Hash ("position", targetPos,
			                                             "time", 0.5f,
			                                             "easetype", iTween.EaseType.linear));
				
				yield return new WaitForSeconds (0.5f);
			
				// FeelingEffect sends popValue as the second argument and PowerEffect as the
				// first; any other type raises no event.
				if (popType == FeedPopEffectType.FeelingEffect) {
						if (OnAddStrengthEvent != null) {
								OnAddStrengthEvent (0, popValue);
						}
				} else if (popType == FeedPopEffectType.PowerEffect) {
						if (OnAddStrengthEvent != null) {
								OnAddStrengthEvent (popValue, 0);
						}					
				}
			
				if (mUiPopTexture != null) {
						mUiPopTexture.gameObject.SetActive (false);
				}
				disappearParticle.Play ();
			
				//播放完增加后关闭
				yield return new WaitForSeconds (0.4f);
				// The 0.4 second wait above lets the disappear particles play before the object
				// holding them is destroyed.
				Destroy (this.gameObject);
		}
}
