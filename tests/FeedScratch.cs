using System;
using System.IO;
using System.Reflection;
using PonyExample;
using UnityEngine;
using Xunit;

public class FeedScratch : GameTest
{
	static object F(object o, string n)
	{
		for (Type t = o.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(n, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null) return f.GetValue(o);
		}
		return "?";
	}

	[Fact]
	public void Scratch()
	{
		string tmpLog = "";
		PonyHost.Start();
		tmpLog += "entered " + PonyHost.EnterFromMap(GameSceneId.FeedIndoor) + " t=" + Time.time + "\n";
		var sm = PonyHost.CurrentManager;
		PonyHost.Seconds(30);
		GameObject b = PonyHost.Button(GameButtonId.Common_Map);
		tmpLog += "button " + b + " at " + PonyHost.ScreenPosition(b) + " status " + F(sm, "mPlayStatus") + " type " + F(sm, "mCurrentInteractType") + "\n";
		PonyHost.Tap(b);
		tmpLog += "lasthit " + (UICamera.lastHit.collider != null ? UICamera.lastHit.collider.name : "null") + " will " + F(PonyHost.Controller, "mWillEnteredSceneId") + " scene " + F(sm, "mSceneStatus") + "\n";
		PonyHost.Seconds(3);
		tmpLog += "scene " + PonyHost.Controller.CurrentSceneId + "\n";
		foreach (string e in Host.Errors) { var l = e.Split((char)10); tmpLog += l[0] + (l.Length > 1 ? l[1] : "") + "\n"; }
		Assert.Fail(tmpLog);
	}
}
