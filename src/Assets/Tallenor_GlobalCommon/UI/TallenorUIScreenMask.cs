/*
 * A screen mask whose tint comes from the UITexture on the same object. OnClick passes clicks to
 * onMaskClicked, ColliderEnabled turns the collider on and off, and FadeMask is a coroutine that
 * animates only the alpha along fadeCurve.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace RenreRia.GlobalCommon
{
	[ExecuteInEditMode]
	[AddComponentMenu("RenreRia/Global Common/UI/Screen Mask")]
	public class TallenorUIScreenMask : MonoBehaviour
	{
		public Action onMaskClicked;

		public AnimationCurve fadeCurve;
		
		private void OnClick()
		{
			if (onMaskClicked != null) onMaskClicked();
		}
		
		private UITexture mMaskUiTexture;

		private UITexture MaskUiTexture
		{
			get
			{
				if (mMaskUiTexture == null)
				{
					mMaskUiTexture = GetComponent<UITexture>();
				}
				return mMaskUiTexture;
			}
		}

		public Color MaskColor
		{
			get { return MaskUiTexture.color; }
			set { MaskUiTexture.color = value; }
		}

		public bool ColliderEnabled
		{
			get { return GetComponent<Collider>() != null && GetComponent<Collider>().enabled; }
			set
			{
				if (GetComponent<Collider>() != null)
				{
					GetComponent<Collider>().enabled = value;
				}
			}
		}

		/// <summary>
		/// fadeCurve needs at least one key. RGB is taken from pToColor at once, and alpha is
		/// remapped so the curve's start gives the current alpha and its last key gives pToColor.a.
		/// Fading from alpha 0 to 0.8 on a linear 0-to-1 curve, the halfway value 0.5 yields 0.8 -
		/// 0.5 * 0.8 = 0.4. A duration of zero or less sets the target alpha at once.
		/// </summary>
		public IEnumerator FadeMask(Color pToColor, float pDuration)
		{
		    var targetAlpha = pToColor.a;
			var color = pToColor;
            color.a = MaskColor.a;
		    var curveLength = fadeCurve.keys[fadeCurve.keys.Length - 1].time;
		    var curveTargetValue = fadeCurve.Evaluate(curveLength);
		    var curveVar = curveTargetValue - fadeCurve.Evaluate(0);
		    var alphaVar = targetAlpha - color.a;
		    float time = 0;
		    while (time < pDuration)
		    {
		        yield return new WaitForEndOfFrame();
		        time += Time.deltaTime;
		        var curveValue = fadeCurve.Evaluate(time / pDuration * curveLength);
		        color.a = targetAlpha - ((curveTargetValue - curveValue) / curveVar * alphaVar);
		        MaskColor = color;
		    }
		    color.a = targetAlpha;
		    MaskColor = color;
		}
	}
}
