/*
 * Handles the stroking interaction: drag gestures are hit-tested against a "Body" collider beside
 * the character and turned into flags, and the ProcessStroke coroutine polls those flags once per
 * frame to drive animations, audio, particles and events. OnProcessSceneDragStroke is the writer:
 * it sets the touched part, whether a stroke is under way, and whether it has gone on for more
 * than 3 seconds. ProcessStroke is the reader, a state machine going from Idle to StrokingBody to
 * StrokingLongBody and back. It runs until mShouldStopStrokeMode is set, either through the
 * ShouldStopStrokeMode property or on its own when the character is full while idle. For the
 * coroutine's lifetime the character's CharacterController is disabled and the two particle
 * systems exist.
 */
using System.Collections;
using UnityEngine;
using RenreRia.GlobalCommon;

public class GameFeedStrokeController : MonoBehaviour
{
    /// <summary>
    /// Raised for drag start and end over the body and for stroke start and end.
    /// </summary>
    public delegate void OnFeedStrokeEvent(FeedEventType pEventType);
    public OnFeedStrokeEvent onFeedStrokeEvent;

    private GameData mData;
    private GameMainController mMainController;

    private Camera mMainCamera;
    private Transform mCharacterRootTrans;
    private Transform mCharacterTrans;

    public GameObject strokeHeartParticleSystemPrefab;
    private ParticleSystem mHeartParticleSystem;

    public GameObject strokeFingerParticleSystemprefab;
    private ParticleSystem mFingerParticleSystem;

    private Vector3 mStrokeTipsOriginPosition;
    private bool mIsDragStrokeTips;

    /// <summary>
    /// PlayerBody is the only part the hit test can report; anything else is None.
    /// </summary>
    public enum CharacterPart
    {
        None = 0,
        PlayerBody,
    }
    private CharacterPart mTouchingCharacterPart;

    private bool mIsStrokingCharacter;

    public GameObject strokeArea;
    private GameObject mStrokeBodyObject;

    /// <summary>
    /// Seconds accumulated while the drag stays over the body; it resets whenever the finger leaves
    /// it.
    /// </summary>
    private float mStrokeTime;

    private bool mIsStroking;
    private bool mIsLongStroking;

    /// <summary>
    /// Read by ProcessStroke after each state pass; ProcessStroke clears it once it has stopped.
    /// </summary>
    private bool mShouldStopStrokeMode;

    /// <summary>
    /// States of the ProcessStroke loop; StrokingLongBody is reached only from StrokingBody.
    /// </summary>
    private enum PlayStrokeAnimStatus
    {
        Idle = 0,

        StrokingBody,
        StrokingLongBody,
    }

    private CharacterController mCharacterCollider;

    /// <summary>
    /// Lets the gesture handler refuse input until Start has cached the camera and the Body object
    /// it needs.
    /// </summary>
    private bool mInitFinished = false;

    void Start()
    {
        mData = GameData.SharedData;
        mMainController = GameMainController.SharedController;

        mMainCamera = mMainController.SceneMainCamera;
        mCharacterRootTrans = mMainController.SceneCharacterRootTrans;
        mCharacterTrans = mMainController.SceneCharacterTrans;

        mTouchingCharacterPart = CharacterPart.None;

        // The stroke area is placed at the character root and must contain a child named "Body",
        // whose collider is the only stroke target.
        strokeArea.SetActive(true);
        strokeArea.transform.position = mCharacterRootTrans.position;
        mStrokeBodyObject = strokeArea.transform.Find("Body").gameObject;

        mCharacterCollider = mCharacterRootTrans.GetComponent<CharacterController>();

        mInitFinished = true;
    }

    void Update()
    {
    }

    /// <summary>
    /// Hides the stroke area again so it does not linger after this controller is gone.
    /// </summary>
    void OnDestroy()
    {
        strokeArea.SetActive(false);
    }

    /// <summary>
    /// Runs as a coroutine and is meant to run one at a time per controller; it owns the particle
    /// systems and collider state from start to finish.
    /// </summary>
    public IEnumerator ProcessStroke()
    {
        yield return new WaitForEndOfFrame();

        AddParticleSystem();

        if (mCharacterCollider != null)
        {
            // Turns off the character's own collider while stroking, since it could otherwise be
            // the first collider the stroke raycast hits in front of Body.
            mCharacterCollider.enabled = false;
        }

        PlayStrokeAnimStatus tPlayStrokeAnimStatus = PlayStrokeAnimStatus.Idle;
        while (true)
        {
            switch (tPlayStrokeAnimStatus)
            {
                case PlayStrokeAnimStatus.Idle:
                    {
                        if (mIsStroking)
                        {
                            if (mTouchingCharacterPart == CharacterPart.PlayerBody)
                            {
                                tPlayStrokeAnimStatus = PlayStrokeAnimStatus.StrokingBody;
                            }

                            // Particles and StartStroking fire once per Idle-to-stroke transition,
                            // not on every frame of the stroke.
                            if (mTouchingCharacterPart != CharacterPart.None)
                            {
                                PlayParticleSystem();
                                if (onFeedStrokeEvent != null)
                                {
                                    onFeedStrokeEvent(FeedEventType.StartStroking);
                                }
                            }
                        }
                        else
                        {
                            // When no stroke is under way and the character is full, stroke mode
                            // ends by itself after this pass.
                            if (GameStrengthController.SharedController.IsCharacterFeelingFull)
                            {
                                mShouldStopStrokeMode = true;
                            }
                        }
                    }
                    break;
                case PlayStrokeAnimStatus.StrokingBody:
                    {
                        // Waits for the intro animation to finish before looping, so drag changes
                        // during the intro are only seen afterwards.
                        yield return StartCoroutine(GameGlobalDefs.PlayCharacterAnimationOnce(mData.animIdleToStrokeBody, 1f, false, null));
            
                        // Starting the timer at 3 makes the first loop iteration go past 3 and
                        // play the body audio at once; after that it replays about every 3
                        // seconds.
                        float tPlayStrokeAudioTime = 3f;
                        bool switchToLongStroke = false;
                        GameGlobalDefs.PlayCharacterAnimationLoop(mData.animStrokeBody, 1f);
                        GameGlobalDefs.PlayAudioSource(gameObject, mData.animStrokeSceneAudioData.AudioResourceName, mData.animStrokeSceneAudioData.AudioIsLoop);
                        // Stays here while the finger is on the body; leaving it or a stop request
                        // falls through to the outro below.
                        while ((mTouchingCharacterPart == CharacterPart.PlayerBody) && (!mShouldStopStrokeMode))
                        {
                            // Switches to the long stroke without an outro, leaving the scene
                            // audio and particles running into the next state.
                            if (mIsLongStroking)
                            {
                                tPlayStrokeAnimStatus = PlayStrokeAnimStatus.StrokingLongBody;
                                switchToLongStroke = true;
                                break;
                            }

                            tPlayStrokeAudioTime += Time.deltaTime;
                            if (tPlayStrokeAudioTime > 3f)
                            {
                                tPlayStrokeAudioTime = 0;
                                GameGlobalDefs.PlayAudioSource(mCharacterTrans.gameObject, mData.animStrokeBodyAudioData.AudioResourceName, mData.animStrokeBodyAudioData.AudioIsLoop);
                            }

                            yield return new WaitForEndOfFrame();
                        }

                        {
                            // Only a normal exit plays the outro, stops the scene audio, hides
                            // particles and reports EndStroking.
                            if (!switchToLongStroke)
                            {
                                GameGlobalDefs.StopAudioSource(gameObject, mData.animStrokeSceneAudioData.AudioResourceName);
                                yield return StartCoroutine(GameGlobalDefs.PlayCharacterAnimationOnce(mData.animStrokeBodyToIdle, 1f, true, null));
                                tPlayStrokeAnimStatus = PlayStrokeAnimStatus.Idle;
                                PlayParticleSystem(false);
                                onFeedStrokeEvent(FeedEventType.EndStroking);
                            }
                        }
                    }
                    break;
                case PlayStrokeAnimStatus.StrokingLongBody:
                    {
                        yield return StartCoroutine(GameGlobalDefs.PlayCharacterAnimationOnce(mData.animStrokeBodyToLongStroke, 1f, false, null));
            
                        // Same timing as the short stroke: body audio plays on the first iteration
                        // and then about every 3 seconds.
                        float tPlayLongStrokeAudioTime = 3f;
                        GameGlobalDefs.PlayCharacterAnimationLoop(mData.animLongStroke, 1f);
                        while ((mTouchingCharacterPart == CharacterPart.PlayerBody) && (!mShouldStopStrokeMode))
                        {
                            tPlayLongStrokeAudioTime += Time.deltaTime;
                            if (tPlayLongStrokeAudioTime > 3f)
                            {
                                tPlayLongStrokeAudioTime = 0;
                                GameGlobalDefs.PlayAudioSource(mCharacterTrans.gameObject, mData.animStrokeBodyAudioData.AudioResourceName, mData.animStrokeBodyAudioData.AudioIsLoop);
                            }

                            yield return new WaitForEndOfFrame();
                        }

                        {
                            // Stops the scene audio that StrokingBody started and kept playing
                            // through the switch.
                            GameGlobalDefs.StopAudioSource(gameObject, mData.animStrokeSceneAudioData.AudioResourceName);
                            yield return StartCoroutine(GameGlobalDefs.PlayCharacterAnimationOnce(mData.animLongStrokeToIdle, 1f, true, null));
                            tPlayStrokeAnimStatus = PlayStrokeAnimStatus.Idle;
                            PlayParticleSystem(false);
                            onFeedStrokeEvent(FeedEventType.EndStroking);
                        }
                    }
                    break;
            }

            // Checked after each state pass, so a stop request during a stroke first lets that
            // stroke's outro finish.
            if (mShouldStopStrokeMode)
            {
                break;
            }

            yield return new WaitForEndOfFrame();
        }

        // Clears the flag so the next ProcessStroke run does not stop on its first pass.
        mShouldStopStrokeMode = false;

        if (mCharacterCollider != null)
        {
            mCharacterCollider.enabled = true;
        }

        DestroyParticleSystem();
    }

    /// <summary>
    /// Returns false only before Start has finished; after that every gesture phase counts as
    /// handled and returns true.
    /// </summary>
    public bool OnProcessSceneDragStroke(DragGesture pDragGesture)
    {
        if (!mInitFinished)
        {
            return false;
        }

        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                // Counters are reset only when the drag begins on the body; mIsStroking stays
                // false until the first Updated phase.
                mTouchingCharacterPart = CheckTouchCharacterPart(pDragGesture.Position);
                if (mTouchingCharacterPart != CharacterPart.None)
                {
                    mStrokeTime = 0;
                    mIsStroking = false;
                    mIsLongStroking = false;
                    if (onFeedStrokeEvent != null)
                    {
                        onFeedStrokeEvent(FeedEventType.StartDragStrokeTips);
                    }
                }
                break;
            case ContinuousGesturePhase.Updated:
                mTouchingCharacterPart = CheckTouchCharacterPart(pDragGesture.Position);
                // Leaving the body resets the timer, so a long stroke needs more than 3 unbroken
                // seconds over it.
                if (mTouchingCharacterPart == CharacterPart.None)
                {
                    mStrokeTime = 0;
                    mIsStroking = false;
                    mIsLongStroking = false;
                }
                else
                {
                    // Adds Time.deltaTime per Updated event; once the sum goes above 3 the stroke
                    // counts as long.
                    mStrokeTime += Time.deltaTime;
                    mIsStroking = true;
                    if (mStrokeTime > 3f)
                    {
                        mIsLongStroking = true;
                    }
                    UpdateParticleSystemPosition(pDragGesture.Position);
                }
                break;
            case ContinuousGesturePhase.Ended:
                // Ending the drag clears every flag, which makes ProcessStroke's inner loops exit
                // on their next check.
                mStrokeTime = 0;
                mIsStroking = false;
                mIsLongStroking = false;
                mTouchingCharacterPart = CharacterPart.None;
                if (onFeedStrokeEvent != null)
                {
                    onFeedStrokeEvent(FeedEventType.EndDragStrokeTips);
                }
                break;
        }

        return true;
    }

    public bool ShouldStopStrokeMode
    {
        set
        {
            mShouldStopStrokeMode = value;
        }
    }

    private CharacterPart CheckTouchCharacterPart(Vector3 pScreenPosition)
    {
        CharacterPart tCharacterPart = CharacterPart.None;
        RaycastHit tRaycastHit = new RaycastHit();
        Ray tRay = mMainCamera.ScreenPointToRay(pScreenPosition);

        // Casts from the main camera as far as its far clip plane, only against layers that camera
        // renders; only a hit on the Body object counts.
        if (Physics.Raycast(tRay, out tRaycastHit, mMainCamera.farClipPlane, mMainCamera.cullingMask))
        {
            if (mStrokeBodyObject.gameObject == tRaycastHit.collider.gameObject)
            {
                tCharacterPart = CharacterPart.PlayerBody;
            }
        }

        return tCharacterPart;
    }

    /// <summary>
    /// Returns 0 when the name, animation or clip is missing; otherwise the clip length divided by
    /// a positive speed (a 2 s clip at speed 2 gives 1 s), or the plain length when speed is zero
    /// or negative.
    /// </summary>
    private float CalcClipLength(Animation pAnimation, string pName, float pSpeed = 1)
    {
        if (string.IsNullOrEmpty(pName) || pAnimation == null)
        {
            return 0;
        }

        AnimationClip tClip = pAnimation.GetClip(pName);
        if (tClip == null)
        {
            return 0;
        }

        if (pSpeed > 0)
        {
            return tClip.length / pSpeed;
        }
        else
        {
            return tClip.length;
        }
    }
    /// <summary>
    /// Creates each system under the character root only if it does not exist yet, so repeated
    /// calls do not duplicate them.
    /// </summary>
    private void AddParticleSystem()
    {
        if(mHeartParticleSystem == null)
        {
            GameObject tParticleGameObject = TallenorGlobalDefs.AddChild(mCharacterRootTrans.gameObject, null, strokeHeartParticleSystemPrefab);
            mHeartParticleSystem = tParticleGameObject.GetComponent<ParticleSystem>();
        }

        if(mFingerParticleSystem == null)
        {
            GameObject tParticleGameObject = TallenorGlobalDefs.AddChild(mCharacterRootTrans.gameObject, null, strokeFingerParticleSystemprefab);
            mFingerParticleSystem = tParticleGameObject.GetComponent<ParticleSystem>();
        }
    }

    /// <summary>
    /// Nulls the fields after destroying so a later AddParticleSystem creates fresh instances.
    /// </summary>
    private void DestroyParticleSystem()
    {
        if(mHeartParticleSystem != null)
        {
            Destroy(mHeartParticleSystem.gameObject);
            mHeartParticleSystem = null;
        }

        if(mFingerParticleSystem != null)
        {
            Destroy(mFingerParticleSystem.gameObject);
            mFingerParticleSystem = null;
        }
    }

    /// <summary>
    /// Expects both systems to exist, as AddParticleSystem ensures at the start of ProcessStroke.
    /// </summary>
    private void PlayParticleSystem(bool pPlay = true)
    {
        if (pPlay)
        {
            mHeartParticleSystem.Play();
            mFingerParticleSystem.Play();
        }
        else
        {
            mHeartParticleSystem.Stop();
            mFingerParticleSystem.Stop();
        }
    }

    private void UpdateParticleSystemPosition(Vector3 pScreenPosition)
    {
        // Places both effects at the finger's screen point, at a depth taken from the character's
        // z plus 0.5.
        Vector3 tFingerPosition = TallenorGlobalDefs.GetWorldPos(mMainCamera, (Vector2)pScreenPosition, mCharacterTrans.transform.position.z + 0.5f);

        if(mHeartParticleSystem != null)
        {
            mHeartParticleSystem.transform.position = tFingerPosition;
        }

        if(mFingerParticleSystem != null)
        {
            mFingerParticleSystem.transform.position = tFingerPosition;
        }
    }
}
