/*
 * Turns a GameObject into a utility button whose serialized m_type picks the screen a click opens:
 * for-parents, privacy or more-exciting. Privacy and MoreExciting buttons that start active are
 * kept only on one specific channel name.
 */
using UnityEngine;

namespace TORVILOR
{
	/// <summary>
	/// 记录是否需要显示ForParent按钮
	/// </summary>
	public class TorvilorUtilButton : MonoBehaviour
	{
		[SerializeField]
		public TorvilorUtilButtonType m_type;

		/// <summary>
		/// 获取按钮类型
		/// </summary>
		public TorvilorUtilButtonType BtnType
		{
			get { return m_type; }
		}

		void Awake()
		{
			gameObject.AddComponent<TorvilorClickListener> ().OnClick += OnButtonClick;
		}

		// Use this for initialization
		void Start()
		{
			//需要显示图标
			if (m_type == TorvilorUtilButtonType.Privacry && gameObject.activeSelf)
			{
				if (IsNeedShowPrivacry())
				{
					gameObject.SetActive(true);
				}
				else
				{
					gameObject.SetActive(false);
				}
			}

			if (m_type == TorvilorUtilButtonType.MoreExciting && gameObject.activeSelf)
			{
				if (IsNeedShowMoreExciting())
				{
					gameObject.SetActive(true);
				}
				else
				{
					gameObject.SetActive(false);
				}
			}
		}

		protected virtual void OnButtonClick(GameObject sender)
		{
			// Reads the type from the first TorvilorUtilButton on this object; enum values other
			// than these three open nothing.
			TorvilorUtilButton t_btn = gameObject.GetComponent<TorvilorUtilButton>();
			switch (t_btn.BtnType)
			{
				case TorvilorUtilButtonType.ForParents:
				TorvilorUtil.ShowForParents();
				break;

				case TorvilorUtilButtonType.Privacry:
				TorvilorUtil.ShowPrivacry();
				break;

				case TorvilorUtilButtonType.MoreExciting:
				TorvilorUtil.ShowMoreExciting();
				break;
			}
		}

		/// <summary>
		/// 返回是否需要显示Privacry，依据API
		/// </summary>
		public bool IsNeedShowPrivacry()
		{
			return WJUtils.GetChannelName() == "OPPO";
		}

		public bool IsNeedShowMoreExciting()
		{
			return WJUtils.GetChannelName() == "OPPO";
		}
	}
}
