/*
 * Gives each information-dialog item click feedback. Start records the button's scale;
 * DoClickTween resets to that scale, shakes for 0.2 s and then runs the callback; OnEnable kills a
 * leftover shake and restores the scale.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace TORVILOR
{
	/// <summary>
	/// TorvilorInfoDialog按钮组件，可以在此写动画
	/// </summary>
	public class TorvilorInfoDialogButton : MonoBehaviour
	{
		protected TorvilorInfoDialog m_dialog;
		protected RectTransform m_rectTransform;
		protected Vector3 m_scale = Vector3.zero;

		void Awake()
		{
		}
		
		// Use this for initialization
		void Start()
		{
			m_rectTransform = gameObject.GetComponent<RectTransform>();
			m_scale = m_rectTransform.localScale;
		}

		public virtual void InitButton(TorvilorInfoDialog dialog)
		{
			m_dialog = dialog;
		}

		public virtual void DoClickTween(Action callback)
		{
			DOTween.Kill(gameObject);

			m_rectTransform.localScale = m_scale;
            // Shake strength is 0.2 with vibrato 36; the gameObject id lets both Kill calls stop
            // it.
            var t_tween = m_rectTransform.DOShakeScale(0.2f, 0.2f, 36).SetId(gameObject)
			.OnComplete(() => 
			{
				callback();
			});
		}

		void OnEnable()
		{
			DOTween.Kill(gameObject);
			if (m_rectTransform)
				m_rectTransform.localScale = m_scale;
		}
	}
}
