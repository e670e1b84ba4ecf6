using System;

namespace TORVILOR.MODULE.FiveStarsRate
{
	/// <summary>
	/// The five-star rating part of the app's online config (JSON).
	/// </summary>
	[Serializable]
	public class RewardModel
	{
		/// <summary>
		/// Field names must match the config's JSON keys, since serialization binds by name.
		/// </summary>
		public bool ifButtShow;				// show the rating button
		public float buttCloseCountdown;	// seconds before its close button appears
	}
}
