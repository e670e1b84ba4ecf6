// Stand-in for the Unity engine's ScreenCapture: not Unity's code; the screen is never drawn, so the shot is a PNG of the screen's size cleared to black.
namespace UnityEngine
{
	public static class ScreenCapture
	{
		// A relative path is taken from the working folder, as the Editor takes it from the project folder.
		public static void CaptureScreenshot(string pFilename)
		{
			Texture2D tShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			tShot.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
			System.IO.File.WriteAllBytes(pFilename, tShot.EncodeToPNG());
		}
	}
}
