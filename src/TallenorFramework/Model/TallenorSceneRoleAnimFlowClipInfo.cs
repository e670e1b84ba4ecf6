/*
 * Describes cutscene clips as plain data. A flow clip groups role animation clips, camera follow
 * settings, and a range for how many times the role animations play. Each role animation clip
 * lists animation names, a focus follow setting and a length. Camera following uses subclasses of
 * an empty abstract base, one for a named path with an iTween ease type and one for a named role
 * with an offset, so readers must check the concrete type. Values are set in constructors and read
 * through getters, and arrays are stored as the references passed in.
 */
using System;
using UnityEngine;

namespace RenreRia.GlobalCommon {
    //-------------------- Public Cutscene Infos Start -------------------
    /// <summary>
    /// Cutscene动画片段
    /// </summary>
    public class TallenorSceneRoleAnimFlowClipInfo
    {

        private TallenorSceneRoleAnimClipInfo[] mRoleAnimInfos;
        /// <summary>
        /// Camera follow entries for the whole flow clip. Each element is one of the concrete
        /// follow info subclasses, since the base declares nothing to read.
        /// </summary>
        private TallenorSceneRoleAnimFlowFollowInfoBase[] mCameraFollowInfos;
        /// <summary>
        /// Inclusive bounds of the random play count; both default to 1.
        /// </summary>
        private int mRoleAnimPlayCountMin;
        private int mRoleAnimPlayCountMax;


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pRoleAnimInfos"></param>
        /// <param name="pCameraFollowInfos"></param>
        /// <param name="pAnimPlayCountMin"></param>
        /// <param name="pAnimPlayCountMax"></param>
        public TallenorSceneRoleAnimFlowClipInfo(TallenorSceneRoleAnimClipInfo[] pRoleAnimInfos, TallenorSceneRoleAnimFlowFollowInfoBase[] pCameraFollowInfos, int pAnimPlayCountMin = 1, int pAnimPlayCountMax = 1)
        {
            mRoleAnimInfos = pRoleAnimInfos;
            mCameraFollowInfos = pCameraFollowInfos;
            mRoleAnimPlayCountMin = pAnimPlayCountMin;
            mRoleAnimPlayCountMax = pAnimPlayCountMax;
        }



        /// <summary>
        /// 角色动画数据
        /// </summary>
        public TallenorSceneRoleAnimClipInfo[] RoleAnimationInfos
        {
            get
            {
                return mRoleAnimInfos;
            }
        }


        /// <summary>
        /// 角色动画随机显示次数
        /// </summary>
        public int RoleAnimationRandomPlayCount
        {
            get
            {
                // The int overload of Random.Range excludes its upper bound, so adding 1 makes
                // mRoleAnimPlayCountMax reachable. Example: min 2 and max 4 draw from 2, 3 and 4,
                // while the defaults always give 1. Each read draws a new value, so two reads can
                // differ.
                return UnityEngine.Random.Range(mRoleAnimPlayCountMin, mRoleAnimPlayCountMax + 1);
            }
        }


        /// <summary>
        /// 摄像机跟随数据
        /// </summary>
        public TallenorSceneRoleAnimFlowFollowInfoBase[] CameraFollowInfos
        {
            get
            {
                return mCameraFollowInfos;
            }
        }
    }
    //-------------------- Public Cutscene Infos End -------------------





    //-------------------- Public Cutscene Role Animations Infos Start -------------------
    /// <summary>
    /// Cutscene动画片段 -> 每一段动画片段数据
    /// </summary>
    public class TallenorSceneRoleAnimClipInfo {

        string[] mRoleAnims;
        /// <summary>
        /// Defaults to 0 when the constructor is given no length.
        /// </summary>
        float mAnimLength;
        /// <summary>
        /// A follow setting for this clip alone, separate from the flow clip's CameraFollowInfos.
        /// It is null if the caller passes null.
        /// </summary>
        TallenorSceneRoleAnimFlowFollowInfoBase mFocusFollowInfo;


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pRoleAnims"></param>
        /// <param name="pFocusFollowInfo"></param>
        /// <param name="pAnimLength"></param>
        public TallenorSceneRoleAnimClipInfo(string[] pRoleAnims, TallenorSceneRoleAnimFlowFollowInfoBase pFocusFollowInfo, float pAnimLength = 0f)
        {
            mRoleAnims = pRoleAnims;
            mFocusFollowInfo = pFocusFollowInfo;
            mAnimLength = pAnimLength;
        }


        /// <summary>
        /// 动画数据
        /// </summary>
        public string[] Animations
        {
            get
            {
                return mRoleAnims;
            }
        }


        /// <summary>
        /// 焦点跟随数据
        /// </summary>
        public TallenorSceneRoleAnimFlowFollowInfoBase FocusFollowInfo
        {
            get
            {
                return mFocusFollowInfo;
            }
        }


        /// <summary>
        /// 动画长度
        /// </summary>
        public float Length
        {
            get
            {
                return mAnimLength;
            }
        }
    }

    
    //-------------------- Public Cutscene Role Animations Infos End -------------------







    //-------------------- Public Cutscene Role Animations Camera Follow Infos Start -------------------
    /// <summary>
    /// 摄像机跟随参数（基类）
    /// </summary>
    public abstract class TallenorSceneRoleAnimFlowFollowInfoBase {

    }


    /// <summary>
    /// 摄像机跟随参数（路径）
    /// </summary>
    public class TallenorSceneRoleAnimFlowFollowInfoByPath : TallenorSceneRoleAnimFlowFollowInfoBase
    {
        private string mFollowPath;
        /// <summary>
        /// The ease applied along the path; linear unless the constructor is given another.
        /// </summary>
        private iTween.EaseType mEasyType;

        public TallenorSceneRoleAnimFlowFollowInfoByPath(string pFollowPath, iTween.EaseType pEaseType = iTween.EaseType.linear)
        {
            mFollowPath  = pFollowPath;
            mEasyType = pEaseType;
        }


        /// <summary>
        /// 跟随路径
        /// </summary>
        public string FollowPath
        {
            get
            {
                return mFollowPath;
            }
        }
        

        /// <summary>
        /// 跟随动画类型
        /// </summary>
        public iTween.EaseType FollowEasyType
        {
            get
            {
                return mEasyType;
            }
        }
    }



    /// <summary>
    /// 摄像机跟随参数（人物）
    /// </summary>
    public class TallenorSceneRoleAnimFlowFollowInfoByRole : TallenorSceneRoleAnimFlowFollowInfoBase
    {
        private string mFollowRole;
        /// <summary>
        /// The offset from the followed role; how it is applied depends on mIsLocal.
        /// </summary>
        private Vector3 mFollowOffset;
        /// <summary>
        /// Reported through IsLocal; defaults to true.
        /// </summary>
        private bool mIsLocal;

        public TallenorSceneRoleAnimFlowFollowInfoByRole(string pFollowRole, string pFollowBone, Vector3 pFollowOffset, bool pIsLocal = true)
        {
            mFollowRole = pFollowRole;
            mFollowOffset = pFollowOffset;
            mIsLocal = pIsLocal;
        }


        /// <summary>
        /// 跟随目标
        /// </summary>
        public string FollowRole
        {
            get
            {
                return mFollowRole;
            }
        }
        

        /// <summary>
        /// 跟随动画偏差坐标
        /// </summary>
        public Vector3 FollowOffset
        {
            get
            {
                return mFollowOffset;
            }
        }


        /// <summary>
        /// FollowOffset是否为随着该role进行修正
        /// </summary>
        public bool IsLocal
        {
            get
            {
                return mIsLocal;
            }
        }
    }
    //-------------------- Public Cutscene Role Animations Camera Follow Infos End -------------------
}
