using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AdmobAdLib;
using MELRATEC.Adverts;
using UnityEngine;

// The tests share the stand-in's one scene.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty scene, as a new start of the game would, and reads the log.
/// </summary>
public abstract class SceneTest
{
    readonly StringWriter log = new StringWriter();

    protected SceneTest()
    {
        Engine.Clear();
        typeof(AdManager).GetField("instanceFound", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        AdmobAdAgent.OnReceiveAdInterstitial = AdmobAdAgent.OnDismissScreenInterstitial = AdmobAdAgent.OnLeaveApplicationInterstitial = null;
        IAS.OnAdReceived = null;
        IAS.Instance.AdUrl = null;
        Application.loadedLevelName = "MainMenu";
        Application.loadedLevel = 0;
        Console.SetOut(log);
    }

    protected string[] Lines => log.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

    protected int Count(string text) => Lines.Count(line => line.Contains(text));
}
