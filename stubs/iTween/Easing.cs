// Stand-in helper for iTween and DOTween: the easing curves both tween stand-ins use; not the makers' code.
using UnityEngine;

internal static class StandInEasing
{
	/// <summary>Eases t (0..1) by the curve's name without its library prefix: "OutBack", "InQuad", "Linear"...</summary>
	internal static float Eval(string pName, float t)
	{
		switch (pName)
		{
		case "InSine":
			return 1f - Mathf.Cos(t * Mathf.PI / 2f);
		case "InOutSine":
			return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
		case "InQuad":
			return t * t;
		case "OutQuad":
			return t * (2f - t);
		case "InCubic":
			return t * t * t;
		case "OutCubic":
			t -= 1f;
			return t * t * t + 1f;
		case "OutQuart":
			t -= 1f;
			return 1f - t * t * t * t;
		case "OutExpo":
			return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		case "InBack":
			return t * t * (2.70158f * t - 1.70158f);
		case "OutBack":
			t -= 1f;
			return t * t * (2.70158f * t + 1.70158f) + 1f;
		case "OutElastic":
			return t <= 0f ? 0f : t >= 1f ? 1f : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
		default:
			return t;
		}
	}
}
