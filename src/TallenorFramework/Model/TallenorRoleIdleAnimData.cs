/*
 * Holds the data for one role idle animation: its name, its voice clip settings, and a list of
 * extra resources. Each extra resource carries a dictionary mapping strings to string arrays. All
 * three classes are filled once through their constructors and expose read-only properties. The
 * list and dictionary are kept as the same references passed in, so later changes made by the
 * caller show through.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RenreRia.GlobalCommon
{
    // 武将对象待机动作数据
    public class TallenorRoleIdleAnimData
    {
        // 构造函数
        public TallenorRoleIdleAnimData(string pAnimName
            , TallenorRoleIdleAnimAudioData pAnimAudioData
            , List<TallenorRoleIdleAnimAppendContentData> pAppendContents)
        {
            // Null arguments are stored as null; nothing here checks them.
            AnimName = pAnimName;
            AnimAudioData = pAnimAudioData;
            AppendContents = pAppendContents;
        }

        // 动作名称
        public string AnimName
        {
            get;
            private set;
        }

        // 动作语音
        public TallenorRoleIdleAnimAudioData AnimAudioData
        {
            get;
            private set;
        }

        // 动作附加内容
        public List<TallenorRoleIdleAnimAppendContentData> AppendContents
        {
            get;
            private set;
        }
    }

    // 武将对象待机动作语音数据
    public class TallenorRoleIdleAnimAudioData
    {
        // 构造函数
        public TallenorRoleIdleAnimAudioData(string pResName, bool pIsLoop)
        {
            AudioResourceName = pResName;
            AudioIsLoop = pIsLoop;
        }

        // 语音资源名
        public string AudioResourceName
        {
            get;
            private set;
        }

        // 语音是否循环
        public bool AudioIsLoop
        {
            get;
            private set;
        }
    }

    // 武将对象待机动作附加内容数据
    public class TallenorRoleIdleAnimAppendContentData
    {
        // 构造函数
        public TallenorRoleIdleAnimAppendContentData(string pResName, Dictionary<string, string[]> pAppendTargets)
        {
            ResourceName = pResName;
            AppendTargets = pAppendTargets;
        }

        // 附加资源名
        public string ResourceName
        {
            get;
            private set;
        }

        // 附加目标设置
        public Dictionary<string, string[]> AppendTargets
        {
            get;
            private set;
        }
    }

}
