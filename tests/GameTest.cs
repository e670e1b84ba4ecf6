using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of the tests: a fresh engine, SDK stand-in and data folder for each test; the game started as the example starts it.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string mDataPath;

	protected GameTest()
	{
		// A new folder for each test, so no test sees another's saved data.
		mDataPath = Path.Combine(Path.GetTempPath(), "PonyCareTests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(mDataPath);
		// Set before Fresh, so the run the test starts finds this test's folder.
		Environment.SetEnvironmentVariable("PONY_PERSISTENT_DATA_PATH", mDataPath);
		Fresh();
	}

	/// <summary>Drops everything the engine holds, as a new run of the program; PlayerPrefs stay in the data folder.</summary>
	protected static void Fresh()
	{
		Host.Reset();
		Host.Quiet = true;
		SdkStandIn.Reset();
	}

	public void Dispose()
	{
		Host.Reset();
		// An IOException is ignored, so a folder that cannot be deleted does not fail the test; it
		// stays in the temp path.
		try { Directory.Delete(mDataPath, true); } catch (IOException) { }
	}
}
