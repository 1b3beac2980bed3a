/*
 * Builds the plugin test scene by reflection. It first adds a FenrinexPlugins object and a Canvas,
 * then puts each test MonoBehaviour on its own object under the canvas. Screen makes a named child
 * for every serialized UI field of that type and assigns it to the field. Fields that are not
 * plain widgets (the photo texture, the row templates, the scroll rect) are then filled through
 * SceneKit.Set. Under reparents objects so that list content nests inside its holder. Read and Of
 * fetch field values with the same binding flags, so Screen must have run on a component before
 * Under or Of reads its fields.
 */
using System;
using System.Reflection;
using Fenrinex.NativePlugins;
using Fenrinex.NativePlugins.Test;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The native-plugin test screens (Fenrinex.NativePlugins.Test): FenrinexPlugins, then each screen with its buttons,
/// input fields and log text, the leaderboard and achievement row prefabs, and the ScrollRect test.
/// </summary>
internal static class PluginsScene
{
    /// <summary>
    /// Public and private instance fields together, so private [SerializeField] fields are found as
    /// well as public ones; private fields declared on a base class are not returned.
    /// </summary>
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    internal static void Build()
    {
        SceneKit.Add<FenrinexPlugins>("FenrinexPlugins");
        GameObject canvas = SceneKit.Add<Canvas>("Canvas").gameObject;

        Screen<Test_FB_AppRequest>(canvas);
        Screen<Test_FB_ParticularFriend_AppRequest>(canvas);
        Screen<Test_FB_FeedShare>(canvas);
        Screen<Test_FB_GetPhoto>(canvas);
        // postPhoto is a Texture2D, a type Screen does not create, so it is given a blank 256 by
        // 256 texture here.
        SceneKit.Set(Screen<Test_FB_PostPhoto>(canvas), "postPhoto", new Texture2D(256, 256) { name = "Test_FB_PostPhoto.postPhoto" });
        Screen<Test_FB_PostStatus>(canvas);
        Screen<Test_FB_ShareLink>(canvas);

        Screen<Test_Global_Signin>(canvas);
        Screen<Test_Global_AddScoreToLeaderboard>(canvas);
        Screen<Test_Global_GetUserScore>(canvas);
        Screen<Test_Global_ShowLeaderboardDefault>(canvas);
        Screen<Test_Global_ShowAchievementDefault>(canvas);
        Screen<Test_Global_UnlockAchievement>(canvas);
        Screen<Test_Global_UnlockIncrementalAchievement>(canvas);

        var leaderboard = Screen<Test_Global_LoadCustomLeaderboard>(canvas);
        // Screen made both objects as siblings on the screen; the content object is moved under
        // the leaderboard object.
        Under(leaderboard, "content", "leaderboard");
        // The row is built on a prefab object rather than under the canvas, and its transform goes
        // to the leaderboard screen as the template for each row.
        var row = Screen<Test_Global_LeaderboardView>(SceneKit.Prefab("LeaderboardRow"));
        SceneKit.Set(leaderboard, "leaderIDprefab", row.transform);

        var achievements = Screen<Test_Global_LoadCustomAchievement>(canvas);
        Under(achievements, "content", "achievement");
        var achievementRow = Screen<Test_Global_AchievementView>(SceneKit.Prefab("AchievementRow"));
        // The description object must sit under descriptionObj inside the row template, so it is
        // moved before the template is handed over.
        Under(achievementRow, "description", "descriptionObj");
        SceneKit.Set(achievements, "achievementPrefab", achievementRow.transform);

        var scroll = SceneKit.Add<ScrollRect>("Test_ScrollUnityFunctionality", canvas);
        // The scroll rect's content is a child made under the scroll rect's own object and read
        // back as its RectTransform.
        scroll.content = SceneKit.Make("Test_ScrollUnityFunctionality.content", scroll.gameObject).GetComponent<RectTransform>();
        SceneKit.Set(scroll.gameObject.AddComponent<Test_ScrollUnityFunctionality>(), "scroll", scroll);
    }

    /// <summary>
    /// Looks the field up on the target's runtime type; an unknown field name fails with a
    /// NullReferenceException, and a value that is not a T fails with an InvalidCastException.
    /// </summary>
    internal static T Read<T>(Component target, string field) => (T)target.GetType().GetField(field, Fields).GetValue(target);

    /// <summary>A screen or row on an object named after its type: each UI field (button, input field, text, image,
    /// plain object) gets a child named Type.field.</summary>
    internal static T Screen<T>(GameObject parent, string name = null) where T : MonoBehaviour
    {
        // The object takes the type's name unless a name is passed.
        T screen = SceneKit.Add<T>(name ?? typeof(T).Name, parent);
        foreach (FieldInfo f in typeof(T).GetFields(Fields))
        {
            // Only the fields Unity would serialize are wired: public ones, or private ones marked
            // [SerializeField].
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
            // A field named okButton on Test_FB_ShareLink would get a child named
            // Test_FB_ShareLink.okButton.
            string child = typeof(T).Name + "." + f.Name;
            Type t = f.FieldType;
            // Each supported type gets its own kind of child; any other type yields null, and the
            // field then keeps its value for the caller to set.
            object value = t == typeof(Button) ? SceneKit.Button(child, screen.gameObject)
                : t == typeof(InputField) ? SceneKit.Input(child, screen.gameObject)
                : t == typeof(Text) ? SceneKit.Text(child, screen.gameObject)
                : t == typeof(RawImage) || t == typeof(Image) ? SceneKit.Make(child, screen.gameObject).AddComponent(t)
                : t == typeof(GameObject) ? SceneKit.Make(child, screen.gameObject)
                : (object)null;
            if (value != null) f.SetValue(screen, value);
        }
        return screen;
    }

    /// <summary>Moves one field's object under another's.</summary>
    static void Under(Component screen, string child, string parent) => Of(screen, child).SetParent(Of(screen, parent), false);

    /// <summary>
    /// A GameObject field gives that object's transform; any other field is read again as a
    /// Component, so a field of some other type fails with an invalid cast.
    /// </summary>
    static Transform Of(Component screen, string field) => Read<object>(screen, field) is GameObject go ? go.transform : Read<Component>(screen, field).transform;
}
