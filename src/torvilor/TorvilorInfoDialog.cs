/*
 * Runs a modal information dialog. Awake finds the Root, Mask, TweenRoot, Board, Title, Close and
 * ItemArray children by name, attaches click listeners and hides any item the current channel does
 * not allow. Start records the panel's scale and deactivates Root. Popup and Hide check IsPopup
 * and IsRunTween, then scale the panel and fade the mask with DOTween. An item click runs its
 * action, plays the button's shake and then hides the dialog. A successful redeem marks every
 * store item as purchased.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using GongJu;

namespace TORVILOR
{
	/// <summary>
	/// 弹窗界面
	/// </summary>
	public class TorvilorInfoDialog : MonoBehaviour
	{
		//背景表现
		protected GameObject m_root;
		/// <summary>
		/// Full-screen backdrop; its alpha as read in Awake is kept in m_maskAlpah and used as the
		/// fade-in target.
		/// </summary>
		protected Image m_mask;

		protected GameObject m_tweenRoot;
		protected GameObject m_board;

		protected Text m_title;
		protected TorvilorClickListener m_closeBtn;

		/// <summary>
		/// Duration in seconds and easing of the scale-up from zero; m_popupTime also times the
		/// mask fade in both directions.
		/// </summary>
		public float m_popupTime = 0.5f;
		public Ease m_popupEase = Ease.OutBack;

		public float m_hideTime = 0.1f;
		public Ease m_hideEase = Ease.InSine;

		//按钮
		protected List<TorvilorInfoDialogButton> m_btnArry = new List<TorvilorInfoDialogButton>();

		//缩放
		protected RectTransform m_tweenRootRectTransform;
		/// <summary>
		/// Scale that TweenRoot pops up to. Start captures it, so a scale authored in the scene is
		/// kept; the Vector3.one default applies only before Start.
		/// </summary>
		protected Vector3 m_tweenRootScale = Vector3.one;

		//弹窗是否正在运行动画
		protected bool mIsRunTween = false;
		/// <summary>
		/// Set true by the popup sequence's callback once the scale-up ends, and false by the hide
		/// callback. Together with IsRunTween it forms three states: hidden, animating and shown.
		/// </summary>
		public bool IsPopup { get { return m_isPopup; } set { m_isPopup = value; } }
		public bool IsRunTween { get { return mIsRunTween; } set { mIsRunTween = value; } }

		//初始化
		protected void Awake()
		{
			// Root is forced active so the children below can be found and wired; Start
			// deactivates it again.
			m_root = UnityHelper.FindGameObjectByName(this.gameObject, "Root");
			m_root.SetActive(true);

			//背景
			GameObject t_Mask = UnityHelper.FindGameObjectByName(m_root, "Mask");
			m_mask = t_Mask.GetComponent<Image>();
			// Read before PopupTween zeroes the alpha; for example, a mask authored at alpha 0.6
			// fades back to 0.6 on every popup.
			m_maskAlpah = m_mask.color.a;

			//表现
			m_tweenRoot = UnityHelper.FindGameObjectByName(m_root, "TweenRoot");
			m_tweenRootRectTransform = m_tweenRoot.GetComponent<RectTransform>();

			//Board
			m_board = UnityHelper.FindGameObjectByName(m_tweenRoot, "Board");

			//Title
			m_title = UnityHelper.FindGameObjectByName(m_board, "Title").GetComponent<Text>();
			m_title.text = StringsTemplate.Tem("info:1").text;

			//关闭按钮
			m_closeBtn = UnityHelper.FindGameObjectByName(m_board, "Close").AddComponent<TorvilorClickListener>();
			// One handler serves Close and every item, and it dispatches on the sender
			// GameObject's name.
			m_closeBtn.OnClick += OnBtnClick;

			//各种按钮
			GameObject t_ItemArray = UnityHelper.FindGameObjectByName(m_board, "ItemArray");
			// Each direct child of ItemArray becomes a dialog button. The child's name decides
			// which action OnBtnClick runs and whether HideButton hides it.
			for (int i = 0; i < t_ItemArray.transform.childCount; i++)
			{
				//为按钮添加组件
				GameObject t_childBtn = t_ItemArray.transform.GetChild(i).gameObject;
				TorvilorInfoDialogButton t_dialogButton = t_childBtn.AddComponent<TorvilorInfoDialogButton>();
				m_btnArry.Add(t_dialogButton);

				TorvilorClickListener t_btnListener = t_childBtn.AddComponent<TorvilorClickListener>();
				t_btnListener.OnClick += OnBtnClick;

				// Visibility is decided only once, here, so a channel setting that changes later
				// does not show or hide buttons again.
				HideButton(t_childBtn);
			}
		}

		//变量初始化
		protected void Start()
		{
			//记录初始数据
			m_tweenRootScale = m_tweenRootRectTransform.localScale;
			//成功后执行
			m_root.SetActive(false);
		}

		/// <summary>
		/// 弹出界面
		/// </summary>
		protected virtual void PopupTween()
		{
			// Ignores the call while the dialog is already shown or a tween is running, so
			// repeated taps cannot restart the animation.
			if (IsPopup || IsRunTween) return;
			IsRunTween = true;

			m_root.SetActive(true);

			//Dialog
			m_tweenRootRectTransform.localScale = Vector3.zero;
			// Tweens carry TweenRoot or the mask as their id, so these Kill calls stop any earlier
			// popup or hide tween on the same object before the new one starts.
			DOTween.Kill(m_tweenRoot);
			var t_sequence = DOTween.Sequence();
			t_sequence.Append(m_tweenRootRectTransform.DOScale(m_tweenRootScale, m_popupTime).SetEase(m_popupEase));
			// The flags flip only after the scale-up completes, so OnBtnClick rejects clicks
			// during the animation.
			t_sequence.AppendCallback(() =>
			{
				IsPopup = true;
				IsRunTween = false;
			});
			t_sequence.SetId(m_tweenRoot);

			//背景
			Color t_color = m_mask.color;
			// Alpha is reset to 0 so the mask fades from transparent to m_maskAlpah alongside the
			// scale.
			t_color.a = 0;
			m_mask.color = t_color;
			DOTween.Kill(m_mask);
			DOTween.ToAlpha(() => m_mask.color, a => m_mask.color = a, m_maskAlpah, m_popupTime).SetId(m_mask);
		}

		/// <summary>
		/// 关闭界面
		/// </summary>
		protected virtual void HideTween()
		{
			// Mirrors PopupTween: only a fully shown, idle dialog can start hiding.
			if (!IsPopup || IsRunTween) return;
			IsRunTween = true;

			//Dialog
			DOTween.Kill(m_tweenRoot);
			var t_sequence = DOTween.Sequence();
			t_sequence.Append(m_tweenRootRectTransform.DOScale(Vector3.zero, m_hideTime).SetEase(m_hideEase));
			t_sequence.AppendCallback(() =>
			{
				// Root is deactivated only at the end of the shrink, so the scale-out stays
				// visible.
				m_root.SetActive(false);
				IsPopup = false;
				IsRunTween = false;
			});
			t_sequence.SetId(m_tweenRoot);

			//背景
			DOTween.Kill(m_mask);
			DOTween.ToAlpha(() => m_mask.color, a => m_mask.color = a, 0, m_popupTime).SetId(m_mask);
		}

		/// <summary>
		/// 点击按钮回调
		/// </summary>
		/// <param name="sender"></param>
		protected virtual void OnBtnClick(GameObject sender)
		{
			// Clicks are dropped while a dialog tween runs, while the dialog is hidden, and while
			// an earlier item's shake is still in progress.
			if (IsRunTween || !IsPopup || IsClickBtn) return;
			
			string t_name = sender.name;
			// An unknown name matches no case, so no action runs. Unless the name is Close, the
			// click still goes through the shake-and-hide path below.
			switch (t_name)
			{
				case "Close":
					OnCloseClick();
					break;
				case "ContactUs":
					OnContactUsClick();
					break;
				case "CdKey":
					OnRedeemClick();
					break;
				case "FollowUs":
					OnFollowUsClick();
					break;
				case "RateUs":
					OnRateUsClick();
					break;
			}

			//关闭不需要做动画	
			if (t_name != "Close")
			{
				TorvilorInfoDialogButton t_temp = sender.GetComponent<TorvilorInfoDialogButton>();
				// IsClickBtn blocks further clicks until the shake's callback clears it and starts
				// HideTween.
				IsClickBtn = true;
				// 回弹完关闭界面
				if (t_temp)
				{
					t_temp.DoClickTween(()=> 
					{
						IsClickBtn = false;
						HideTween();
					});
				}
			}
		}

		/// <summary>
		/// 按渠道配置隐藏不可用的按钮
		/// </summary>
		/// <param name="btn"></param>
		protected virtual void HideButton(GameObject btn)
		{	
			// Children with names other than these four are left visible.
			switch (btn.name)
			{
				case "ContactUs":
					// ContactUs is hidden when the channel disallows it or the channel has one
					// specific name. CdKey is kept only for one other specific channel name.
					if (!WJChannelUtils.IsAllowContactUs() || WJUtils.GetChannelName() == "OPPO")
						btn.SetActive(false);
				break;
				case "CdKey":
					if (WJUtils.GetChannelName() != "HUAWEI")
						btn.SetActive(false);
				break;
				case "FollowUs":
					if (!WJChannelUtils.IsAllowLikeUs())
						btn.SetActive(false);
				break;
				case "RateUs":
					if (!WJChannelUtils.IsAllowRateUs())
						btn.SetActive(false);
				break;
			}
		}

		/// <summary>
		/// 点击close按钮
		/// </summary>
		protected virtual void OnCloseClick()
		{
			HideTween();
		}

		/// <summary>
		/// 点击ContactUs按钮显示ContactUs页面
		/// </summary>
		protected virtual void OnContactUsClick()
		{
			TorvilorUtil.ShowContactUs();
		}

		protected virtual void OnRedeemClick()
		{
			TorvilorUtil.ShowRedeem(true,RedeemCallBack);
		}

		protected virtual void OnFollowUsClick()
		{
			TorvilorUtil.ShowFollowUs();
		}

		protected virtual void OnRateUsClick()
		{
			TorvilorUtil.ShowRateUs();
		}

		protected bool m_isPopup = false;
		protected bool m_isClickBtn = false;
		public bool IsClickBtn
		{
			get { return m_isClickBtn; }
			set { m_isClickBtn = value; }
		}

		protected float m_maskAlpah;

		/// <summary>
		/// Callback for the redeem screen; only ret 0 is acted on, and any other value leaves the
		/// state unchanged.
		/// </summary>
		protected void RedeemCallBack(int ret)
		{
			if (ret == 0)
			{ 
				// Turns off in-app purchases and ads. Then, for every entry in
				// StoreTemplate.Dic(), it marks that entry's IapId as purchased and raises a
				// successful billing-purchase event keyed by the dictionary key, so listeners
				// treat redeemed items like bought ones.
				WJUtils.SetIapDisabled(true);
            	WJUtils.SetAdsRemoved(true);
            	
				TorvilorCommon.RemoveAds();
            	TorvilorCommon.IsPurchasedRedeem = true;
				foreach(KeyValuePair<string,StoreTemplate> temp in StoreTemplate.Dic ())
				{
					TorvilorCommon.SetInAppPurchased(temp.Value.IapId,true);

					TabTale.PurchaseIAPResult t_result = new TabTale.PurchaseIAPResult(new TabTale.InAppPurchasableItem(){id = temp.Key}, TabTale.PurchaseIAPResultCode.Success, TabTale.BillerErrors.NO_ERROR);
					TabTale.Plugins.PSDK.PsdkSingleton<TabTale.Plugins.PSDK.PsdkEventSystem>.Instance.NotifyOnBillingPurchased(t_result);
				}
			}
		}

		/// <summary>
		/// api接口
		/// </summary>
		/// <param name="fromObject"></param>
		public virtual TorvilorInfoDialog Popup(GameObject fromObject)
		{
			// Returns null when the call is ignored because the dialog is shown or animating, and
			// returns the dialog itself once the popup tween starts; fromObject is not read.
			if (IsPopup || IsRunTween) return null;

			PopupTween();
			return this;
		}

		public virtual TorvilorInfoDialog Hide(GameObject fromObject)
		{
			// Same contract as Popup: null if the dialog is hidden or animating, otherwise the
			// dialog after HideTween starts.
			if (!IsPopup || IsRunTween) return null;

			HideTween();
			return this;
		}
	}
}
