/*
 * Drives an expandable menu. Awake wires OpenCloseBtn and every child of Down and Right as
 * buttons, and finds the scene's info dialog. OpenMenu and CloseMenu tell each button to tween out
 * or back, and Open flips only when CallForBtnTweenFinish sees every button finished. While the
 * menu is open, an Invoke closes it after m_autoCloseTime seconds. Item clicks open their screen
 * and then close the menu.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace TORVILOR
{
	/// <summary>
	/// 弹出式Menu
	/// </summary>
	public class TorvilorPopupMenu : MonoBehaviour
	{
		/// <summary>
		/// Gap between neighbouring buttons; the n-th child of a group ends up n times this
		/// distance from its rest spot.
		/// </summary>
		[Header("每个按钮的间隔")]
		public float m_btnSpace = 90;

		[Header("弹出的时间")]
		public float m_btnPopTime = 0.25f;
		[Header("弹出的Ease")]
		public Ease m_btnPopEase = Ease.OutBack;

		[Header("关闭的时间")]
		public float m_btnHideTime = 0.25f;
		[Header("关闭的Ease")]
		public Ease m_btnHideEase = Ease.Linear;

		protected GameObject m_root;
		protected GameObject m_openCloseBtn;
		protected List<TorvilorPopupMenuButton> m_btnArry = new List<TorvilorPopupMenuButton>();
		protected bool mOpen;
		/// <summary>
		/// True from OpenMenu or CloseMenu until the last button tween reports finished; every
		/// click is ignored during that time.
		/// </summary>
		protected bool mIsRunOpenCloseTween;

		[Header("menu打开以后自动关闭的时间")]
		public float m_autoCloseTime = 5f;

		protected GameObject m_downObj;
		protected GameObject m_rightObj;

		public bool Open { get { return mOpen; } set { mOpen = value; } }
		public bool IsRunOpenCloseTween { get { return mIsRunOpenCloseTween; } set { mIsRunOpenCloseTween = value; } }

		#region open_close btn角标

		[SerializeField]
		protected Sprite m_openSprite;

		[SerializeField]
		protected Sprite m_closeSprite;

		#endregion

		protected TorvilorInfoDialog m_infoDialog;

		protected virtual void Awake()
		{
			m_root = UnityHelper.FindGameObjectByName(this.gameObject, "Root");

			m_openCloseBtn = UnityHelper.FindGameObjectByName(m_root, "OpenCloseBtn");
			TorvilorClickListener t_openCloseBtnListener = m_openCloseBtn.AddComponent<TorvilorClickListener>();
			t_openCloseBtnListener.OnClick += OnBtnClick;

			m_downObj = UnityHelper.FindGameObjectByName(m_root, "Down");
			// Children of Down stack downward and children of Right stack to the right, each
			// indexed from 1 within its own group.
			InitSubButton(m_downObj, true);

			m_rightObj = UnityHelper.FindGameObjectByName(m_root, "Right");
			InitSubButton(m_rightObj, false);

			// Takes the first active TorvilorInfoDialog found in the scene. It may be null, which
			// ShowInfoDialog tolerates.
			m_infoDialog = GameObject.FindObjectOfType<TorvilorInfoDialog>();
		}
		// Use this for initialization
		protected virtual void Start()
		{
		}
		
		protected virtual void InitSubButton(GameObject parnet, bool isDown)
		{
			if (!parnet) return;

			for (var i = 0; i < parnet.transform.childCount; i++)
			{
				//为按钮添加组件
				GameObject t_childBtn = parnet.transform.GetChild(i).gameObject;
				TorvilorPopupMenuButton t_popupMenuBtn = t_childBtn.AddComponent<TorvilorPopupMenuButton>();
				t_popupMenuBtn.InitButton(this,isDown,i+1,m_btnSpace);
				m_btnArry.Add(t_popupMenuBtn);

				TorvilorClickListener t_btnListener = t_childBtn.AddComponent<TorvilorClickListener>();
				t_btnListener.OnClick += OnBtnClick;
			}
		}

		protected virtual void OnBtnClick(GameObject sender)
		{
			// Ignoring all clicks during the open/close tween keeps Open in step with where the
			// buttons actually are.
			if (IsRunOpenCloseTween)
				return;

			string t_name = sender.name;
			switch (t_name)
			{
				case "OpenCloseBtn":
					OpenAndClose();
					break;
				case "ForParent":
					ShowForParent();
					break;
				case "Privacy":
					ShowPrivacy();
					break;
				case "Information":
					ShowInfoDialog();
					break;
			}
		}

		/// <summary>
		/// Hovering cancels the pending auto close, and leaving restarts it.
		/// </summary>
		protected virtual void OnBtnEneter(GameObject sender)
		{
			StopAutoClose();
		}

		protected virtual void OnBtnExit(GameObject sender)
		{
			AutoClose();
		}

		protected virtual void AutoClose()
		{
			// Cancels any pending timer first, so a repeated call restarts the countdown instead
			// of stacking closes.
			StopAutoClose();

			if (Open)
				Invoke("CloseMenu",m_autoCloseTime);
		}

		protected virtual void StopAutoClose()
		{
			CancelInvoke("CloseMenu");
		}

		protected virtual void SetOpenCloseBtnSprite(bool isOpen)
		{
			// The sprite shows the next action: the close sprite while opening or open, and the
			// open sprite otherwise.
			if (isOpen)
				m_openCloseBtn.GetComponent<Image>().sprite = m_closeSprite;
			else
				m_openCloseBtn.GetComponent<Image>().sprite = m_openSprite;
		}

		protected virtual void OpenAndClose()
		{
			if (!Open)
				OpenMenu();
			else
				CloseMenu();
		}

		protected virtual void OpenMenu()
		{
			if (IsRunOpenCloseTween || Open)
				return;
			IsRunOpenCloseTween = true;
			// Open is still false here, so true is passed; the sprite changes as the tween starts,
			// while Open changes only when it ends.
			SetOpenCloseBtnSprite(!Open);
			CancelInvoke("CloseMenu");

			for (var i = 0; i < m_btnArry.Count; i++)
			{
				TorvilorPopupMenuButton t_btn = m_btnArry[i];
				t_btn.PopupBtn(m_btnPopTime,m_btnPopEase);
			}
		}

		protected virtual void CloseMenu()
		{
			if (IsRunOpenCloseTween || !Open) return;
			IsRunOpenCloseTween = true;
			SetOpenCloseBtnSprite(!Open);
			CancelInvoke("CloseMenu");

			for (var i = 0; i < m_btnArry.Count; i++)
			{
				TorvilorPopupMenuButton t_btn = m_btnArry[i];
				t_btn.HideBtn(m_btnHideTime,m_btnHideEase);
			}
		}

		public virtual void CallForBtnTweenFinish(TorvilorPopupMenuButton sender)
		{
			// Returns early until every button reports TweenFinish, so only the last callback
			// toggles the state. For example, with three buttons the first two callbacks do
			// nothing.
			for (var i = 0; i < m_btnArry.Count; i++)
			{
				TorvilorPopupMenuButton t_btn = m_btnArry[i];
				if (!t_btn.TweenFinish) return;
			}

			IsRunOpenCloseTween = false;
			Open = !Open;

			if (Open)
				AutoClose();
			else
				StopAutoClose();
		}

		protected virtual void ShowForParent()
		{
			TorvilorUtil.ShowForParents();
			// CloseMenu has no effect if the menu is still animating or already closed.
			CloseMenu();
		}

		protected virtual void ShowPrivacy()
		{
			TorvilorUtil.ShowPrivacry();
			CloseMenu();
		}

		protected virtual void ShowInfoDialog()
		{
			if (m_infoDialog)
				m_infoDialog.Popup (gameObject);
			CloseMenu();
		}
	}
}
