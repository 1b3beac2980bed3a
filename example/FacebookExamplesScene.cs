using Facebook.Unity;
using Facebook.Unity.Example;
using UnityEngine;

/// <summary>
/// The Facebook SDK's example menus: its main menu (stand-in) to log in, then access token, app links and pay, each
/// drawn with IMGUI, with the SDK initialised first as the SDK's example scenes do.
/// </summary>
internal static class FacebookExamplesScene
{
    internal static void Build()
    {
        FB.Init(() => Debug.Log("FB initialised: logged in? " + FB.IsLoggedIn), shown => Debug.Log("Unity shown? " + shown));
        SceneKit.Add<MainMenu>("MainMenu");
        SceneKit.Add<AccessTokenMenu>("AccessTokenMenu");
        SceneKit.Add<AppLinks>("AppLinks");
        SceneKit.Add<Pay>("Pay");
    }
}
