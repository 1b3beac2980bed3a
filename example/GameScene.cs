using UnityEngine;

/// <summary>
/// The game scene. The parts are built in order: this file's, then the core game's, the social
/// parts' and the purchases' (each in its own file).
/// </summary>
internal static partial class GameScene
{
    internal static GameObject canvas;

    internal static void Build()
    {
        canvas = SceneKit.Add<Canvas>("Canvas").gameObject;

        var popup = SceneKit.Add<SimpleMessageManager>("SimpleMessageManager", canvas);
        popup.rootObject = SceneKit.Make("SimpleMessageManager.rootObject", popup.gameObject, false);
        popup.bodyText = SceneKit.Text("SimpleMessageManager.bodyText", popup.rootObject);
        popup.mainButton = SceneKit.Button("SimpleMessageManager.mainButton", popup.rootObject);
        popup.buttonText = SceneKit.Text("SimpleMessageManager.buttonText", popup.mainButton.gameObject);
        popup.cancelButton = SceneKit.Button("SimpleMessageManager.cancelButton", popup.rootObject);

        SceneKit.Add<Timekeeper>("Timekeeper");
        SceneKit.Add<screenshot>("screenshot");

        BuildCore();
        BuildSocial();
        BuildPurchases();
    }

    static partial void BuildCore();
    static partial void BuildSocial();
    static partial void BuildPurchases();
}
