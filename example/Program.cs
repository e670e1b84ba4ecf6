// The start: does the Unity host's part (scene 1 and the prefabs its scripts load) and runs the real GameMainController.
// Usage: mono Example.exe [seconds]   (runs scene 1 to the cover page, then the given seconds more; prints the game's log)
//        mono Example.exe makeup      (opens the makeup test scene TestMakeup, as Unity's editor opens it, and runs it a few seconds)
using System;
using UnityEngine;

namespace PonyExample
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length > 0 && args[0] == "makeup") return Makeup();
			float tmpSeconds = args.Length > 0 ? float.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture) : 2f;
			GameMainController tmpController = PonyHost.Start();
			bool tmpCover = PonyHost.ToCover();
			PonyHost.Seconds(tmpSeconds);
			GameObject tmpStart = PonyHost.Button(GameButtonId.Main_Start);
			Console.WriteLine("scene: " + tmpController.CurrentSceneId + ", cover page: " + (tmpCover ? "shown" : "not reached")
				+ ", start button: " + (tmpStart != null ? "shown" : "hidden") + ", frames: " + Time.frameCount + ", errors: " + Host.Errors.Count);
			return tmpCover && tmpStart != null && Host.Errors.Count == 0 ? 0 : 1;
		}

		/// <summary>The makeup harness: registers its two test levels and loads the first (TestMakeup), then runs three seconds.</summary>
		static int Makeup()
		{
			DressScene.RegisterMakeupLevels();
			Application.LoadLevel(0);
			PonyHost.Seconds(3f);
			TestMakeupController tmpController = GameObject.FindObjectOfType<TestMakeupController>();
			Console.WriteLine("level: " + Application.loadedLevelName + ", makeup controller: " + (tmpController != null ? "running" : "missing")
				+ ", frames: " + Time.frameCount + ", errors: " + Host.Errors.Count);
			return tmpController != null && Host.Errors.Count == 0 ? 0 : 1;
		}
	}
}
