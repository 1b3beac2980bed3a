/*
 * Maps each scene name accepted on the command line to the method that builds it; Load passes that
 * method to Host.LoadScene, and an unknown name throws KeyNotFoundException, which is why Main
 * checks the name first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The scenes the example can build, by name.</summary>
internal static class Scenes
{
    internal static readonly Dictionary<string, Action> All = new Dictionary<string, Action>
    {
        ["game"] = GameScene.Build,
        ["intro"] = IntroScene.Build,
        ["plugins"] = PluginsScene.Build,
        ["facebook-examples"] = FacebookExamplesScene.Build,
    };

    internal static void Load(string name) => Host.LoadScene(All[name]);
}
