/*
 * Runs the map scene, a hub whose buttons each send the player to another game scene. It adds UI
 * to the scene element types the base class owns. It also hooks click and press handlers onto
 * every GameUISpriteIDButton under the UI root, and unhooks them during cleanup. A play-status
 * field is set to Play when play starts and to None when it ends; it gates the back event and UI
 * touch. Button ids not matched here fall through to the base class.
 */
using ZenmeNia;
using RenreRia.GlobalCommon;
using RenreRia.SceneManagement;
using RenreRia.SceneResource;
using RenreRia.AdResouce;
using RenreRia.TimerService;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Game/Global/Scene Manager - Map")]
public class GameMapSceneManager : GameSceneManagerBase
{
    /// <summary>
    /// Only Play lets back events and UI touches through; every other value blocks them.
    /// </summary>
    enum PlayStatus
    {
        None,
        Play,
        Animationing,
        VerifyParentalGate,
    }

    private PlayStatus mPlayStatus;

    #region Overridable initialization methods

    protected override void Init()
    {
        base.Init();
    }

    protected override void InitSceneElementTypes()
    {
        base.InitSceneElementTypes();

        // The |= adds UI to the flags the base already set instead of replacing them.
        mOwnedSceneElementTypes |= TallenorSceneManagerBase.SceneElementType.UI;
    }

    protected override void InitUI()
    {
        base.InitUI();

        // Every sprite button under the UI root gets both handlers, and CleanUI removes the same
        // pair, so the two methods must stay matched to keep subscriptions balanced.
        for (int ii = 0, max = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>().Length; ii < max; ++ii)
        {
            var v = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>()[ii];
            v.onWidgetClicked += OnSpriteButtonClicked;
            v.onWidgetPressed += OnSpriteButtonPressed;
        }
    }

    protected override void CleanUI()
    {
        // The null check lets cleanup run even if the UI root was never assigned.
        if (mUiRootTrans != null)
        {
            for (int ii = 0, max = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>().Length; ii < max; ++ii)
            {
                var v = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>()[ii];
                v.onWidgetClicked -= OnSpriteButtonClicked;
                v.onWidgetPressed -= OnSpriteButtonPressed;
            }
        }

        base.CleanUI();
    }

    #endregion

    #region Game play

    protected override void PlayStart()
    {
        base.PlayStart();

        // Status is set only after base.PlayStart, so touch and back stay blocked until then.
        mPlayStatus = PlayStatus.Play;

        GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.MainMap), true);
    }

    protected override void PlayEnd()
    {
        // Resetting before base.PlayEnd refuses touches and back presses during teardown.
        mPlayStatus = PlayStatus.None;

        base.PlayEnd();
    }

    protected override void PlayUpdate()
    {
        base.PlayUpdate();
    }

    public override bool ProcessBackEvent()
    {
        // Base handling wins; the map only sends back to Main while in Play, otherwise it returns
        // false so the event is left unhandled.
        if (base.ProcessBackEvent()) return true;

        if (mPlayStatus != PlayStatus.Play) return false;

        EnterGameScene(GameSceneId.Main);

        return true;
    }

    protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
    {
        // ret is cleared only in the default branch, so any matched id counts as handled and the
        // base class is then skipped.
        var ret = true;

        switch (pButton.ButtonId)
        {
            case GameButtonId.Map_Dressup:
                EnterGameScene(GameSceneId.Dressup);
                break;
            case GameButtonId.Map_Feed:
                EnterGameScene(GameSceneId.FeedIndoor);
                break;
            case GameButtonId.Map_Race:
                EnterGameScene(GameSceneId.Race);
                break;
            case GameButtonId.Map_Photo:
                EnterGameScene(GameSceneId.Photo);
                break;
            case GameButtonId.Map_Store:
                EnterGameScene(GameSceneId.Store);
                break;
	        case GameButtonId.Map_Hospital:
		        EnterGameScene(GameSceneId.Hospital);
		        break;
            case GameButtonId.Common_Back:
                EnterGameScene(GameSceneId.Main);
                break;
            default:
                ret = false;
                break;
        }

        // Check common actions.

        if (!ret) ret = base.ProcessButtonClick(pButton);

        return ret;
    }

    #endregion

    #region Private methods

    protected override bool AllowUITouch
    {
        get
        {
            // A non-Play status blocks touch before the base rule is even consulted.
            if (mPlayStatus != PlayStatus.Play) return false;

            return base.AllowUITouch;
        }
    }

    private bool SceneIsIdling
    {
        get
        {
            if (mPlayStatus != PlayStatus.Play) return false;
            // Idle also requires that no store product info is being processed.
            if (mStoreProductInfoIsProcessing) return false;

            return true;
        }
    }

    #endregion
}
