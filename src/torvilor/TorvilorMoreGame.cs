/*
 * Polls every 0.5 s, starting 0.1 s after Start, and shows m_childObject only when more-games is
 * enabled and the current scene is Main. Evaluation packages keep it hidden, and a null child
 * turns the check into a no-op.
 */
using UnityEngine;

namespace TORVILOR
{
	/// <summary>
	/// 按配置与当前场景控制MoreGame按钮的显示
	/// </summary>
	public class TorvilorMoreGame : MonoBehaviour
	{
		public GameObject m_childObject;

		protected virtual void Awake()
		{
		}
		// Use this for initialization
		protected virtual void Start()
		{
			InvokeRepeating("UpdateMoreGame",0.1f,0.5f);
		}

		protected void UpdateMoreGame()
		{
			if (m_childObject == null) return;

			if (TorvilorConfigData.EvaluationPackage)
			{
				m_childObject.SetActive(false);
				return;
			}

			if (WJUtils.IsMoreGameEnabled() && GameMainController.SharedController.CurrentSceneId == GameSceneId.Main)
				m_childObject.SetActive(true);
			else
				m_childObject.SetActive(false);
		}
	}
}
