/*
 * Opens the parents, privacy, contact, more-games, follow, rating and redeem screens. URLs and the
 * feedback address come from a CommonTemplate chosen by the channel name. The template is looked
 * up once and kept in g_temp, and a null lookup is retried on the next access.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TorvilorUtil
{
    protected static CommonTemplate g_temp;
    public static CommonTemplate CommonTemp
    {
        get
        {
            if(g_temp == null)
            {
                // getuiName 取 ChannelName容易发生包名与渠道不符的错误，请小心去查模板包名是否正确
                string getuiName = WJUtils.GetChannelName();
                 
                g_temp = CommonTemplate.Tem(getuiName);
            }

            return g_temp;
        }
    }

    static public void ShowForParents()
    {
        WJUtils.OpenURL(CommonTemp.URL_FOR_PARENTS, true);
    }

    static public void ShowPrivacry()
    {
        WJUtils.OpenURL(CommonTemp.UR_PRIVACY, true);
    }

    static public void ShowContactUs()
    {
        // The mail argument is the template feedback address with the app version name appended
        // directly, with no separator.
        WJUtils.CallAction_Void((int)TallenorMessage.SDK_ACT_SEND_MAIL,
            CommonTemp.EMAIL_FEEDBACK + WJUtils.GetThisAppVerName());
    }

    static public void ShowMoreExciting()
    {
        WJUtils.CallAction_Void((int)TallenorMessage.SDK_ACT_OPEN_MOREGAME, "");
    }
    
    static public void ShowRedeem(bool isLandscape
        , System.Action<int> onRedeemUsed = null
        , Canvas renderCanvas = null
        , Transform tran = null)
    {
        RedeemCodeManager.Show(isLandscape, onRedeemUsed, renderCanvas, tran);
    }

    static public void ShowFollowUs()
    {
        WJUtils.OpenURL(CommonTemp.URL_LIKE_US, false);
    }

    static public void ShowRateUs()
    {
        WJUtils.PromptForRating("", "", CommonTemp.RATE_URL, false);
    }
}
