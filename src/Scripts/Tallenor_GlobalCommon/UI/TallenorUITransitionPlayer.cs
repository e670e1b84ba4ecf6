/*
 * Runs a UI element's show and hide transitions as a four-state machine: Hide, Appear, Show,
 * Disappear, then Hide again. Each transition plays the named clip from the Animation component if
 * it is found, otherwise the coroutine delegate for that direction, otherwise it finishes at once.
 * Reversing mid-transition stops the running coroutine and starts the opposite transition at the
 * mirrored point, so the element doesn't jump. Show and Hide are reached only through OnAppeared
 * and OnDisappeared, which also fire onUIAppeared and onUIDisappeared.
 */
using System;
using System.Collections;
using UnityEngine;

namespace RenreRia.GlobalCommon
{
    [ExecuteInEditMode]
    [AddComponentMenu("RenreRia/Global Common/UI/Transition Player")]
    public class TallenorUITransitionPlayer : MonoBehaviour
    {
        public string appearAnimationClip;
        public string disappearAnimationClip;
        /// <summary>
        /// Used only when the matching clip isn't found. It receives the start point and the
        /// callback that ends the transition.
        /// </summary>
        public TransitionCoroutneFunc appearCoroutneFunc;
        public TransitionCoroutneFunc disappearCoroutneFunc;
        /// <summary>
        /// Each callback fires on every completion, including repeat Appear or Disappear calls in
        /// the finished state.
        /// </summary>
        public Action<TallenorUITransitionPlayer> onUIAppeared;
        public Action<TallenorUITransitionPlayer> onUIDisappeared;
           
        public enum GameUIPanelStatus
        {
            Hide,
            Appear,
            Show,
            Disappear,
        }
        
        private GameUIPanelStatus mPanelStatus = GameUIPanelStatus.Hide;
        /// <summary>
        /// Handle of the last coroutine started, kept so a reversal can stop it.
        /// </summary>
        private Coroutine mTransitionCoroutine;

        /// <summary>
        /// Completes an appear. The clip path leaves the status at Appear, so the element counts as
        /// shown only after this runs.
        /// </summary>
        private void OnAppeared()
        {
            mPanelStatus = GameUIPanelStatus.Show;
            if (onUIAppeared != null)
            {
                onUIAppeared(this);
            }
        }
        
        private void OnDisappeared()
        {
            mPanelStatus = GameUIPanelStatus.Hide;
            if (onUIDisappeared != null)
            {
                onUIDisappeared(this);
            }
        }

        public bool IsHided
        {
            get { return mPanelStatus == GameUIPanelStatus.Hide; }
        }

        public bool IsShowed
        {
            get { return mPanelStatus == GameUIPanelStatus.Show; }
        }

        public void Appear()
        {
            var tAppearClipState =
                GetComponent<Animation>() != null ? GetComponent<Animation>()[appearAnimationClip] : null;
            switch (mPanelStatus)
            {
                case GameUIPanelStatus.Hide:
                    if (tAppearClipState != null)
                    {
                        // Rewinds so that a clip left at its end by an earlier play starts from
                        // the beginning.
                        tAppearClipState.normalizedTime = 0;
                        mPanelStatus = GameUIPanelStatus.Appear;
                        GetComponent<Animation>().Play(tAppearClipState.name);
                    }
                    else
                    {
                        if (appearCoroutneFunc != null)
                        {
                            mPanelStatus = GameUIPanelStatus.Appear;
                            mTransitionCoroutine = StartCoroutine(appearCoroutneFunc(0, OnAppeared));
                        }
                        else
                        {
                            OnAppeared();
                        }
                    }
                    break;
                // Already shown: the appeared callback fires again. A call mid-appear does
                // nothing.
                case GameUIPanelStatus.Show:
                    OnAppeared();
                    break;
                case GameUIPanelStatus.Appear:
                    break;
                case GameUIPanelStatus.Disappear:
                    // Starts the appear where the disappear left off, mirrored. A disappear clip
                    // at normalizedTime 0.3 starts the appear at 0.7, so only the 30% already
                    // undone is replayed. Without a disappear clip, as with a coroutine-driven
                    // disappear, the start is 0.
                    if (mTransitionCoroutine != null) StopCoroutine(mTransitionCoroutine);
                    var tDisappearClipState =
                        GetComponent<Animation>() != null ? GetComponent<Animation>()[disappearAnimationClip] : null;
                    var tPercentageOfNormalizedTime = tDisappearClipState != null
                        ? 1 - tDisappearClipState.normalizedTime
                        : 0f;
                    if (tAppearClipState != null)
                    {
                        tAppearClipState.normalizedTime = tPercentageOfNormalizedTime;
                        mPanelStatus = GameUIPanelStatus.Appear;
                        GetComponent<Animation>().Play(tAppearClipState.name);
                    }
                    else
                    {
                        if (appearCoroutneFunc != null)
                        {
                            mPanelStatus = GameUIPanelStatus.Appear;
                            mTransitionCoroutine = StartCoroutine(appearCoroutneFunc(tPercentageOfNormalizedTime, OnAppeared));
                        }
                        else
                        {
                            OnAppeared();
                        }
                    }
                    break;
            }
        }

        public void Disappear()
        {
            var tDisappearClipState =
                GetComponent<Animation>() != null ? GetComponent<Animation>()[disappearAnimationClip] : null;
            switch (mPanelStatus)
            {
                // Already hidden: the disappeared callback fires again without any transition.
                case GameUIPanelStatus.Hide:
                    OnDisappeared();
                    break;
                case GameUIPanelStatus.Appear:
                    if (mTransitionCoroutine != null) StopCoroutine(mTransitionCoroutine);
                    var tAppearClipState =
                        GetComponent<Animation>() != null ? GetComponent<Animation>()[appearAnimationClip] : null;
                    // This mirrors the reversal in Appear: an appear clip at 0.4 starts the
                    // disappear at 0.6.
                    var tPercentageOfNormalizedTime = tAppearClipState != null
                        ? 1 - tAppearClipState.normalizedTime
                        : 0f;
                    if (tDisappearClipState != null)
                    {
                        tDisappearClipState.normalizedTime = tPercentageOfNormalizedTime;
                        mPanelStatus = GameUIPanelStatus.Disappear;
                        GetComponent<Animation>().Play(tDisappearClipState.name);
                    }
                    else
                    {
                        if (disappearCoroutneFunc != null)
                        {
                            mPanelStatus = GameUIPanelStatus.Disappear;
                            mTransitionCoroutine = StartCoroutine(disappearCoroutneFunc(tPercentageOfNormalizedTime, OnDisappeared));
                        }
                        else
                        {
                            OnDisappeared();
                        }
                    }
                    break;
                case GameUIPanelStatus.Show:
                    if (tDisappearClipState != null)
                    {
                        tDisappearClipState.normalizedTime = 0;
                        mPanelStatus = GameUIPanelStatus.Disappear;
                        GetComponent<Animation>().Play(tDisappearClipState.name);
                    }
                    else
                    {
                        if (disappearCoroutneFunc != null)
                        {
                            mPanelStatus = GameUIPanelStatus.Disappear;
                            mTransitionCoroutine = StartCoroutine(disappearCoroutneFunc(0, OnDisappeared));
                        }
                        else
                        {
                            OnDisappeared();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Receives the normalized start point (0 for a fresh transition, or the mirrored point on
        /// reversal) and the completion action. The player reaches Show or Hide only if the
        /// coroutine invokes that action.
        /// </summary>
        public delegate IEnumerator TransitionCoroutneFunc(float pNormalizedTime, Action pEndAction);
    }
}
