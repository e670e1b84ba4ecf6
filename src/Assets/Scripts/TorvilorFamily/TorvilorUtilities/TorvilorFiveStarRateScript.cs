/*
 * Runs a rate-the-app prompt that rewards the player after a store visit. Start destroys the
 * prompt if rating was already rewarded or the app config disables it. Otherwise it scales in, and
 * a tap opens THIS_APP_STORE_URL and records the time. The close button appears after a countdown
 * from the config. When focus returns more than REWARD_TIME seconds after that tap, RATE_KEY is
 * set, OnFinishRate runs and the prompt is destroyed for good.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TORVILOR;
using TORVILOR.MODULE;

public class TorvilorFiveStarRateScript : MonoBehaviour
{
    const string RATE_KEY = "Is_Reviewed_Store";                // 是否已经评分过，如果评过就不显示评分界面
    /// <summary>
    /// Holds DateTime.Now as a string written on tap, and is parsed back in OnApplicationFocus.
    /// </summary>
    const string RATE_TIME_KEY = "FiveStartRewardTime";                     // 是否跳转到the App Store time
    const int REWARD_TIME = 5;                                           // 跳转到the App Store

    public RawImage closeBtn;
    public Action OnFinishRate;
    public string url = "";
    bool isChinese = false;

    TORVILOR.MODULE.FiveStarsRate.RewardModel data;

    IEnumerator Start()
    {
        isChinese = WJChannelUtils.GetLanguageByChannel() == SystemLanguage.Chinese;

        transform.localScale = Vector3.zero;
        closeBtn.transform.localScale = Vector3.zero;

        url = TorvilorUtil.CommonTemp.THIS_APP_STORE_URL;
        
        // 是否展示评分奖励
        if (!IsShowRate())
        {
            Destroy(gameObject);
            yield break;
        }

        // The tap listener is only added after the scale-in finishes, so early taps do nothing.
        yield return transform.DOScale(Vector3.one, 0.3f).WaitForCompletion();

        EventTriggerListener.Get(gameObject).OnUnityClick.AddListener(() =>
        {
			Debug.LogError("Cilck Five Star................");
            if (WJUtils.IsNetworkAvailable())
            {
                if (IsShowRate())
                {
                    // Each tap rewrites the time, so the REWARD_TIME window restarts from the
                    // latest tap.
                    PlayerPrefs.SetString(RATE_TIME_KEY, DateTime.Now.ToString());
                    WJUtils.OpenURL(url, false);
                }
            }
            else
            {
                WJUtils.ShowMessageBox(I18N.Get("CHECK_NETWORK"));
            }
        });

        // data was filled by IsShowRate above and is non-null on this path; 5 s is the fallback
        // countdown.
        if (data != null)
        {
            yield return new WaitForSeconds(data.buttCloseCountdown);
        }
        else
        {
            yield return new WaitForSeconds(5.0f);
        }

        EventTriggerListener.Get(closeBtn.gameObject).OnUnityClick.AddListener(() => {
            transform.DOScale(0.0f, 0.3f).OnComplete(()=> {
                Destroy(gameObject);
            });
        });
        closeBtn.transform.DOScale(1.0f, 0.5f);
    }

    void OnApplicationFocus(bool focus)
    {
        // 唤醒当前应用时
        if (focus)
        {
            // 检查条件
            if (!IsShowRate())
            {
                return;
            }
            DateTime time = DateTime.Now;
            // If no tap time is stored, the parse fails and nothing happens. Example: tapping at t
            // and returning at t+7 s gives 7 > 5 and grants the reward; returning at t+3 s grants
            // nothing.
            if (DateTime.TryParse(PlayerPrefs.GetString(RATE_TIME_KEY, ""), out time))
            {
                // 如果过了评分时间则领取奖励，否则不给奖励
                double result = (DateTime.Now - time).TotalSeconds;
                if (result > REWARD_TIME)
                {
					PlayerPrefs.SetInt(RATE_KEY, 1);
					if(OnFinishRate != null)
						OnFinishRate();
                    Destroy(gameObject);
                }
            }
        }
    }

    bool IsShowRate()
    {
        if(PlayerPrefs.GetInt(RATE_KEY, 0) == 1)
        {
            return false;
        }
        // 从json中读取是否启动评分模块
        string json = WJUtils.CallAction_Retstr((int)TallenorMessage.SDK_ACT_GET_APP_CONFIG_PARAM, "");
        // A null result or any parse failure returns false, which hides the prompt.
        try
        {
            data = JsonUtility.FromJson<TORVILOR.MODULE.FiveStarsRate.RewardModel>(json);
            return data.ifButtShow;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
