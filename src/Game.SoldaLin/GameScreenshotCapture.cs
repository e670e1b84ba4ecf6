/*
 * Takes an in-game screenshot as soon as this component starts, then shows it to the player in a
 * preview popup. Start caches the main controller and plugin manager singletons and launches the
 * CaptureScreenshot coroutine. That coroutine renders the main camera into a scaled texture,
 * stamps a watermark on it, writes a PNG to the controller's screenshot path and asks the plugin
 * manager to copy that file to the photo album. It then plays the shutter sound and flash and
 * waits for the shared ScreenPopupIsShowing lock. Next it shows the popup with the texture and
 * waits frame by frame until popup callbacks clear mPreviewPopupIsShowing. Cleanup releases the
 * lock, destroys the texture and this object, and fires onScreenshotProcessFinished.
 */
using System.Collections;
using System.IO;
using RenreRia.GlobalCommon;
using UnityEngine;

[AddComponentMenu("Game/Common/Screenshot Capture")]
[RequireComponent(typeof(Animation), typeof(AudioSource))]  //资源物体初始化，添加animation组件和audiosource组件
/// <summary>
/// 游戏截图
/// </summary>
public class GameScreenshotCapture : MonoBehaviour
{
	//开放一个接口
	public delegate void OnScreenshotProcessFinished();
	/// <summary>
	/// Invoked once at the very end of CaptureScreenshot, after the popup is gone and Destroy has
	/// already been called on this object, so subscribers should not rely on this component
	/// afterwards.
	/// </summary>
	public OnScreenshotProcessFinished onScreenshotProcessFinished;

	/// <summary>
	/// Localization key; the localized string is passed to the platform resource loader to find the
	/// watermark texture used by both capture methods.
	/// </summary>
	public string watermarkTextureName = "texture_photo_watermark_logo";
    public Color flashColor = Color.white; //设置快门颜色是白色
    public AudioClip captureSound; //截图拍摄的声音
    public Texture2D flashTexture; //闪光纹理
    /// <summary>
    /// True only while the flash animation plays; OnGUI reads it on every GUI pass to draw
    /// flashTexture over the whole screen.
    /// </summary>
    private bool mFlashIsShowing;//是否闪烁的标记

    public GameObject previewPopupObjectPrefab; // 预览弹出窗口
    private TallenorUITransitionPlayer mPreviewPopup;
    /// <summary>
    /// Polling flag for CaptureScreenshot: it is set true just before the popup appears, and the
    /// coroutine keeps waiting until a disappear callback sets it false; the button and mask
    /// handlers ignore input while it is false.
    /// </summary>
    public bool mPreviewPopupIsShowing;
    private bool mContentIsShareing;  // 图片分享状态

	//声音处理
	private GameMainController mMainController;
    private GamePluginManager mPluginManager;  // 插件管理器

    private bool isAppear; //界面出现
    private bool isSavePhoto; //是否保存图片

    private bool mNeedSaveToAlbum;
    public bool IsSaveToAlbum
    {
        set
        {
            mNeedSaveToAlbum = value;
        }
        get
        {
            return mNeedSaveToAlbum;
        }
    }

    //------------------------------UI特效处理---------------------------------
    private GameObject mRemoveObject;
    // -------------------------------结束区间------------------------

    //start函数，且开启一个独立的截图线程
    void Start()
    {
        mPluginManager = GamePluginManager.ShareManager;
		mMainController = GameMainController.SharedController;

        mNeedSaveToAlbum = false;//默认不保存相册

        // The whole capture runs automatically from Start, so adding this component to an object
        // is what triggers a screenshot.
        StartCoroutine(CaptureScreenshot());//开启了一个截图协程
	}

    //OnGUI函数
    private void OnGUI()
    {
        // The texture is tinted by GUI.color; on the first GUI pass after the flag goes false the
        // overlay stops being drawn.
        if (mFlashIsShowing)  //闪光显示
        {
            GUI.color = flashColor;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), flashTexture);
        }

        if (isAppear) //主要是ONGUI的控制
        {
            mPreviewPopupIsShowing = false;
        }
    }

    //主协程部分
    private IEnumerator CaptureScreenshot()
    {
        // The mask collider blocks touches on the UI behind during capture and preview; it stays
        // on until the end of this coroutine.
        mMainController.MainScreenMask.ColliderEnabled = true; //截图后 遮罩

        // Pixels can only be read after rendering for the frame is done, and WaitForEndOfFrame
        // resumes at that point.
        yield return new WaitForEndOfFrame();  //如何拍照，都要在帧速率末尾

        // Scales the output resolution, e.g. a ratio of 0.5 on a 1920×1080 screen gives a 960×540
        // texture; the int casts truncate toward zero.
        float screenshotRatio = mPluginManager.ScreenshotScaleRatio;
        Texture2D screenshot = CaptureScreen(mMainController.SceneMainCamera, (int)(Screen.width * screenshotRatio),
                                                (int)(Screen.height * screenshotRatio));

        byte[] screenshotBytes = screenshot.EncodeToPNG();
        // Writes synchronously and overwrites any file already at that path; the album copy
        // started next reads from this same path and runs on the plugin manager, so destroying
        // this object does not stop it.
        File.WriteAllBytes(mMainController.ScreenshotPath, screenshotBytes);
        Debug.Log("GameScreenshotCapture->CaptureScreenshot: save screenshot to " + mMainController.ScreenshotPath);

        //插件管理者启动携程PhotoAlbumSave 保存图片到插件相册上
        mPluginManager.StartCoroutine(mPluginManager.PhotoAlbumSaveImage(mMainController.ScreenshotPath, OnSaveFailed));


        //声音部分
        if (mMainController.MusicIsOn) //打开AudioSource
        {
            // PlayOneShot lets the shutter sound overlap any clip the AudioSource is already
            // playing; it is skipped when music is off in the main controller.
            GetComponent<AudioSource>().PlayOneShot(captureSound);
        }

        mFlashIsShowing = true; //截图闪烁
        // A clip with this exact name must exist on the Animation component; its length sets how
        // long the flash overlay stays on screen.
        AnimationClip flashAnimation = GetComponent<Animation>().GetClip("ScreenshotCapture_Flash");
        GetComponent<Animation>().Play(flashAnimation.name); //播放闪光动画
        yield return new WaitForSeconds(flashAnimation.length); //设置动作时间
        mFlashIsShowing = false;

        // ScreenPopupIsShowing works as a global one-popup-at-a-time lock shared with other
        // popups: wait until it clears, then claim it before creating this popup.
        while (mMainController.ScreenPopupIsShowing)
        {
            yield return new WaitForEndOfFrame();
        }
        mMainController.ScreenPopupIsShowing = true;

        GameObject previewPopupObj = TallenorGlobalDefs.AddChild(mMainController.ScreenRootTrans.gameObject, previewPopupObjectPrefab);

        mPreviewPopup = previewPopupObj.GetComponent<TallenorUITransitionPlayer>(); //预览弹出窗口
        mPreviewPopup.onUIAppeared += OnPreviewPopupAppeared;
        mPreviewPopup.onUIDisappeared += OnPreviewPopupDisappeared;

        // The popup displays the same texture this coroutine destroys at the end, so the popup
        // must be destroyed before Destroy(screenshot).
        mPreviewPopup.GetComponentInChildren<GameUIPopupPhotoContent>().TextureContent = screenshot;

        // Tapping the dimmed mask around the popup closes it through OnPopupOutsideClicked; this
        // handler is removed once the popup has closed.
        mMainController.MainScreenMask.onMaskClicked += OnPopupOutsideClicked;

        // Each ID button in the popup routes its clicks and press states through the handlers
        // below.
        foreach (GameUISpriteIDButton button in mPreviewPopup.GetComponentsInChildren<GameUISpriteIDButton>())//按钮
        {
            button.onWidgetClicked += OnPreviewPopupButtonClicked;  //鼠标点击
            button.onWidgetPressed += OnPreviewPopupButtonPressed;//鼠标按下，增加按钮效果
        }


        // Dims the screen to 75% black over 0.3 seconds; OnPopupOutsideClicked fades it back to
        // clear.
        mMainController.ScreenFadeMask(new Color(0, 0, 0, 0.75f), 0.3f);

        mPreviewPopupIsShowing = true;
        mPreviewPopup.Appear();//界面出现

        // Exits when OnPreviewPopupDisappeared or OnPopupDisappear sets the flag false.
        while (mPreviewPopupIsShowing)
        {
            yield return new WaitForEndOfFrame();
        }
        mMainController.MainScreenMask.onMaskClicked -= OnPopupOutsideClicked;

        mPreviewPopup.onUIAppeared -= OnPreviewPopupAppeared;
        mPreviewPopup.onUIDisappeared -= OnPreviewPopupDisappeared;
        // The popup is destroyed before the lock is released, so the next popup never overlaps it.
        Destroy(previewPopupObj);
        mMainController.ScreenPopupIsShowing = false;
        Destroy(screenshot);//资源释放
        // Unity carries out object destruction at the end of the frame, so the lines after this
        // call still run in this frame.
        Destroy(gameObject);
        mMainController.MainScreenMask.ColliderEnabled = false;//关闭遮罩

        //声明结束的变量
        if (onScreenshotProcessFinished != null)
        {
            onScreenshotProcessFinished();
        }
    }

    //截屏WP8的情况
    private IEnumerator CaptureScreenWP8(Camera pCamera, int pWidth, int pHeight)
    {
        // Second capture route: Unity saves the screen to a file, a PNG is then loaded through
        // WWW, and it replaces the blank RGB24 texture only when the load reports no error.
        ScreenCapture.CaptureScreenshot(Application.temporaryCachePath + "/tempScreenshot.png");
        Texture2D screenshotTexture = new Texture2D(pWidth, pHeight, TextureFormat.RGB24, false);
        WWW www = new WWW("file://" + Application.persistentDataPath + "/tempScreenshot.png");
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            screenshotTexture = www.texture;
        }

        //加载水印资源
        Texture2D watermark = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<Texture2D>(Localization.Get(watermarkTextureName));

        // The watermark is stamped only if it fits within half the screenshot in both width and
        // height.
        if (watermark != null && watermark.width * 2 <= screenshotTexture.width && watermark.height * 2 <= screenshotTexture.height)
        {
            int textureWidth = watermark.width;
            int textureHeight = watermark.height;
            // Puts the watermark against the right edge with a margin of 1/64 of the width, and
            // 1/64 of the height above the bottom, e.g. a 1024×768 capture with a 128-wide mark
            // gives stampX 1024 - 128 - 16 = 880 and stampY 12.
            int stampX = screenshotTexture.width - textureWidth - screenshotTexture.width / 64;
            int stampY = screenshotTexture.height / 64;

            Color[] imageColors = watermark.GetPixels(0, 0, textureWidth, textureHeight);
            Color[] screenshotColors = screenshotTexture.GetPixels(stampX, stampY, textureWidth, textureHeight);
            for (int i = 0; i < screenshotColors.Length; i++)
            {
                // Alpha-over blend driven by the watermark's alpha, e.g. alpha 0.25, watermark red
                // 1.0 and screenshot red 0.2 give 0.25 + 0.15 = 0.4.
                float waterMarkAlpha = imageColors[i].a;
                float oldAlpha = 1.0f - waterMarkAlpha;

                screenshotColors[i].r = imageColors[i].r * waterMarkAlpha + screenshotColors[i].r * oldAlpha;
                screenshotColors[i].g = imageColors[i].g * waterMarkAlpha + screenshotColors[i].g * oldAlpha;
                screenshotColors[i].b = imageColors[i].b * waterMarkAlpha + screenshotColors[i].b * oldAlpha;
                screenshotColors[i].a = waterMarkAlpha + screenshotColors[i].a * oldAlpha;
            }
            screenshotTexture.SetPixels(stampX, stampY, textureWidth, textureHeight, screenshotColors);
        }
        Resources.UnloadAsset(watermark);
        screenshotTexture.Apply();
    }

    //从屏幕的摄像头抓到截图
    private Texture2D CaptureScreen(Camera pCamera, int pWidth, int pHeight)
    {
        // The caller owns this texture and must destroy it; CaptureScreenshot does so after the
        // popup closes.
        Texture2D screenshot = new Texture2D(pWidth, pHeight, TextureFormat.RGB24, false);
        RenderTexture rt = new RenderTexture(pWidth, pHeight, 24);
        // Rendering into the offscreen target captures only this camera's view, at the requested
        // size, independent of the window resolution.
        pCamera.targetTexture = rt;
        pCamera.Render();
        // ReadPixels copies from whichever render target is active, so rt must be active here; the
        // read rectangle starts at the bottom-left.
        RenderTexture.active = rt;
        screenshot.ReadPixels(new Rect(0, 0, pWidth, pHeight), 0, 0);

        // Setting both back to null returns the camera and later rendering to the screen before
        // the render texture is freed.
        pCamera.targetTexture = null;
        RenderTexture.active = null;
        rt.Release();
        Destroy(rt);

        //加载水印资源
        Texture2D watermark = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<Texture2D>(Localization.Get(watermarkTextureName));

        if (watermark != null)
        {
            int textureWidth = watermark.width;
            int textureHeight = watermark.height;
            // Fixed 10-pixel offset from the bottom-left corner, because texture pixel coordinates
            // start at the bottom-left.
            int stampX = 10;
            int stampY = 10;

            Color[] imageColors = screenshot.GetPixels(stampX, stampY, textureWidth, textureHeight);
            Color[] watermarkColors = watermark.GetPixels(0, 0, textureWidth, textureHeight);
            // Each output pixel is watermark × alpha + screenshot × (1 − alpha), so wherever the
            // watermark is fully transparent the screenshot pixel is unchanged.
            for (int i = 0; i < imageColors.Length; i++)
            {
                float waterMarkAlpha = watermarkColors[i].a;
                float oldAlpha = 1.0f - waterMarkAlpha;

                imageColors[i].r = watermarkColors[i].r * waterMarkAlpha + imageColors[i].r * oldAlpha;
                imageColors[i].g = watermarkColors[i].g * waterMarkAlpha + imageColors[i].g * oldAlpha;
                imageColors[i].b = watermarkColors[i].b * waterMarkAlpha + imageColors[i].b * oldAlpha;
                imageColors[i].a = waterMarkAlpha + imageColors[i].a * oldAlpha;
            }
            screenshot.SetPixels(stampX, stampY, textureWidth, textureHeight, imageColors);
        }
        Resources.UnloadAsset(watermark);
        // Apply uploads the blended pixels to the GPU, so the popup shows the watermarked image.
        screenshot.Apply();
        return screenshot;
    }

    #region - Popup and Topbar Events（弹出UI和TopBar事件） -

    //--------------------------------------事件
    private void OnPreviewPopupAppeared(TallenorUITransitionPlayer pPanel)
    {
    }
    private void OnPreviewPopupDisappeared(TallenorUITransitionPlayer pPanel)
    {
        // Ends the wait loop in CaptureScreenshot, which then tears down the popup.
        mPreviewPopupIsShowing = false;
    }

    private void OnPreviewPopupButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
    {
        if (!mPreviewPopupIsShowing) return;

        //如果图片正在分享中或已经分享成功则弹出分享窗体无反应
        if (mContentIsShareing)
        {
            return;
        }

        OnButtonClicked(pItem);
    }

    private void OnPreviewPopupButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
    {
        if (!mPreviewPopupIsShowing) return;

        //如果图片正在分享中或已经分享成功则弹出分享窗体无反应
        if (mContentIsShareing)
        {
            return;
        }
        // Copies the touch state onto the button so it shows its pressed look.
        pItem.Pressed = pIsDown;
    }

    private void OnButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
    {
        isSavePhoto = false;
        GameButtonId buttonId = ((GameUISpriteIDButton)pItem).buttonId;
    }

    //点击弹出UI框旁的遮罩,弹出UI退场
    private void OnPopupOutsideClicked()
    {
        if (!mPreviewPopupIsShowing) return;

        //如果图片正在分享中或已经分享成功则弹出分享窗体无反应
        if (mContentIsShareing)
        {
            return;
        }
        // Starts the close transition; the disappear callback later clears mPreviewPopupIsShowing,
        // which lets CaptureScreenshot finish.
        mPreviewPopup.Disappear();  
        mMainController.ScreenFadeMask(Color.clear, 0.3f);
    }
    //按下Android返回键
    public void ProcessBackEvent()
    {
        // The back key behaves like a tap outside the popup and passes through the same guards.
        OnPopupOutsideClicked();
    }

    //弹出UI缩小移动到右上角后退场
    private void DisappearMove()
    {
        // Needs a scene object with exactly this name. The popup is moved under a new helper
        // object placed at that point, so scaling the helper to 0.01 over 0.4 seconds shrinks the
        // popup toward it.
        Vector3 targetPosition = GameObject.Find("DisappearTopRight").transform.TransformPoint(Vector3.zero);
        GameObject topRightObj = new GameObject("topRight");
        mRemoveObject = topRightObj;
        topRightObj.transform.position = targetPosition;
        mPreviewPopup.transform.parent = topRightObj.transform;
        // Releases the global popup lock right away, before the shrink finishes.
        mMainController.ScreenPopupIsShowing = false;
        // When the scale completes, iTween calls OnPopupDisappear on this gameObject.
        iTween.ScaleTo(topRightObj, iTween.Hash("scale", new Vector3(0.01f, 0.01f, 0.01f), "time", 0.4f, "easetype", iTween.EaseType.easeInSine, "oncomplete", "OnPopupDisappear", "oncompletetarget", gameObject));
    }

    //缩小动画结束
    private void OnPopupDisappear()
    {
        // Clears the wait flag for CaptureScreenshot and destroys the helper, which takes the
        // reparented popup with it.
        mPreviewPopupIsShowing = false;
        Destroy(mRemoveObject);
    }

    //保存相册失败
    private void OnSaveFailed()
    {
        isSavePhoto = false;
    }

    #endregion

}
