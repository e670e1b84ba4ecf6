/*
 * Runs a panel offering extra coins for watching a reward video. Show sets the coin icon, count
 * and callback, then opens the panel. Start wires the close and get buttons, subscribes to the
 * WJUtils video start and close events and starts a looping pulse on the get button. Pressing get
 * plays a video under the claimCoinKey lock. When any video closes, the callback gets 1 if it was
 * rewarded and its key is unlocked, else 0. OnDestroy removes both event handlers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TORVILOR.MODULE;

public class ClaimCoinScriptEx : BasePanel
{
    /// <summary>
    /// Lock key used to play the video; OnClickGet also unlocks it directly in the evaluation
    /// package.
    /// </summary>
    static readonly string mClaimCoin = "claimCoinKey";

    public Image getBtn;
    public Text btnText, btnText1, btnText2;
    public Text countText, coinText;
    public Text closeTextBtn;
    public RawImage videoIcon, coinIcon;

    Tweener getBtnAnim;

    [NonSerialized] public Action<int> OnVideoPlayed;
    [NonSerialized] public Action OnStartPlayGetFreeRewardVideo;

    public void Show(Texture2D coinTex, Action<int> onVideoPlayedCallback, int count, Transform tran = null)
    {
        mOrigin = tran;

        // Begins in the connecting state; UpdateGetBtnState(true) later switches to the get-free
        // labels.
        SetBtnText();
        
        coinIcon.texture = coinTex;
        coinIcon.SetNativeSize();

        OnVideoPlayed = onVideoPlayedCallback;

        coinText.text = I18N.Get("WANT_MORE_COINS");
        coinText.font = I18N.Font(true);
        countText.text = "+" + count;

        StartCoroutine(Open(tran));
    }

    /// <summary>
    /// Online, the main label is blank and the two get-free labels show in brown. Offline, only the
    /// main label shows the connecting text in grey. Colours of the blank labels are left as they
    /// were.
    /// </summary>
    void SetBtnText(bool isNetworkOK = false)
    {
        btnText.text = isNetworkOK ? "" : I18N.Get("CONNECTING");
        btnText.font = I18N.Font(true);

        btnText1.text = isNetworkOK ? I18N.Get("GET_FREE1") : "";
        btnText1.font = I18N.Font(true);

        btnText2.text = isNetworkOK ? I18N.Get("GET_FREE2") : "";
        btnText2.font = I18N.Font(true);

        if (isNetworkOK)
        {
            btnText1.color = new Color(0.67f, 0.396f, 0.09f);
            btnText2.color = btnText1.color;
        }
        else
        {
            btnText.color = new Color(0.286f, 0.286f, 0.286f);
        }
    }

    protected override System.Collections.IEnumerator Start()
    {
        // The get button stays hidden until OnOpenReady shows it.
        getBtn.gameObject.SetActive(false);

        EventTriggerListener.Get(closeTextBtn.gameObject).OnUnityClick.RemoveAllListeners();
        closeTextBtn.text = I18N.Get("NO_THANKS");
        closeTextBtn.font = I18N.Font(true);
        EventTriggerListener.Get(closeTextBtn.gameObject).OnUnityClick.AddListener(() =>
        {
            closeTextBtn.DOKill(false);
            closeTextBtn.rectTransform.DOShakeScale(0.3f, 1.1f, 2, 0);
            Close();
        });
        // The close text grows from zero scale after a 2 second delay, so it stays invisible for
        // the first 2 seconds.
        closeTextBtn.transform.localScale = Vector3.zero;
        closeTextBtn.transform.DOScale(Vector3.one, 0.3f).SetDelay(2).SetEase(Ease.OutBack);

        EventTriggerListener.Get(getBtn.gameObject).OnUnityClick.RemoveAllListeners();
        EventTriggerListener.Get(getBtn.gameObject).OnUnityClick.AddListener(OnClickGet);

        // SetAutoKill(false) keeps the looping tween alive, so UpdateGetBtnState can pause and
        // replay it. Yoyo with int.MaxValue loops pulses the button between its scale and 1.2 for
        // practical purposes without end.
        getBtnAnim = getBtn.rectTransform.DOScale(1.2f, 0.3f).SetEase(Ease.Linear).SetLoops(int.MaxValue, LoopType.Yoyo).SetAutoKill(false);

        // Paired with the removals in OnDestroy so the shared WJUtils events stop calling this
        // panel after it is destroyed.
        WJUtils.OnGetFreeRewardVideoClose += OnFreeRewardVideoClose;
        WJUtils.OnGetFreeRewardVideoStart += OnFreeRewardVideoStart;

        UpdateGetBtnState(true);

        yield return base.Start();
    }

    protected override void OnOpenReady()
    {
        getBtn.gameObject.SetActive(true);

        UpdateGetBtnState(true);
    }

    void Update()
    {

    }

    private void OnDestroy()
    {
        WJUtils.OnGetFreeRewardVideoClose -= OnFreeRewardVideoClose;
        WJUtils.OnGetFreeRewardVideoStart -= OnFreeRewardVideoStart;
    }

    void OnFreeRewardVideoClose(string getFreeLockKey, int rewarded)
    {
        // Needs both rewarded == 1 and the event's key to be unlocked; the key is not compared
        // with claimCoinKey.
        bool unlocked = rewarded == 1 && WJUtils.IsGetFreeUnlocked(getFreeLockKey);
        Debug.LogErrorFormat("current getfreeKey:{0} is UnLocked: {1}", getFreeLockKey, unlocked);
        if (OnVideoPlayed != null)
        {
            if (unlocked)
            {
                OnVideoPlayed(1);
            }
            else
            {
                OnVideoPlayed(0);
            }
        }
    }

    void OnFreeRewardVideoStart(string getFreeLockKey, int rewarded)
    {
        Debug.LogError("current getfreeKey:" + getFreeLockKey);
    }

    void OnClickGet()
    {
        // In the evaluation package no video plays: the key is unlocked and the callback gets 1 at
        // once.
        if (TorvilorConfigData.EvaluationPackage)
        {
            WJUtils.SetGetFreeUnlocked(mClaimCoin, true);
            if (OnVideoPlayed != null)
            {
                OnVideoPlayed(1);
            }

            return;
        }

        // The start callback fires only if a video is ready, but the play request is sent either
        // way.
        if (WJUtils.IsGetFreeRewardVideoReady())
        {
            if (OnStartPlayGetFreeRewardVideo != null)
            {
                OnStartPlayGetFreeRewardVideo();
            }
        }

        WJUtils.PlayGetFreeRewardVideo(mClaimCoin, true);
    }

    private void UpdateGetBtnState(bool isNetworkOK)
    {
        SetBtnText(isNetworkOK);

        // The icon texture name encodes language (_cn) and offline state (_s), and the texture is
        // reloaded only when one of them differs. Example: online Chinese loads ClaimCoin/ads_cn;
        // offline non-Chinese loads ClaimCoin/ads_s.
        bool isCn = videoIcon.texture.name.Contains("_cn");
        bool isNetState = !videoIcon.texture.name.Contains("_s");
        if (isCn != I18N.isChinese || isNetState != isNetworkOK)
        {
            // 更新视频按钮背景图
            videoIcon.texture = Resources.Load<Texture2D>("ClaimCoin/ads" + (isNetworkOK ? "" : "_s") + (I18N.isChinese ? "_cn" : ""));
        }

        // Online, the pulse plays with sprite f04; offline, it pauses on sprite f03.
        if (isNetworkOK)
        {
            getBtnAnim.Play();
            this.getBtn.sprite = Resources.Load<Sprite>("ClaimCoin/f04");
        }
        else
        {
            getBtnAnim.Pause();
            this.getBtn.sprite = Resources.Load<Sprite>("ClaimCoin/f03");
        }
    }
}
