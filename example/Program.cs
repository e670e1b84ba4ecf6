// The start: does the Unity host's part (scene 1 and the prefabs its scripts load) and runs the real GameMainController.
// Usage: mono Example.exe [seconds]   (runs scene 1 to the cover page, then the given seconds more; prints the game's log)
using System;
using UnityEngine;

namespace PonyExample
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			float tmpSeconds = args.Length > 0 ? float.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture) : 2f;
			GameMainController tmpController = PonyHost.Start();
			bool tmpCover = PonyHost.ToCover();
			PonyHost.Seconds(tmpSeconds);
			GameObject tmpStart = PonyHost.Button(GameButtonId.Main_Start);
			Console.WriteLine("scene: " + tmpController.CurrentSceneId + ", cover page: " + (tmpCover ? "shown" : "not reached")
				+ ", start button: " + (tmpStart != null ? "shown" : "hidden") + ", frames: " + Time.frameCount + ", errors: " + Host.Errors.Count);
			return tmpCover && tmpStart != null && Host.Errors.Count == 0 ? 0 : 1;
		}
	}
}
