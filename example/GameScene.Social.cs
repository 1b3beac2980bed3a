/*
 * Builds the social parts of the scene: the plugin host, the reward box in the level, a share
 * button and a leaderboard panel. The panel shows a login UI before login, and after login the
 * leaderboard with its scroll view, entry prefab and player placeholder. The leaderboard's content
 * transform is shared by the ScrollRect, LeaderboardControl, the scroll animation and the
 * placeholder.
 */
using Fenrinex.Leaderboard;
using Fenrinex.NativePlugins;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The social parts of the game scene: FenrinexPlugins, the daily-reward box at its spot, the Facebook share button,
/// the leaderboard panel (Facebook login, before- and after-login UI, the leaderboard with its rows, scroll and player
/// placeholder) and the Google/Apple leaderboard button.
/// </summary>
internal static partial class GameScene
{
    static partial void BuildSocial()
    {
        SceneKit.Add<FenrinexPlugins>("FenrinexPlugins");

        // The box sits 6 units along z with a collider, and both its visuals start hidden.
        var box = SceneKit.Add<RewardBox>("RewardBox");
        box.transform.position = new Vector3(0, 0, 6);
        box.gameObject.AddComponent<Collider>();
        box.visualDR = SceneKit.Make("RewardBox.visualDR", box.gameObject, false);
        box.visualFB = SceneKit.Make("RewardBox.visualFB", box.gameObject, false);

        var share = SceneKit.Add<FBShareControl>("FBShareControl", canvas);
        SceneKit.Set(share, "fbBtn", SceneKit.Button("FBShareControl.fbBtn", share.gameObject));

        SocialLeaderboard();

        // Leaderboard access from this button is labelled as coming from the main menu.
        SceneKit.Add<GoogleLeaderboardControl>("GoogleLeaderboardControl", canvas).sourceType = CyneDorAnalyticsHandler.Labels_LeaderboardAccessSource.main_menu;
    }

    static void SocialLeaderboard()
    {
        // The before-login UI starts shown and the after-login UI hidden. The leaderboard buttons
        // and loader are in the after-login UI, while the recycle bin sits directly under the
        // panel.
        GameObject panel = SceneKit.Make("LeaderboardPanel", canvas);
        var login = panel.AddComponent<LeaderboardLoginScore>();
        GameObject before = SceneKit.Make("LeaderboardLoginScore.beforeLoginUI", panel);
        GameObject after = SceneKit.Make("LeaderboardLoginScore.afterLoginUI", panel, false);
        SceneKit.Set(login, "beforeLoginUI", before);
        SceneKit.Set(login, "afterLoginUI", after);
        SceneKit.Set(login, "loginFBbtn", SceneKit.Button("LeaderboardLoginScore.loginFBbtn", before));

        var control = panel.AddComponent<LeaderboardControl>();
        foreach (string button in new[] { "leaderboardBtn", "reloadLeaderboardBtn", "loadUpBtn", "loadDownBtn" })
            SceneKit.Set(control, button, SceneKit.Button("LeaderboardControl." + button, after));
        SceneKit.Set(control, "loaderGraphics", SceneKit.Make("LeaderboardControl.loaderGraphics", after, false));
        SceneKit.Set(control, "leaderRecycleBin", SceneKit.Make("LeaderboardControl.leaderRecycleBin", panel, false));

        // Each entry has its banner Image on its own root, with the photo and the rank, name and
        // score texts as children.
        GameObject entry = SceneKit.Prefab("LeaderboardControl.leaderEntryPrefab");
        var record = entry.AddComponent<ScoreRecord>();
        SceneKit.Set(record, "banner", entry.AddComponent<Image>());
        SceneKit.Set(record, "photo", SceneKit.Add<Image>("ScoreRecord.photo", entry));
        foreach (string text in new[] { "entryRank", "entryName", "entryScore" })
            SceneKit.Set(record, text, SceneKit.Text("ScoreRecord." + text, entry));
        SceneKit.Set(control, "leaderEntryPrefab", entry);

        // The scroll view sits in world units as the canvas is scaled: the rows at its top, the placeholder 2 below.
        var scroll = SceneKit.Add<ScrollRect>("LeaderboardScrollAnimation", after);
        var scrollAnimation = scroll.gameObject.AddComponent<LeaderboardScrollAnimation>();
        GameObject content = SceneKit.Make("LeaderboardControl.content", scroll.gameObject);
        scroll.content = content.GetComponent<RectTransform>();
        SceneKit.Set(control, "content", content.transform);
        SceneKit.Set(scrollAnimation, "scroll", scroll);
        SceneKit.Set(scrollAnimation, "content", content.transform);
        SceneKit.Set(control, "leaderboardScrollControl", scrollAnimation);

        var placeholder = SceneKit.Add<LeaderboardPlayerEntryAnimation>("LeaderboardPlayerEntryAnimation", after);
        placeholder.transform.localPosition = new Vector3(0, -2, 0);
        placeholder.gameObject.AddComponent<Image>();
        foreach (string text in new[] { "rankTXT", "scoreTXT", "nameTXT" })
            SceneKit.Set(placeholder, text, SceneKit.Text("LeaderboardPlayerEntryAnimation." + text, placeholder.gameObject));
        SceneKit.Set(placeholder, "content", content.transform);
        SceneKit.Set(placeholder, "leaderboardScrollControl", scrollAnimation);
        // The placeholder gets a negative acceleration, white text and a gold banner.
        // LeaderboardControl and the scroll animation both point to it.
        SceneKit.Set(placeholder, "acceleration", -0.5f);
        SceneKit.Set(placeholder, "textColor", Color.white);
        SceneKit.Set(placeholder, "bannerColor", new Color(1, 0.8f, 0.2f));
        SceneKit.Set(scrollAnimation, "playerEntryPlaceholder", placeholder);
        SceneKit.Set(control, "playerEntryLd", placeholder);
    }
}
