/*
 * Drives the shower checklist UI: a progress slider with a percent label, a check mark per shower
 * tool step, and a list panel that grows open or shrinks closed over a gray background. Start puts
 * the background and panel hidden and the progress at 0%. Progress changes and check marks are
 * animated with iTween. The panel's open state lives in isCheckListShow, which stays true until
 * the closing tween has finished.
 */
using UnityEngine;

public class GameShowerCureListData : MonoBehaviour
{

    public UISlider targetProgressSlider;
    public UILabel targetProgressLabel;
    //完成时显示的对号
    public GameObject combFinishObj;
    public GameObject shampooFinishObj;
    public GameObject nozzleFinishObj;
    public GameObject towelFinishObj;
    public GameObject blowerFinishObj;
    public GameObject brushFinishObj;
    public GameObject flourFinishObj;
    public GameObject perfumeFinishObj;

    public GameObject grayBgObj;
    public GameObject targetListParentObj;

    //界面是否显示
    private bool isCheckListShow;
    /// <summary>
    /// True from the moment showing is requested until the closing scale tween completes, so it
    /// still reads true during the 0.5 s close animation.
    /// </summary>
    public bool IsCheckListShow
    {
        get
        {
            return isCheckListShow;
        }
    }

    private void Start()
    {
        //初始化时隐藏灰色背景
        grayBgObj.SetActive(false);

        targetProgressSlider.value = 0f;
        //设置进度的百分比
        targetProgressLabel.text = string.Format("{0}{1}",(targetProgressSlider.value).ToString(),"%");

        //洗澡列表进行伸缩
        targetListParentObj.transform.localScale = Vector3.one * 0.01f;
        // The panel starts inactive at 1% scale, which is the start point of the opening tween in
        // ShowOrHideCureList.
        targetListParentObj.SetActive(false);
    }


    /// <summary>
    /// 设置列表的值
    /// </summary>
    /// <param name="pSliderValue"></param>
    public void SetCureProgressValue(float pSliderValue)
    {
        // Tweening from the slider's current value makes the bar animate from where it is shown
        // rather than jumping.
        float tempCurrentSliderValue = targetProgressSlider.value;
        // iTween calls TweenSliderValue by name with each interpolated value over 0.3 s, so that
        // method must keep this name.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", tempCurrentSliderValue,
            "to", pSliderValue,
            "time", 0.3f,
            "onupdate", "TweenSliderValue"
        ));
    }

    //参数为Tween本身的当前值
    private void TweenSliderValue(float pValue)
    {
        targetProgressSlider.value = pValue;
        // The slider works in 0 to 1 while the label shows a truncated percentage, so 0.456
        // becomes 45%.
        int tempTwenSliderValue = (int)(pValue * 100);
        //设置当前进度的百分比
        targetProgressLabel.text = string.Format("{0:}{1}",tempTwenSliderValue,"%");
    }

    //对钩激活事件
    public void ActiveCureStepFinishedObj(ShowerToolType pType)
    {
        // Each listed step shows its check mark and pops it from 1% up to its current scale in 0.3
        // s; unlisted types do nothing.
        switch (pType)
        {
            case ShowerToolType.Shower_MessionComb:
                combFinishObj.SetActive(true);
                iTween.ScaleFrom(combFinishObj, iTween.Hash(
                    "scale", Vector3.one * 0.01f,
                    "time", 0.3f,
                    "easetype", iTween.EaseType.easeOutBack
                ));
                break;
            case ShowerToolType.Shower_MessionShampoo:
                shampooFinishObj.SetActive(true);
                iTween.ScaleFrom(shampooFinishObj, iTween.Hash(
                    "scale", Vector3.one * 0.01f,
                    "time", 0.3f,
                    "easetype", iTween.EaseType.easeOutBack
                ));
                break;
            case ShowerToolType.Shower_MessionNozzle:
                nozzleFinishObj.SetActive(true);
                iTween.ScaleFrom(nozzleFinishObj, iTween.Hash(
                    "scale", Vector3.one * 0.01f,
                    "time", 0.3f,
                    "easetype", iTween.EaseType.easeOutBack
                ));
                break;
            case ShowerToolType.Shower_MessionTowel:
                towelFinishObj.SetActive(true);
                iTween.ScaleFrom(towelFinishObj, iTween.Hash(
                    "scale", Vector3.one * 0.01f,
                    "time", 0.3f,
                    "easetype", iTween.EaseType.easeOutBack
                ));
                break;
            case ShowerToolType.Shower_MessionBlower:
                blowerFinishObj.SetActive(true);
                iTween.ScaleFrom(blowerFinishObj, iTween.Hash(
                    "scale", Vector3.one * 0.01f,
                    "time", 0.3f,
                    "easetype", iTween.EaseType.easeOutBack
                ));
                break;
            case ShowerToolType.Shower_MessionBrush:
                brushFinishObj.SetActive(true);
                // The brush mark uses easeOutQuad, so it grows without the overshoot the other
                // marks get.
                iTween.ScaleFrom(brushFinishObj, iTween.Hash(
                    "scale", Vector3.one * 0.01f,
                    "time", 0.3f,
                    "easetype", iTween.EaseType.easeOutQuad
                ));
                break;
            case ShowerToolType.Shower_MessionFlour:
                flourFinishObj.SetActive(true);
                iTween.ScaleFrom(flourFinishObj, iTween.Hash(
                    "scale", Vector3.one * 0.01f,
                    "time", 0.3f,
                    "easetype", iTween.EaseType.easeOutBack
                ));
                break;
            case ShowerToolType.Shower_MessionPerfume:
                perfumeFinishObj.SetActive(true);
                iTween.ScaleFrom(perfumeFinishObj, iTween.Hash(
                    "scale", Vector3.one * 0.01f,
                    "time", 0.3f,
                    "easetype", iTween.EaseType.easeOutBack
                ));
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// 显示或者隐藏洗澡列表
    /// </summary>
    /// <param name="pIsShow"></param>
    public void ShowOrHideCureList(bool pIsShow)
    {
        //Gray image active
        grayBgObj.SetActive(pIsShow);

        // Showing activates the panel before scaling, because Start left it inactive at 1% scale,
        // and hides ads while the list is up.
        if (pIsShow)
        {
            //记录下状态
            isCheckListShow = true;

            targetListParentObj.SetActive(true);

            //显示列表的时候隐藏广告
            TorvilorCommon.HideAds();

            iTween.ScaleTo(targetListParentObj,iTween.Hash(
                "scale",Vector3.one,
                "time",0.5f,
                "easetype",iTween.EaseType.easeOutBack
            ));
        }
        else
        {
            //隐藏列表的时候显示广告
            TorvilorCommon.ShowAds(TorvilorCommon.AdsPosition.Top);

            // Hiding shows the top ad at once and shrinks the panel back to 1%; the gray
            // background is already hidden above, while deactivation and clearing the flag wait
            // for SetCureLisetActive.
            iTween.ScaleTo(targetListParentObj, iTween.Hash(
                "scale", Vector3.one * 0.01f,
                "time", 0.5f,
                "easetype", iTween.EaseType.easeInBack,
                "oncomplete","SetCureLisetActive",
                "oncompletetarget",gameObject
            ));
        }
    }

    //给Tween回调的方法
    void SetCureLisetActive()
    {
        // Runs when the closing tween completes, named in oncomplete with this object as target,
        // and finishes the hide by deactivating the panel and clearing the open flag.
        targetListParentObj.SetActive(false);
        isCheckListShow = false;
    }

}
