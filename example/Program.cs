// The start: does the Unity host's part (scene 1 and the prefabs its scripts load) and runs the real GameMainController.
using System;
using UnityEngine;

namespace PonyExample
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			float tmpSeconds = args.Length > 0 ? float.Parse(args[0]) : 5f;
			GameMainController tmpController = PonyHost.Start();
			PonyHost.Seconds(tmpSeconds);
			Console.WriteLine("scene: " + tmpController.CurrentSceneId + ", errors: " + Host.Errors.Count);
			return Host.Errors.Count == 0 ? 0 : 1;
		}
	}
}
