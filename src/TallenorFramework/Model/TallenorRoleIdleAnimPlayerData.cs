/*
 * Holds one set of idle-animation settings for a role: the basic animation, the special ones, how
 * specials are switched, the chance of a special, and the start and finish callbacks. All of these
 * are given to the constructor and are read-only after it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RenreRia.GlobalCommon
{
	// 角色待机动作播放数据：基本待机动作 + 特殊动作，由 TallenorRoleIdleAnimationPlayer 播放
	public class TallenorRoleIdleAnimPlayerData
	{
		// 特殊动作的切换方式
		public enum AnimSwitchMode
		{
			SpecialRandomDifferently,	// 随机选择，不连续重复同一个
			SpecialOneByOneOnce,		// 按顺序各播放一次
		}

		// 构造函数
		// pSpecialAnimRate: 每次切换时播放特殊动作的几率（0 只播基本动作，1 只播特殊动作）
		// pOnAnimStarted / pOnAnimFinished: 每个动作开始 / 播放完时的回调（可为 null）
		public TallenorRoleIdleAnimPlayerData(AnimSwitchMode pSwitchMode
			, float pSpecialAnimRate
			, TallenorRoleIdleAnimData pBasicAnimData
			, List<TallenorRoleIdleAnimData> pSpecialAnimDatas
			, Action<TallenorRoleIdleAnimData> pOnAnimStarted
			, Action<TallenorRoleIdleAnimData> pOnAnimFinished)
		{
			SwitchMode = pSwitchMode;
			// Out-of-range rates are clamped, so 1.5 is stored as 1 and -0.2 as 0.
			SpecialAnimRate = Mathf.Clamp01(pSpecialAnimRate);
			BasicAnimData = pBasicAnimData;
			// A null list becomes an empty one, so SpecialAnimDatas is never null. A given list is
			// kept by reference, so the caller's later changes to it show here.
			SpecialAnimDatas = pSpecialAnimDatas ?? new List<TallenorRoleIdleAnimData>();
			OnAnimStarted = pOnAnimStarted;
			OnAnimFinished = pOnAnimFinished;
		}

		// 特殊动作切换方式
		public AnimSwitchMode SwitchMode
		{
			get;
			private set;
		}

		// 特殊动作几率
		public float SpecialAnimRate
		{
			get;
			private set;
		}

		// 基本待机动作（可为 null）
		public TallenorRoleIdleAnimData BasicAnimData
		{
			get;
			private set;
		}

		// 特殊动作列表
		public List<TallenorRoleIdleAnimData> SpecialAnimDatas
		{
			get;
			private set;
		}

		// 动作开始回调
		public Action<TallenorRoleIdleAnimData> OnAnimStarted
		{
			get;
			private set;
		}

		// 动作结束回调
		public Action<TallenorRoleIdleAnimData> OnAnimFinished
		{
			get;
			private set;
		}
	}
}
