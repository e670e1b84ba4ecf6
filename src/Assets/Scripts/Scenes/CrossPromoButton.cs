/*
 * Shows or hides a cross-promotion button depending on whether the PSDK location named by
 * CROSS_PROMO_LOCATION is ready and the device has internet. When the button is released, it shows
 * that location. Impressions and clicks are each logged twice: once under a generic name and once
 * prefixed with SceneName. Awake caches the location manager and hooks the load and close events,
 * and Update re-syncs the button every frame. isClicked blocks repeat shows until the close event
 * for this location arrives.
 */
using UnityEngine;
using TabTale.Plugins.PSDK;
using System.Collections;
using RenreRia.GlobalCommon;
using RenreRia.SceneManagement;
using System.Collections.Generic;

public class CrossPromoButton : MonoBehaviour
{
    /// <summary>
    /// Null when PSDK returns no location manager; each use below checks for that before calling
    /// it.
    /// </summary>
    IPsdkLocationManagerService _locationManager;
    private string CROSS_PROMO_LOCATION = "BUTTON_PAGEABLE";

    public GameObject CrossPromoBtn;
	public string SceneName;

    /// <summary>
    /// Set when a show is requested and cleared on enable or when this location closes, so further
    /// releases while the promo is open do nothing.
    /// </summary>
    private bool isClicked;

    void Awake()
    {
        _locationManager = PSDKMgr.Instance.GetLocationManagerService();

        PsdkSingleton<PsdkEventSystem>.Instance.onLocationLoadedEvent += OnPsdkLocationLoaded;
        PsdkSingleton<PsdkEventSystem>.Instance.onClosedEvent += OnCrossPromoClosed;

        if (_locationManager != null)
        {
            CrossPromoBtn.SetActive(_locationManager.IsLocationReady(CROSS_PROMO_LOCATION));
        }

    }

    void OnEnable()
    {
        isClicked = false;

        if (_locationManager != null && _locationManager.IsLocationReady(CROSS_PROMO_LOCATION))
        {
            LogEvent("cp_button_Imp", null);
            LogEvent(SceneName + "_cp_button_Imp", null);
        }
    }

    void Update()
    {
        // Being offline hides the button on every frame. Once the device is reachable again, the
        // check below shows it only if the location is still ready.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            CrossPromoBtn.SetActive(false);
            return;
        }

        if (!CrossPromoBtn.activeSelf && _locationManager != null && _locationManager.IsLocationReady(CROSS_PROMO_LOCATION))
        {
            CrossPromoBtn.SetActive(true);
        }
    }

    void OnPsdkLocationLoaded(string location, long attributes)
    {
        // Events for other locations are ignored, so only this location's load shows the button
        // and logs an impression.
        if (location == CROSS_PROMO_LOCATION)
        {
            Debug.Log("Location CrossPromo Loaded");
            CrossPromoBtn.SetActive(true);
            LogEvent("cp_button_Imp", null);
            LogEvent(SceneName + "_cp_button_Imp", null);
        }
    }

    public void OnCrossPromoClosed(string location, long attributes)
    {
        if (location == CROSS_PROMO_LOCATION)
        {
            isClicked = false;
        }
    }

    void OnMouseUp()
    {
        if (isClicked)
            return;

        if (!CrossPromoBtn.activeSelf || _locationManager == null)
        {
            return;
        }
        // Reported on every release that passes the checks above, even when the location is not
        // ready and nothing is shown.
        _locationManager.ReportLocation(CROSS_PROMO_LOCATION);
        if (_locationManager.IsLocationReady(CROSS_PROMO_LOCATION))
        {
            isClicked = true;
            LogEvent("cp_button_click", null);
            LogEvent(SceneName + "_cp_button_click", null);

            _locationManager.Show(CROSS_PROMO_LOCATION);
        }
    }

    void OnSpriteButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
    {
    }

    public void LogEvent(string eventName, IDictionary<string, object> eventParameters)
    {
        PSDKMgr.Instance.GetAnalyticsService().LogEvent(1, eventName, eventParameters, false);
    }

    void OnDisable()
    {
        // Skips the unsubscribe when the event system singleton is already gone.
        if (null == PsdkSingleton<PsdkEventSystem>.Instance)
            return;

        PsdkSingleton<PsdkEventSystem>.Instance.onLocationLoadedEvent -= OnPsdkLocationLoaded;
    }

}
