/*
 * Runs the nozzle feeding scene. ProcessNozzle moves the main camera beside the character, turns
 * the character and places the nozzle, then loops a three-state machine until
 * mShouldStopNozzleMode becomes true. Drag input from the scene or the UI moves the nozzle with
 * the pointer and sets mIsDragingNozzle. The coroutine only reads that flag each frame to decide
 * whether spraying starts, continues or stops. While spraying it plays particles and looping audio
 * and raises onFeedStrenthEvent with true, then with false when spraying stops. Start must run
 * before ProcessNozzle, since it caches the controller's camera, character and idle animation
 * player.
 */
using UnityEngine;
using System.Collections;
using RenreRia.GlobalCommon;

public class GameFeedNozzleController : MonoBehaviour
{
		private GameData mData;
		private GameMainController mMainController;
	
		public delegate void OnFeedStrenthEvent (bool pAddStrength);
		/// <summary>
		/// Raised with true when spraying begins and with false each time it stops.
		/// </summary>
		public GameFeedNozzleController.OnFeedStrenthEvent onFeedStrenthEvent;
	
		private Camera mMainCamera;
		private Transform mCharacterRootTrans;
		private Transform mCharacterTrans;
	
		public GameObject nozzleObject;
		private bool mIsDragingNozzle = false;
		/// <summary>
		/// Ends the state loop in ProcessNozzle; set by the coroutine itself once spraying has
		/// wound down, or from outside through ShouldStopNozzleMode, and reset to false when the
		/// coroutine exits.
		/// </summary>
		private bool mShouldStopNozzleMode = false;
	
		public GameObject nozzleCharacterParticleSystemPrefab;
		private ParticleSystem mCharacterNozzleParticleSystem;
	
		private TallenorRoleIdleAnimationPlayer mCharacterAnimationPlayer;
	
		// Use this for initialization
		void Start ()
		{
				mData = GameData.SharedData;
				mMainController = GameMainController.SharedController;
				mMainCamera = mMainController.SceneMainCamera;
				mCharacterRootTrans = mMainController.SceneCharacterRootTrans;
				mCharacterTrans = mMainController.SceneCharacterTrans;
				mCharacterAnimationPlayer = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer> ();
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}
	
		public IEnumerator ProcessNozzle (bool pFromDrag)
		{
				yield return new WaitForEndOfFrame ();
		
				//視点を角色の横辺(横の)関係へ移すします。　斜め上視点。
				Vector3 viewerPosition = mCharacterRootTrans.position + new Vector3 (0, 1.25f, 3.5f);
				iTween.MoveTo (mMainCamera.gameObject, viewerPosition, 1.0f);
				// Direction from the character to the new camera spot, flattened to the ground so
				// the rotation is yaw only; 45 degrees of yaw are then added so the character ends
				// up angled to the camera.
				Vector3 lookatDistance = viewerPosition - mCharacterRootTrans.position;
				lookatDistance.y = 0;
				Quaternion mainCharacterLookatRotation = Quaternion.LookRotation (lookatDistance);
				mainCharacterLookatRotation.eulerAngles += new Vector3 (0, 45, 0);
				iTween.RotateTo (mCharacterRootTrans.gameObject,
		                 mainCharacterLookatRotation.eulerAngles,
		                 1.0f);
		
				//キャラ前面に出っ張るノズルから水が出る場面ent。
				Vector3 sprayNozzlePosition = Vector3.Lerp (mCharacterRootTrans.position, viewerPosition, 0.5f);
				sprayNozzlePosition += new Vector3 (-0.5f, 0.5f, 0);
		
				// The nozzle's rest spot is 1 unit left of its spray spot; it starts there and
				// slides back there when spraying stops.
				Vector3 nozzleDissapearPosition = sprayNozzlePosition - new Vector3 (1.0f, 0, 0);
				nozzleObject.transform.position = nozzleDissapearPosition;
		
				// Started from a drag, the nozzle is left where it is and spraying can begin on
				// the first loop pass; otherwise it slides to the spray spot over half a second
				// first.
				if (pFromDrag) {
			
						mIsDragingNozzle = true;
			
				} else {
			
						mIsDragingNozzle = false;
						iTween.MoveTo (nozzleObject.gameObject,
				           sprayNozzlePosition,
				           0.5f);
			
						yield return new WaitForSeconds (0.5f);
				}
		
				ParticleSystem nozzleParticle = nozzleObject.GetComponentInChildren<ParticleSystem> ();

				// WaitingForNozzle starts spraying once a drag is active, PlayingNozzle holds
				// while the drag lasts, and PlayToWaitNozzle stops spraying and then either
				// returns to waiting if a drag resumes during the return animation or ends the
				// loop.
				PlayNozzleStatus status = PlayNozzleStatus.WaitingForNozzle;
				do {
						switch (status) {
						case PlayNozzleStatus.WaitingForNozzle:
				
								if (mIsDragingNozzle) {
					
										nozzleParticle.Play ();
					
										// The character's particle object is created on first
										// spray and reused on later ones until
										// DestroyCharacterNozzleParticleSystem clears it.
										if (mCharacterNozzleParticleSystem == null) {
												GameObject temp = TallenorGlobalDefs.AddChild (
										mCharacterRootTrans.gameObject,
										null,
										nozzleCharacterParticleSystemPrefab
								);
						
												temp.transform.localPosition = new Vector3 (-0.08f, 0.8f, -0.1f);
						
												if (temp != null) {
														mCharacterNozzleParticleSystem = temp.GetComponent<ParticleSystem> ();
												}
										}
										mCharacterNozzleParticleSystem.Play ();
					
										GameGlobalDefs.PlayAudioSource (this.gameObject,
				                                		mData.animNozzleSprayingAudioData.AudioResourceName,
				                                		mData.animNozzleSprayingAudioData.AudioIsLoop
				                                		);
					
										if (onFeedStrenthEvent != null) {
												onFeedStrenthEvent (true);
										}
					
										StartCoroutine (
								GameGlobalDefs.PlayCharacterAnimationOnce (
							mData.animCharacterInteractionIdleToNozzle,
							1.0f,
							true, null)
								);
					
										float animTotalTime = GameGlobalDefs.CalcAnimationClipLength (
								mData.animCharacterInteractionIdleToNozzle);
					
										float passedTime = 0.0f;
					
										// Times the intro clip with frame deltas; releasing the
										// drag early breaks out, so the looping spray animation
										// never starts.
										do {
												yield return new WaitForEndOfFrame ();
												if (!mIsDragingNozzle) {
														break;
												}
												passedTime += Time.deltaTime;
										} while (passedTime < animTotalTime);
					
										// Falling short of the clip length means the drag ended
										// during the intro, so spraying is stopped straight away.
										if (passedTime < animTotalTime) {
						
												status = PlayNozzleStatus.PlayToWaitNozzle;
						
										} else {
						
												GameGlobalDefs.PlayCharacterAnimationLoop (
								mData.animChatacterInteractionPlayingNozzle,
								1.0f
						);
						
												status = PlayNozzleStatus.PlayingNozzle;
										}
				
								} else {
				
										yield return new WaitForEndOfFrame ();
								}
						
								break;
					
						case PlayNozzleStatus.PlayingNozzle:

								if (mIsDragingNozzle) {
						
										yield return new WaitForEndOfFrame ();
						
								} else {
						
										status = PlayNozzleStatus.PlayToWaitNozzle;
								}
					
								break;
					
						case PlayNozzleStatus.PlayToWaitNozzle:
					
								if (onFeedStrenthEvent != null) {
										onFeedStrenthEvent (false);
								}
					
								nozzleParticle.Stop ();
								mCharacterNozzleParticleSystem.Stop ();
					
								GameGlobalDefs.StopAudioSource (this.gameObject,
					                                mData.animNozzleSprayingAudioData.AudioResourceName);
					
								if (!mIsDragingNozzle) {
					
										iTween.MoveTo (nozzleObject,
					               nozzleDissapearPosition,
					               1.0f);

								
										// The idle player is stopped and disabled so it does not
										// override the crossfade to the return clip; it is
										// re-enabled on both outcomes below.
										mCharacterAnimationPlayer.StopAnimation ();
										mCharacterAnimationPlayer.enabled = false;
										mCharacterTrans.gameObject.GetComponent<Animation> ().CrossFade (mData.animCharacterInteractionNozzleToIdle.AnimName);
						
										float animTotalTime = GameGlobalDefs.CalcAnimationClipLength (
							mData.animCharacterInteractionNozzleToIdle);
					
										float passedTime = 0.0f;
					
										do {
												yield return new WaitForEndOfFrame ();
												if (mIsDragingNozzle) {
														break;
												}
												passedTime += Time.deltaTime;
										} while (passedTime < animTotalTime);
					
										if (!mIsDragingNozzle) {
												mCharacterAnimationPlayer.enabled = true;
												mCharacterAnimationPlayer.SwitchAnimation (true);
										} else {
												mCharacterAnimationPlayer.enabled = true;
												status = PlayNozzleStatus.WaitingForNozzle;
												// continue in a do-while jumps to the loop
												// condition, which is still false unless set from
												// outside, so the machine re-enters WaitingForNozzle
												// and sprays again.
												continue;
										}
								}
					
								mShouldStopNozzleMode = true;
					
								break;
						}
				} while (!mShouldStopNozzleMode);
		
				mShouldStopNozzleMode = false;
			
				DestroyCharacterNozzleParticleSystem ();
		}
	
		public bool ShouldStopNozzleMode {
				set {
						mShouldStopNozzleMode = value;
				}
		}
	
		public void DestroyCharacterNozzleParticleSystem ()
		{
				if (mCharacterNozzleParticleSystem != null) {
						Destroy (mCharacterNozzleParticleSystem.gameObject);
						mCharacterNozzleParticleSystem = null;
				}
		}
	
		public void OnProcessSceneDragNozzle (DragGesture pDragGesture)
		{
				switch (pDragGesture.Phase) {
				case ContinuousGesturePhase.Started:
			
						// A scene drag only grabs the nozzle when the pick at the start point hits
						// the nozzle object; iTween.Stop cancels any running slide so the drag
						// takes over.
						GameObject tempObj = TallenorGlobalDefs.PickObject (mMainCamera, pDragGesture.Position, mMainCamera.cullingMask);
			
						if (tempObj == nozzleObject) {
				
								mIsDragingNozzle = true;
								iTween.Stop (nozzleObject);
				
						}
			
						break;
			
				case ContinuousGesturePhase.Updated:
			
						if (mIsDragingNozzle) {
				
								// The nozzle's current z is passed as the depth for the converted
								// pointer position.
								Vector3 nozzlePosition = TallenorGlobalDefs.GetWorldPos (
				mMainCamera,
				pDragGesture.Position,
				nozzleObject.transform.position.z
			);
								
								nozzleObject.transform.position = nozzlePosition;
								
						}
				
						break;
			
				case ContinuousGesturePhase.Ended:
			
						mIsDragingNozzle = false;
						break;
				}
		}
	
		public void OnProcessUIDragNozzle (ContinuousGesturePhase pPhase, Vector3 pPosition)
		{
				switch (pPhase) {
				case ContinuousGesturePhase.Started:
						// Unlike the scene drag, a UI drag takes the nozzle without any pick test.
						mIsDragingNozzle = true;
						break;
			
				case ContinuousGesturePhase.Updated:
			
						if (mIsDragingNozzle) {
				
								Vector3 nozzlePosition = TallenorGlobalDefs.GetWorldPos (
				mMainCamera,
				pPosition,
				nozzleObject.transform.position.z
			);
				
								nozzleObject.transform.position = nozzlePosition;
				
						}
						break;
			
				case ContinuousGesturePhase.Ended:
			
						mIsDragingNozzle = false;
						break;
				}
		}
	
		private enum PlayNozzleStatus : int
		{
				WaitingForNozzle,
				PlayingNozzle,
				PlayToWaitNozzle
		}
}
