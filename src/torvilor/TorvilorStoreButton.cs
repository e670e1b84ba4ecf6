/*
 * Polls every 0.25 s while m_autoActiveControl is set. Where the store is allowed, the button is
 * destroyed once purchases exist and shown otherwise. Where it is not allowed, the button is
 * destroyed in evaluation packages and otherwise shown only when no network is available.
 */
using UnityEngine;

namespace TORVILOR
{
	/// <summary>
	/// 控制store按钮显示隐藏状态
	/// </summary>
	public class TorvilorStoreButton : MonoBehaviour
	{
		public bool m_autoActiveControl = true;

		/// <summary>
		/// The setter starts or cancels the repeating poll immediately, so auto control can be
		/// switched at runtime.
		/// </summary>
		public bool AutoActiveControl
		{
			set
			{
				m_autoActiveControl = value;
				if (m_autoActiveControl)
				{
					InvokeRepeating("UpdateStoreBtn",0.1f,0.25f);
				}
				else
				{
					CancelInvoke("UpdateStoreBtn");
				}
			}

			get {return m_autoActiveControl;}
		}

		protected virtual void Awake()
		{
		}
		
		// Use this for initialization
		protected virtual void Start()
		{
			if (m_autoActiveControl)
				InvokeRepeating("UpdateStoreBtn",0.1f,0.25f);
		}

		protected virtual void OnDestroy()
		{
			CancelInvoke("UpdateStoreBtn");
		}

		private void UpdateStoreBtn()
		{
			if (TorvilorCommon.IsAllowStore())
			{
				if(TorvilorCommon.IsInAppPurchased())
				{
					Destroy(this.gameObject);
				}else if(!this.gameObject.activeSelf)
	        	{
					this.gameObject.SetActive(true);
	        	}        	
			}
			else
			{
				if(TorvilorConfigData.EvaluationPackage)
				{
					Destroy(this.gameObject);
				}
				else
				{
					if(!WJUtils.IsNetworkAvailable())
					{
						this.gameObject.SetActive(true);
					}
					else
					{
						this.gameObject.SetActive(false);
					}
				}
			}
		}
	}
}
