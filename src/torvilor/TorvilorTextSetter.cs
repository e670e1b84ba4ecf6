/*
 * Fills the Text on the same GameObject from the string template named by m_tempKey, both in Start
 * and whenever TempKey is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TORVILOR
{
	public class TorvilorTextSetter : MonoBehaviour
	{
		public string m_tempKey = "";
		protected Text m_text;	

		public string TempKey
		{
			get {return m_tempKey;}
			set 
			{
				m_tempKey = value;
				AutoSet();
			}
		}

		protected virtual void Awake()
		{
			m_text = GetComponent<Text>();
		}

		// Use this for initialization
		protected virtual void Start()
		{
			AutoSet();
		}

		protected virtual void AutoSet()
		{
			// Does nothing without a Text component, with an empty key, or when the template
			// lookup returns null, so the current text stays.
			if (m_text == null || string.IsNullOrEmpty(m_tempKey))
				return;

			StringsTemplate t_string = StringsTemplate.Tem(m_tempKey);
			if (t_string == null)
				return;

			m_text.text = t_string.text;
		}
	}
}
