/*
 * Moves one popup-menu button between its rest spot and an offset along its group's axis, fading
 * its Image alpha along with the move. Each finished move is reported to the menu, so the menu can
 * tell when all buttons are done.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace TORVILOR
{
	/// <summary>
	/// TorvilorPopupMenu按钮组件，可以在此写动画
	/// </summary>
	public class TorvilorPopupMenuButton : MonoBehaviour
	{
		protected bool m_isDown = true;
		protected TorvilorPopupMenu m_menu;
		protected int m_index;
		protected RectTransform m_rectTransform;
		protected float m_btnSpace;
		/// <summary>
		/// Rest position, read in Start; Start also deactivates the button until the menu opens.
		/// </summary>
		protected Vector3 m_hidePositon = Vector3.zero;

		protected bool m_tweenFinish = true;
		public bool TweenFinish { get { return m_tweenFinish; }	 set { m_tweenFinish = value; } }

		void Awake()
		{
		}
		
		// Use this for initialization
		void Start()
		{
			m_rectTransform = gameObject.GetComponent<RectTransform>();
			m_hidePositon = m_rectTransform.localPosition;
			gameObject.SetActive(false);
		}

		public virtual void InitButton(TorvilorPopupMenu menu,bool isDown,int index,float btnSpace)
		{
			m_menu = menu;
			m_isDown = isDown;
			m_index = index;
			m_btnSpace = btnSpace;
		}

		public virtual Vector3 GetPopupPositon()
		{
			Vector3 t_returndPos = m_hidePositon;
			if (m_isDown)
			{
				// Down offsets are negative in y and Right offsets positive in x. For example,
				// index 2 with spacing 90 gives a popup spot 180 below rest.
				t_returndPos.y += -m_index * m_btnSpace;
			}
			else
			{
				t_returndPos.x += m_index * m_btnSpace;
			}
			return t_returndPos;
		}

		public virtual void PopupBtn(float time,Ease ease)
		{
			// Killing by the gameObject id lets a new move replace one in progress; TweenFinish
			// stays false until the new sequence's callback runs.
			DOTween.Kill(gameObject);

			TweenFinish = false;
			gameObject.SetActive(true);
			
			Image t_image = gameObject.GetComponent<Image>();
			Color t_Color = t_image.color;
			t_Color.a = 0;
			t_image.color = t_Color;

			var t_Sequence = DOTween.Sequence();
			t_Sequence.Append(m_rectTransform.DOLocalMove(GetPopupPositon(),time).SetEase(ease));
			// The fade is joined to the move, so both start together, but it lasts half the move
			// time; for example, a 0.25 s move fades in over 0.125 s.
			t_Sequence.Join(DOTween.ToAlpha(() => t_image.color, a => t_image.color = a, 1, time/2));
			t_Sequence.AppendCallback (() => 
			{
				TweenFinish = true;
				m_menu.CallForBtnTweenFinish (this);
			});
			t_Sequence.SetId(gameObject);
		}

		public virtual void HideBtn(float time,Ease ease)
		{
			DOTween.Kill(gameObject);
			
			TweenFinish = false;
			Image t_image = gameObject.GetComponent<Image>();

			var t_Sequence = DOTween.Sequence();
			t_Sequence.Append(m_rectTransform.DOLocalMove(m_hidePositon,time).SetEase(ease));
			t_Sequence.Join(DOTween.ToAlpha(() => t_image.color, a => t_image.color = a, 0, time/2));
			t_Sequence.AppendCallback (() =>
			{
				// Deactivating at the end keeps a hidden button from being clicked.
				gameObject.SetActive(false);
				TweenFinish = true;
				m_menu.CallForBtnTweenFinish (this);
			});
			t_Sequence.SetId(gameObject);
		}
	}
}
