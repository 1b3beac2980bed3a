/*
 * Exercises small standalone behaviours of the game: the intro skip hint, the message popup, Tab
 * screenshots, the in-game minute counter, keyed stored values, a nested dictionary and a random
 * wall design. Most tests start a named scene with TestKit.Start and drive it with Host taps, key
 * presses, clicks and simulated time. They read results back from scene objects, PlayerPrefs and
 * the captured TestKit.Logs lines. The last three tests build their types directly, clearing
 * PlayerPrefs first where stored values matter.
 */
using System.Collections.Generic;
using System.Linq;
using FishSpace;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;

public class BasicsTests
{
    [Fact]
    public void IntroSkip_SecondTapStopsTheTimelineAndLoadsTheGame()
    {
        TestKit.Start("intro");
        Text hint = TestKit.Get<Text>("IntroSkipTextScript");
        // The skip hint starts fully transparent, and the first tap only fades it in, reaching
        // full alpha within 0.3 s.
        Assert.Equal(0f, hint.color.a);

        Host.Tap();
        Host.Run(0.3f);
        Assert.Equal(1f, hint.color.a);
        // A second tap while the hint is visible is the skip: the director stops, the loading
        // object turns on and the hint hides again.
        Host.Tap();

        Assert.False(TestKit.Get<PlayableDirector>("PlayableDirector").playing);
        Assert.True(Host.Find("IntroCameraEventScript.loadingObject").activeSelf);
        Assert.Equal(0f, hint.color.a);
        // A third tap after the skip must not stop the director again, so exactly one Stop line is
        // logged.
        Host.Tap();
        Assert.Equal(1, TestKit.Logs.Count(l => l == "PlayableDirector.Stop"));
    }

    [Fact]
    public void IntroSkip_ATapOnceTheHintFadesOutStartsANewHintInsteadOfSkipping()
    {
        TestKit.Start("intro");
        Host.Tap();
        // After 1.6 s the hint has faded out again, so the next tap counts as a first tap: the
        // timeline keeps playing and no loading starts.
        Host.Run(1.6f);
        Host.Tap();

        Assert.True(TestKit.Get<PlayableDirector>("PlayableDirector").playing);
        Assert.False(Host.Find("IntroCameraEventScript.loadingObject").activeSelf);
        Host.Run(3f);
        Assert.Equal(0f, TestKit.Get<Text>("IntroSkipTextScript").color.a);
    }

    [Fact]
    public void MessagePopup_ShowsTheTextsAndEachButtonHidesItAndRunsOnlyItsOwnCallback()
    {
        TestKit.Start("game");
        var calls = new List<string>();
        // The second message replaces the first, so the first message's callbacks never run, as
        // the final call list shows.
        SimpleMessageManager.Msg("first", "OK", () => calls.Add("first accept"), () => calls.Add("first cancel"));
        SimpleMessageManager.Msg("Body", "Go", () => calls.Add("accept"), () => calls.Add("cancel"));

        Assert.True(Host.Find("SimpleMessageManager.rootObject").activeSelf);
        Assert.Equal("Body", TestKit.Get<Text>("SimpleMessageManager.bodyText").text);
        Assert.Equal("Go", TestKit.Get<Text>("SimpleMessageManager.buttonText").text);
        Assert.True(Host.Click("SimpleMessageManager.mainButton"));
        Assert.False(Host.Find("SimpleMessageManager.rootObject").activeSelf);

        // A null accept callback is allowed, and the cancel button runs only this message's cancel
        // callback.
        SimpleMessageManager.Msg("Again", "Go", null, () => calls.Add("second cancel"));
        Assert.True(Host.Click("SimpleMessageManager.cancelButton"));
        // Once the popup is hidden, its cancel button can no longer be clicked, so Click returns
        // false and nothing is added.
        Assert.False(Host.Click("SimpleMessageManager.cancelButton"));
        Assert.Equal(new[] { "accept", "second cancel" }, calls);
    }

    [Fact]
    public void Screenshot_TabCapturesToTheNextNumberedPathAndTheCountIsKept()
    {
        TestKit.Start("game");
        Host.PressKey(KeyCode.Tab);
        Host.PressKey(KeyCode.Tab);
        // Reloading the scene between presses checks that the count survives, since it is read
        // back from PlayerPrefs under SC_COUNT0.
        Scenes.Load("game");
        Host.Frame();
        Host.PressKey(KeyCode.Tab);

        Assert.Equal(new[] { "garrelioImg_0.png", "garrelioImg_1.png", "garrelioImg_2.png" }, TestKit.Logs.Where(l => l.StartsWith("ScreenCapture")).Select(l => l.Substring(l.LastIndexOf('/') + 1)));
        Assert.Equal(3, PlayerPrefs.GetInt("SC_COUNT0"));
    }

    [Fact]
    public void Timekeeper_CountsTheFirstMinuteAt30SecondsThenEvery60()
    {
        TestKit.Start("game");
        // The first minute is counted at 30 s: 29.9 s leaves the total at 0, 0.2 s more makes it
        // 1, and each further 60 s adds one.
        Host.Run(29.9f);
        Assert.Equal(0, PlayerPrefs.GetInt("TOTAL_INGAME_MINUTES"));
        Host.Run(0.2f);
        Assert.Equal(1, Timekeeper.instance.GetTimeDataInMinutes().value);
        Host.Run(60f);
        Assert.Equal(2, PlayerPrefs.GetInt("TOTAL_INGAME_MINUTES"));
        Assert.Contains("Timekeeper logged 2", TestKit.Logs);
    }

    [Fact]
    public void Timekeeper_ASecondSceneLoadKeepsTheOneCounter()
    {
        TestKit.Start("game");
        Timekeeper first = Timekeeper.instance;
        // A reload must not create a second counter: the first instance stays, only one exists,
        // and 30.1 s adds exactly one minute rather than two.
        Scenes.Load("game");
        Host.Run(30.1f);

        Assert.Same(first, Timekeeper.instance);
        Assert.Single(Object.FindObjectsOfType<Timekeeper>());
        Assert.Equal(1, PlayerPrefs.GetInt("TOTAL_INGAME_MINUTES"));
    }

    [Fact]
    public void HardData_TwoObjectsWithOneKeySeeEachOthersWrites()
    {
        PlayerPrefs.DeleteAll();
        var a = new HardData<int>("K", 5);
        var b = new HardData<int>("K", 7);
        // Both objects share key K, so b reads 7, and a write through a is seen through b.
        Assert.Equal(7, b.value);
        a.value = 9;
        Assert.Equal(9, b.value);
    }

    [Fact]
    public void MultiKeyDictionary_ReadingAMissingKeyAddsAnEmptyInnerDictionaryButContainsKeyDoesNot()
    {
        var d = new MultiKeyDictionary<string, int, string>();
        Assert.False(d.ContainsKey("a", 1));
        Assert.False(d.ContainsKey("a"));
        d["a"][1] = "x";
        Assert.True(d.ContainsKey("a", 1));
        Assert.False(d.ContainsKey("a", 2));
        // Reading d["b"] through the indexer adds an empty inner dictionary, so Count is 2
        // although only one value was stored; ContainsKey added nothing.
        Assert.Empty(d["b"]);
        Assert.Equal(2, d.Count);
    }

    [Fact]
    public void RowWallSpecialDesign_RollsOneOfTheFirstFourTypes()
    {
        var seen = new HashSet<RowWallSpecialDesignType>();
        // 400 rolls are expected to hit every type the constructor picks, and the set must hold
        // exactly four values, all between 0 and 3.
        for (int i = 0; i < 400; i++) seen.Add(new RowWallSpecialDesign(true).type);
        Assert.Equal(4, seen.Count);
        Assert.All(seen, t => Assert.InRange((int)t, 0, 3));
    }
}
