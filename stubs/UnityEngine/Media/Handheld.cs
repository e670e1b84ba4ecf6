// Stand-in for the Unity engine's Handheld (full-screen movies, vibration): not Unity's code; the calls are recorded for the host side, nothing plays.
namespace UnityEngine
{
	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
	public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

	public static class Handheld
	{
		// the last movie asked for, and how many times the device was asked to vibrate
		public static string lastMoviePath;
		public static FullScreenMovieControlMode lastMovieControlMode;
		public static int vibrateCount;

		public static bool PlayFullScreenMovie(string pPath)
		{
			return PlayFullScreenMovie(pPath, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
		}

		public static bool PlayFullScreenMovie(string pPath, Color pBgColor, FullScreenMovieControlMode pControlMode, FullScreenMovieScalingMode pScalingMode)
		{
			lastMoviePath = pPath;
			lastMovieControlMode = pControlMode;
			return !string.IsNullOrEmpty(pPath);
		}

		public static void Vibrate()
		{
			vibrateCount++;
		}
	}
}
