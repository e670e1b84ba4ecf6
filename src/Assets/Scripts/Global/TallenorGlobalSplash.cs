/*
 * Runs once when its scene starts. It sizes a child UITexture to the full screen and gives it a
 * device-matched background image, cropped to fill. It then runs as a coroutine: it waits for the
 * platform expansion check, quits the application if that check reports failure, plays the
 * full-screen video when a path is set, and loads the scene at build index 1. InitUI loads the
 * background texture through Resources, and CleanUI unloads it when the component is destroyed;
 * the two share mBgUiTexture.
 */
using UnityEngine;
using System.Collections;

namespace RenreRia.GlobalCommon
{
    // 全局闪屏类
    public class TallenorGlobalSplash : MonoBehaviour
    {
        // 图片名称
        public string bgResourceName = "texture_fade_white";

        // 视频播放路径名称，从StreamAssets文件夹到视频路径
        public string videoPath = "videos/splash.mp4";

        // 背景图片组件
        private UITexture mBgUiTexture;

        /// <summary>
        /// InitUI runs before the coroutine starts, so the background is in place before the
        /// expansion wait begins.
        /// </summary>
        private void Start()
        {
            // 初始化组件
            InitUI();

            // 播放闪屏
            StartCoroutine(ShowSplash());
        }

        private void OnDestroy()
        {
            // 清除组件
            CleanUI();
        }

        // 播放闪屏
        private IEnumerator ShowSplash()
        {
            // 安卓平台需要检查expansion是否下载完毕。
            bool result = false;
            // The lambda copies the callback's flag into result. Yielding on the nested coroutine
            // makes this method wait until DownloadExpansion finishes, so result is read only
            // after the callback has had its chance to run.
            yield return StartCoroutine(TallenorPlatformSpecialSettings.DownloadExpansion((bool pResult) =>
                {
                    result = pResult;
                }));

            if (result == false)
            {
                // 出现错误，所以退出。
                Application.Quit();
                // yield break ends the coroutine, so no video plays and no scene loads after Quit
                // has been requested.
                yield break;
            }

            // 播放视频。
            if (!string.IsNullOrEmpty(videoPath))
            {
                Handheld.PlayFullScreenMovie(videoPath
                                            , Color.white                               // 背景颜色
                                            , FullScreenMovieControlMode.CancelOnInput  // 界面样式
                                            , FullScreenMovieScalingMode.AspectFit);    // 缩放方式
            }


            // 载入下阶段场景。
            Application.LoadLevel(1);
        }

        // 初始化组件属性
        private void InitUI()
        {
            // If neither this object nor its children have a UITexture, the method returns with no
            // background set, and CleanUI later does nothing.
            mBgUiTexture = this.GetComponentInChildren<UITexture>();
            if (mBgUiTexture == null)
            {
                return;
            }

            // 这里同步改变了宽高像素。
            mBgUiTexture.width = Screen.width;
            mBgUiTexture.height = Screen.height;
            // 缩放按原来的比例。
            mBgUiTexture.transform.localScale = Vector3.one;

            // 这里载入图片.
            Texture2D tmpTexForBg = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<Texture2D>(bgResourceName);
            if (tmpTexForBg == null)
            {
                return;
            }

            mBgUiTexture.mainTexture = tmpTexForBg;

            // 修改成按填充.
            float tmpScreenWHR, tmpTextureWHR;
            tmpScreenWHR = Mathf.Abs((float)mBgUiTexture.width / mBgUiTexture.height);
            tmpTextureWHR = (float)tmpTexForBg.width / tmpTexForBg.height;
            // Crops the texture to fill the screen without stretching: the UV rect keeps the
            // centred part whose aspect matches the screen. Example: a 1920x1080 screen (1.778)
            // with a 1024x1024 texture (1.0) takes this branch, giving factor 0.5625 and uvRect
            // (0, 0.21875, 1, 0.5625), which shows the middle 56% of the height.
            if (tmpScreenWHR > tmpTextureWHR)
            {
                float tmpFactor = tmpTextureWHR / tmpScreenWHR;
                mBgUiTexture.uvRect = new Rect(0.0f, (1.0f - tmpFactor) / 2, 1.0f, tmpFactor);
            }
            else
            {
                // The screen is narrower than the texture. Example: 1080x1920 (0.5625) with a
                // square texture gives factor 0.5625 and uvRect (0.21875, 0, 0.5625, 1), trimming
                // left and right.
                float tmpFactor = tmpScreenWHR / tmpTextureWHR;
                mBgUiTexture.uvRect = new Rect((1.0f - tmpFactor) / 2, 0.0f, tmpFactor, 1.0f);
            }
        }

        // 清除组件属性
        private void CleanUI()
        {
            if (mBgUiTexture == null)
            {
                return;
            }

            // The reference is taken before mainTexture is cleared, so the texture loaded in
            // InitUI can still be passed to Resources.UnloadAsset.
            Texture tmpTexture = mBgUiTexture.mainTexture;
            mBgUiTexture.mainTexture = null;

            Resources.UnloadAsset(tmpTexture);
        }
    }
}
