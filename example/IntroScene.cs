using UnityEngine;
using UnityEngine.Playables;

/// <summary>The intro: the cutscene's timeline, its skip hint and the camera's hand-over to the game.</summary>
internal static class IntroScene
{
    internal static void Build()
    {
        var director = SceneKit.Add<PlayableDirector>("PlayableDirector");
        director.playing = true;
        var camera = SceneKit.Add<IntroCameraEventScript>("IntroCameraEventScript");
        camera.loadingObject = SceneKit.Make("IntroCameraEventScript.loadingObject", null, false);
        var skip = SceneKit.Add<IntroSkipTextScript>("IntroSkipTextScript");
        skip.GetComponent<UnityEngine.UI.Text>().text = "Tap again to skip";
        skip.director = director;
        skip.gameLoadCaller = camera;
    }
}
