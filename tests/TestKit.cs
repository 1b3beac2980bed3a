using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene as a fresh program would, with an empty save, and keeps the log lines.</summary>
internal static class TestKit
{
    internal static readonly List<string> Logs = new List<string>();

    static TestKit()
    {
        Application.logMessageReceived += (text, stack, type) => Logs.Add(text);
    }

    internal static void Start(string scene)
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
        Logs.Clear();
        Scenes.Load(scene);
        Host.Frame();
    }

    internal static T Get<T>(string name) => Host.Find(name).GetComponent<T>();
}
