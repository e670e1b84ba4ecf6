// The Unity host's part for the example and the tests: registers the prefabs and levels, builds scene 1, steps frames and gives input.
using System;
using UnityEngine;

namespace PonyExample
{
	public static partial class PonyHost
	{
		public const float FrameTime = 1f / 30f;

		/// <summary>Registers every prefab and level, builds scene 1 (as Unity loads it) and returns its GameMainController.</summary>
		public static GameMainController Start()
		{
			MainScene.Register();
			DressScene.Register();
			FeedScene.Register();
			HospitalScene.Register();
			ShowerScene.Register();
			RaceScene.Register();
			StorePhotoScene.Register();
			CommonUi.Register();
			Host.BuildScene(MainScene.BuildSceneOne);
			return GameObject.FindObjectOfType<GameMainController>();
		}

		public static void Frames(int pCount)
		{
			Host.RunFrames(pCount, FrameTime);
		}

		public static void Seconds(float pSeconds)
		{
			Host.RunSeconds(pSeconds, FrameTime);
		}

		/// <summary>Steps frames until the condition holds (at most pSeconds); returns whether it held.</summary>
		public static bool Until(Func<bool> pCondition, float pSeconds = 20f)
		{
			for (float t = 0f; t < pSeconds; t += FrameTime)
			{
				if (pCondition()) return true;
				Host.RunFrame(FrameTime);
			}
			return pCondition();
		}
	}
}
