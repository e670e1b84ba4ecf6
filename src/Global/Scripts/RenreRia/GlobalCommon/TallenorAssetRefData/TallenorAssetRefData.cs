/*
 * Tracks one URL download through lazy, poll-driven state: reading DownloadProgress while nothing
 * is loaded, pending or failed starts the Download coroutine on the shared helper, and later reads
 * report its progress. Download fetches directly for a negative version and through the cache
 * otherwise, then passes the result to ObtainDatasFromWWW, which subclasses extend to keep their
 * asset. CleanAllUnusedDatas asks subclasses to drop unreferenced data and, if none is left in
 * use, clears the flags so the next progress read downloads again.
 */
using System;
using System.Collections;
using UnityEngine;


namespace RenreRia.GlobalCommon
{
    public class TallenorAssetRefData
    {
        protected string mUrl;
        protected int mVersion;
        private WWW mWWW;
        private bool mIsDownloaded;
        private bool mIsDownLoadError;

        protected TallenorAssetRefData(string pUrl, int pVersion)
        {
            mUrl = pUrl;
            if (mUrl.Contains("file:/Users"))
            {
                mUrl = mUrl.Replace("file:/Users", "file:///Users");
            }
            else if (mUrl.Contains("file:/var"))
            {
                mUrl = mUrl.Replace("file:/var", "file:///var");
            }
            else if (mUrl.StartsWith("file:/") && !mUrl.StartsWith("file://") && !mUrl.StartsWith("file:///"))
            {
                mUrl = mUrl.Replace("file:/", "file:///");
            }
            mVersion = pVersion;

            mWWW = null;
            mIsDownloaded = false;
        }

        public bool IsDownloading
        {
            get { return mWWW != null; }
        }

        public bool IsDownloaded
        {
            get { return DownloadProgress >= 1.0f; }
        }

        public bool IsDownLoadError
        {
            get { return mIsDownLoadError; }
        }

        public bool IsCleaned
        {
            get
            {
                if (!CanCleaned)
                {
                    return false;
                }
                return IsDownloaded;
            }
        }

        public float DownloadProgress
        {
            get
            {
                if (mIsDownloaded)
                {
                    return 1.0f;
                }
                if (mWWW != null)
                {
                    // Capping the value at 0.99 keeps IsDownloaded false until ObtainDatasFromWWW
                    // has set the flag, even after the request itself reports completion.
                    return Mathf.Clamp(mWWW.progress, 0.0f, 0.99f);
                }
                // After a failure, progress reads return 0 and do not start another download.
                if (mIsDownLoadError)
                {
                    return 0.0f;
                }
                // StartCoroutine runs Download up to its first yield, so mWWW is already set when
                // this returns and the next read does not start a second request.
                TallenorGlobalDefs.ShareGlobalHelper.StartCoroutine(Download());
                return 0.0f;
            }
        }

        private IEnumerator Download()
        {
            mWWW = mVersion < 0 ? new WWW(mUrl) : WWW.LoadFromCacheOrDownload(mUrl, mVersion);
            yield return mWWW;
            if (mWWW.error == null)
            {
                ObtainDatasFromWWW(mWWW);
            }
            else
            {
                mIsDownLoadError = true;
                Debug.LogWarning("WWW download: url[" + mUrl + "] ver[" + mVersion + "]: err[" + mWWW.error + "].");
            }
            // Clearing the request marks the download as finished, which CanCleaned requires
            // before any cleanup is allowed.
            mWWW = null;
        }

        protected virtual void ObtainDatasFromWWW(WWW pWWW)
        {
            mIsDownloaded = true;
        }

        public bool CleanAllUnusedDatas()
        {
            if (!CanCleaned)
            {
                return false;
            }
            CleanUnusedDatas();
            // Flags are reset only when subclasses report nothing in use; otherwise the data stays
            // loaded and the call returns false.
            if (!HasUsingDatas)
            {
                mIsDownloaded = false;
                mIsDownLoadError = false;
                return true;
            }
            return false;
        }

        private bool CanCleaned
        {
            get { return mIsDownloaded && mWWW == null; }
        }

        protected virtual bool HasUsingDatas
        {
            get { return false; }
        }

        protected virtual void CleanUnusedDatas()
        {

        }

        public string TargetAssetUrl
        {
            get { return mUrl; }
        }
    }
}
