/*
 * Drives the cure checklist panel: a progress bar with a percentage label, one tick object per
 * treatment step, and a pop-up list with a gray backdrop. Start puts the bar at 0%, hides the
 * backdrop, and shrinks the list to 1% scale while it is deactivated, so the first
 * ShowOrHideCureList(true) grows it from almost nothing. SetCureProgressValue tweens the bar
 * through TweenSliderValue, and ActiveCureStepFinishedObj pops in the tick for a finished step.
 * IsCheckListShow reports whether the list is up and stays true until the hide tween has fully
 * finished.
 */
using UnityEngine;

public class GameHospitalCureListData : MonoBehaviour
{
	public UISlider targetProgressSlider;

    // target
    public UILabel targetProgressLabel;
    public GameObject clipFinishObj;
    public GameObject injectionFinishObj;
    public GameObject washFinishObj;
    public GameObject xRayFinishObj;
    public GameObject medicineFinishObj;
    public GameObject woundplastFinishObj;
    public GameObject thermometerFinishObj;
    public GameObject sprayFinishObj;
    public GameObject echometerFinishObj;
    public GameObject grayBgObj;
    public GameObject targetListParentObj;
    /// <summary>
    /// True from the moment the list starts opening until the closing tween's completion callback
    /// runs, so it also covers the closing animation.
    /// </summary>
    private bool isCheckListShow = false;

	void Start () 
	{
        grayBgObj.SetActive(false);
        targetProgressSlider.value = 0f;
        targetProgressLabel.text = string.Format("{0}{1}",targetProgressSlider.value,"%");
        // Pre-shrinking to 0.01 lets the open tween scale up to Vector3.one from almost nothing.
        targetListParentObj.transform.localScale = Vector3.one * 0.01f;
        targetListParentObj.SetActive(false);
	}

    // set cure progress value
    public void SetCureProgressValue(float pSliderValue)
    {
        float curValue = targetProgressSlider.value;
        // The tween starts from the bar's current value, so a call made mid-tween continues from
        // wherever the bar is. iTween calls TweenSliderValue by name on each update with the
        // interpolated value.
        iTween.ValueTo(gameObject,iTween.Hash("from",curValue,"to",pSliderValue,"time",0.3f,"onupdate","TweenSliderValue"));
    }

    private void TweenSliderValue(float pValue)
    {
        targetProgressSlider.value = pValue;
        // Slider values run from 0 to 1, and the int cast truncates, so 0.456 shows as 45%, not
        // 46%.
        int pProValue = (int)(pValue * 100);
        targetProgressLabel.text = string.Format("{0:}{1}",pProValue,"%");
    }

    // active cure step finished obj
    public void ActiveCureStepFinishedObj(GameHospitalMessionType pType)
    {
        switch (pType)
        {
            case GameHospitalMessionType.ClipMession:
            clipFinishObj.SetActive(true);
            // ScaleFrom snaps the tick to 1% scale and animates it back to its authored scale with
            // an overshoot.
            iTween.ScaleFrom(clipFinishObj,iTween.Hash("scale",Vector3.one * 0.01f,"time",0.3f,"easetype",iTween.EaseType.easeOutBack));
                break;
            
            case GameHospitalMessionType.InjectionMession:
            injectionFinishObj.SetActive(true);
            iTween.ScaleFrom(injectionFinishObj,iTween.Hash("scale",Vector3.one * 0.01f,"time",0.3f,"easetype",iTween.EaseType.easeOutBack));
                break;

            case GameHospitalMessionType.WashMession:
            washFinishObj.SetActive(true);
            iTween.ScaleFrom(washFinishObj,iTween.Hash("scale",Vector3.one * 0.01f,"time",0.3f,"easetype",iTween.EaseType.easeOutBack));
                break;

            case GameHospitalMessionType.XRayMession:
            xRayFinishObj.SetActive(true);
            iTween.ScaleFrom(xRayFinishObj,iTween.Hash("scale",Vector3.one * 0.01f,"time",0.3f,"easetype",iTween.EaseType.easeOutBack));
                break;

            case GameHospitalMessionType.MedicineMession:
            medicineFinishObj.SetActive(true);
            iTween.ScaleFrom(medicineFinishObj,iTween.Hash("scale",Vector3.one * 0.01f,"time",0.3f,"easetype",iTween.EaseType.easeOutBack));
                break;

            case GameHospitalMessionType.WoundplastMession:
            woundplastFinishObj.SetActive(true);
            // Only this step uses easeOutQuad, which grows the tick without the overshoot the
            // other steps get.
            iTween.ScaleFrom(woundplastFinishObj,iTween.Hash("scale",Vector3.one * 0.01f,"time",0.3f,"easetype",iTween.EaseType.easeOutQuad));
                break;

            case GameHospitalMessionType.ThermometerMession:
            thermometerFinishObj.SetActive(true);
            iTween.ScaleFrom(thermometerFinishObj,iTween.Hash("scale",Vector3.one * 0.01f,"time",0.3f,"easetype",iTween.EaseType.easeOutBack));
                break;

            case GameHospitalMessionType.SprayMession:
            sprayFinishObj.SetActive(true);
            iTween.ScaleFrom(sprayFinishObj,iTween.Hash("scale",Vector3.one * 0.01f,"time",0.3f,"easetype",iTween.EaseType.easeOutBack));
                break;

            case GameHospitalMessionType.EchormeterMession:
            echometerFinishObj.SetActive(true);
            iTween.ScaleFrom(echometerFinishObj,iTween.Hash("scale",Vector3.one * 0.01f,"time",0.3f,"easetype",iTween.EaseType.easeOutBack));
                break;

            // Step types with no case here, None among them, show no tick.
            default:
                break;
        }
    }

    // show or hide cure list
    public void ShowOrHideCureList(bool pIsShow)
    {
        grayBgObj.SetActive(pIsShow);

        if(pIsShow)
        {
            isCheckListShow = true;
            targetListParentObj.SetActive(true);
            // Ads are hidden while the list is open and shown again at the top when it closes.
            TorvilorCommon.HideAds();
            iTween.ScaleTo(targetListParentObj,iTween.Hash("scale",Vector3.one,"time",0.5f,"easetype",iTween.EaseType.easeOutBack));
        }
        else
        {
            TorvilorCommon.ShowAds(TorvilorCommon.AdsPosition.Top);
            // The backdrop hides at once, but the list itself is deactivated only after the 0.5 s
            // shrink finishes, through the SetCureLisetActive callback on this object.
            iTween.ScaleTo(targetListParentObj,iTween.Hash("scale",Vector3.one * 0.01f,"time",0.5f,"easetype",iTween.EaseType.easeInBack,"oncomplete","SetCureLisetActive","oncompletetarget",gameObject));
        }
    }

    // set cure list active
    private void SetCureLisetActive()
    {
        targetListParentObj.SetActive(false);
        isCheckListShow = false;
    }

    public bool IsCheckListShow{
        get{return isCheckListShow;}
    }
}
