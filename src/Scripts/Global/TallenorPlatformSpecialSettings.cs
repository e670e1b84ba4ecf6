/*
 * Answers platform questions from Unity's runtime info. It covers the device id, screen-height
 * tiers and the resource suffix they select, the streaming-assets URL prefix, the current
 * language, and the fixed store platform. LoadResourceMatchDevice combines the tier suffix with
 * Resources.Load, trying the device-specific name before the plain one. DownloadExpansion reports
 * its result through a callback, and OpenUrl filters by platform. The properties are recomputed on
 * each access, and the store URL builders switch on the Platform property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/**
 * @breif 
 * 平台要求的设置类
 */
namespace RenreRia.GlobalCommon
{
    // 项目平台
    public enum TallenorPlatform
    {
        /// <summary>
        /// The values are explicit; Max equals the number of entries before it.
        /// </summary>
        iOS = 0,
        GooglePlay = 1,
        Amazon = 2,
        Apple = 3,
        Max = 4,
    }

    // 项目语言
    public enum TallenorLanguage
    {
        English = 0,
        ChineseSimplified = 1,
        Japanese = 2,
        Korean = 3,
        ChineseTraditional = 4,
        Max = 5,
    }

    /// <summary>
    /// Tallenor platform special settings.
    /// </summary>
    public class TallenorPlatformSpecialSettings
    {
        #region 外部接口
        //-------------------- 平台相关数据 Start -------------------

        // 获得当前系统id码
        public static string UUID
        {
            get
            {
                // Unity's per-device identifier, returned as is.
                return SystemInfo.deviceUniqueIdentifier;
            }
        }


        // 视频播放是否支持
        public static bool IsVideoSupported
        {
            get
            {
                // Fixed to false on every platform.
                return false;            
            }
        }

        // 判断IOS5的方法.
        public static bool IsIOS5
        {
            get
            {
                int tmpVersion = 0;
                // Strips "iPhone OS " and parses the first remaining character. Example: "iPhone
                // OS 5.1" gives 5, so true; "iPhone OS 6.0" gives 6, so false. Text that does not
                // start with a digit leaves tmpVersion at 0, so false.
                int.TryParse(SystemInfo.operatingSystem.Replace("iPhone OS ", "").Substring(0, 1), out tmpVersion);
                return tmpVersion == 5;
            }
        }

        #region 屏幕设备级别(非很完备，先凑活用).
        public static bool IsLowEndDevice
        {
            get
            {
                // Low end currently means exactly the low-resolution tier.
                return IsLowResolutionDevice;//按照要求暂时调整成低分辨率
            }
        }

        public static bool IsHighEndDevice
        {
            get
            {
                return IsHighResolutionDevice;//按照要求暂时调整成高分辨率
            }
        }
        #endregion
        
        //-------------------- 屏幕设备分辨率级别 Start -------------------

        // 是否低分辨率设备的判断
        public static bool IsLowResolutionDevice
        {
            get
            {
                // Below 600 pixels of screen height; a height of exactly 600 belongs to the middle
                // tier.
                return Screen.height < 600;
            }
        }

        // 是否高分辨率设备的判断
        public static bool IsHighResolutionDevice
        {
            get
            {
                // Above 1024. Heights from 600 to 1024 inclusive are neither low nor high.
                return Screen.height > 1024;
            }
        }

        //-------------------- 屏幕设备分辨率级别 End -------------------



        // 摄像机是否可用(暂时忽略掉，目前平板iPad backCamera未开放)
        public static bool CameraDeviceIsAvailable
        {
            get
            {
                // Always reports true without checking any camera.
                return true;
            }
        }


        // 根据对应系统获得对应的内嵌资源路径协议头
        public static string LocalPathProtocalHeader
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.WindowsEditor:
                    case RuntimePlatform.IPhonePlayer:
                    case RuntimePlatform.WP8Player:
                        return "file://";

                    // 其他平台暂不需要，先默认返回空字符串
                    default:
                        return string.Empty;
                }
            }
        }

        // 内嵌资源Url路径头
        public static string AssetEmbeddedRootUrl
        {
            get
            {
                return LocalPathProtocalHeader + Application.streamingAssetsPath + "/";
            }
        }
        

        // 默认图像格式
        public static string DefaultImageFormat
        {
            get
            {
                // iOS高压缩质量下JPG过大, 以后需解决.
                return "png";
            }
        }


        // 低端设备丛资源编码，默认为空字符串
        public static string LowEndDeviceAssetSuffix
        {
            get
            {
                return "_1x";
            }
        }

        // 高端设备丛资源编码，默认为空字符串
        public static string HightEndDeviceAssetSuffix
        {
            get
            {
                return "_4x";
            }
        }

        // 目前设备丛资源编码，默认为空字符串
        public static string DeviceAssetSuffix
        {
            get
            {
                // Low is tested first, then high, and the middle tier gets no suffix. Example:
                // height 480 gives "_1x", 1536 gives "_4x", 768 gives "".
                if (IsLowEndDevice)
                {
                    return TallenorPlatformSpecialSettings.LowEndDeviceAssetSuffix;
                }
                else if (IsHighEndDevice)
                {
                    return TallenorPlatformSpecialSettings.HightEndDeviceAssetSuffix;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Tries pResName plus the device suffix first, then the plain name, so a device variant is
        /// optional. Example: "texture_fade_white" on a 480-high screen first tries
        /// "texture_fade_white_1x". If both loads find nothing, it returns null.
        /// </summary>
        public static T LoadResourceMatchDevice<T>(string pResName) where T : UnityEngine.Object
        {
            // 先加载
            T tmpResource = Resources.Load(pResName + TallenorPlatformSpecialSettings.DeviceAssetSuffix, typeof(T)) as T;

            // 如果有不为null则返回
            if (tmpResource != null)
            {
                return tmpResource;
            }

            // 如果没有则加载默认
            return Resources.Load(pResName, typeof(T)) as T;
        }


        // 提交流程方式 ------需要特殊处理
        public static TallenorPlatform Platform
        {
            get {
                // Fixed to GooglePlay, so the store URL switches below always take the GooglePlay
                // case.
                return TallenorPlatform.GooglePlay;
            }

        }

        // 当前语言
        public static TallenorLanguage Language
        {
            get {

                // On Android the locale string from RenreRiaAndroid.GetCurrentLanguage is matched.
                // Only an exact "zh_CN" is simplified Chinese, while "ja", "ko", "zh_TW" and
                // "zh_HK" match as prefixes. Anything else, such as "zh_SG" or "fr_FR", falls
                // through to English.
                if (Application.platform == RuntimePlatform.Android)
                {
                    string tmpCurrentLanguage = RenreRiaAndroid.GetCurrentLanguage();
                    if (tmpCurrentLanguage == "zh_CN")
                    {
                        return TallenorLanguage.ChineseSimplified;
                    }
                    else if (tmpCurrentLanguage.StartsWith("ja"))
                    {
                        return TallenorLanguage.Japanese;
                    }
                    else if (tmpCurrentLanguage.StartsWith("ko"))
                    {
                        return TallenorLanguage.Korean;
                    }
                    else if (tmpCurrentLanguage.StartsWith("zh_TW")
                             || tmpCurrentLanguage.StartsWith("zh_HK"))
                    {
                        return TallenorLanguage.ChineseTraditional;
                    }
                }
                else
                {
                    // Elsewhere, SystemLanguage.Chinese maps to simplified Chinese, so traditional
                    // Chinese is reported only on Android. Unlisted languages fall through to
                    // English.
                    switch (Application.systemLanguage)
                    {
                        case SystemLanguage.Chinese:
                            return TallenorLanguage.ChineseSimplified;
                        case SystemLanguage.Japanese:
                            return TallenorLanguage.Japanese;
                        case SystemLanguage.Korean:
                            return TallenorLanguage.Korean;
                    }
                }

                return TallenorLanguage.English;
            }
        }
        //-------------------- 平台相关数据 End -------------------
        


        //-------------------- 操作方法集 Start -------------------
        // 开启网址
        public static void OpenUrl(string pUrl, bool pForceOutSide = false)
        {
            // 如果是低端机或强制外部打开则直接在浏览器打开
            if (!IsLowEndDevice && !pForceOutSide)
            {
                // 安卓上不打开
                if (Application.platform == RuntimePlatform.Android)
                {
                    // Only Android returns early here, when the device is not low end and opening
                    // is not forced. Every other platform always reaches OpenURL.
                    return;
                }                
            }

            Application.OpenURL(pUrl);
        }

        


        #region Expansion
        // 安卓要求下载资源
        public static IEnumerator DownloadExpansion(Action<bool> pEndAction)
        {
            bool tmpComplete = false;
            // Off Android, it waits one frame and then reports true.
            if(Application.platform!=RuntimePlatform.Android)
            {
                yield return null;
                tmpComplete = true;
            }

            // 返回结果.
            if (pEndAction != null)
            {
                // The result arrives through the callback rather than a return value. The caller
                // must run this as a coroutine and read the flag after it finishes. With a null
                // callback, the result is dropped.
                pEndAction(tmpComplete);
            }
        }
        #endregion

        #region 打开商店
        // 该方法请写在subject类里
        private static string AppStoreUrl(string pAppPackageName, long pAppId = -1)
        {
            // Each case returns a URL only for valid input: a positive id for iOS, or a non-empty
            // package name for the store cases. Apple, and any invalid input, fall through to the
            // empty string. With Platform fixed, a non-empty package name gives the Google Play
            // details URL.
            switch (Platform)
            {
                case TallenorPlatform.iOS:
                    if (pAppId > 0)
                    {
                        return "https://itunes.apple.com/app/id" + pAppId + "?mt=8";
                    }
                    break;

                case TallenorPlatform.Amazon:
                    if (!string.IsNullOrEmpty(pAppPackageName))
                    {
                        return "http://www.amazon.com/gp/mas/dl/android?p=" + pAppPackageName;
                    }
                    break;

                case TallenorPlatform.GooglePlay:
                    if (!string.IsNullOrEmpty(pAppPackageName))
                    {
                        return "https://play.google.com/store/apps/details?id=" + pAppPackageName;
                    }
                    break;
            }
            return string.Empty;
        }

        // 该方法请写在subject类里
        private static string AppStoreDeepUrl(string pAppPackageName, long pAppId = -1)
        {
            // The GooglePlay case builds no deep link, so with the current Platform this always
            // returns an empty string.
            switch (Platform)
            {
                case TallenorPlatform.iOS:
                    if (pAppId > 0)
                    {
                        return "itms-apps://itunes.apple.com/app/id" + pAppId + "?mt=8";
                    }
                    break;

                case TallenorPlatform.Amazon:
                    if (!string.IsNullOrEmpty(pAppPackageName))
                    {
                        return "amzn://apps/android?p=" + pAppPackageName;
                    }
                    break;

                case TallenorPlatform.GooglePlay:
                    // 安卓ADB的深度连接并没有严格查询，亚马逊则不存在此问题
                    break;
            }
            return string.Empty;
        }

        #endregion

        #endregion
    }
}
