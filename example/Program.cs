/*
 * Runs an example scene from the console. Main checks the scene name against Scenes.All, loads the
 * scene, advances one frame, and then passes each line of standard input to Run until input ends
 * or a quit line arrives. Run splits the line into a command, a first argument and the rest, makes
 * the matching Host input or game call, and steps one more frame so the effects show before the
 * next line. An exception from a single command is printed after '!' and does not end the loop.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays Unity's part. Builds the scene named by the first argument (game by default),
/// then reads commands, one a line, from standard input; each log line prints as it happens.
/// </summary>
internal static class Program
{
    const string Help = "commands: click NAME | type NAME TEXT | key KEYCODE | tap | swipe left|right|up|down | enter NAME | hit NAME | score COINS | player NAME COINS | wait SECONDS | show NAME | list | quit";

    static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "game";
        if (!Scenes.All.ContainsKey(scene))
        {
            Console.Error.WriteLine("unknown scene '" + scene + "'; scenes: " + string.Join(", ", Scenes.All.Keys));
            // An unknown scene exits with code 2; a normal run ends with 0.
            return 2;
        }
        Scenes.Load(scene);
        // One frame runs right after loading, so the scene has updated once before the first
        // command.
        Host.Frame();
        Console.WriteLine("scene " + scene + " loaded; " + Help);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped, so a command script can hold
            // comments.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (line == "quit") break;
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("! " + e.Message); }
        }
        Host.Quit();
        return 0;
    }

    static void Run(string line)
    {
        // The line splits into at most three parts: the command, one argument, and the rest
        // unsplit. So "type Name hello world" types the text "hello world".
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "click":
                arg = line.Substring(words[0].Length).Trim(); // an IMGUI label may hold spaces
                Say(Host.Click(arg), "clicked " + arg, "nothing to click named " + arg);
                break;
            case "type":
                Say(Host.Type(arg, words.Length > 2 ? words[2] : ""), "typed into " + arg, "no field to type into named " + arg);
                break;
            case "key":
                Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                break;
            case "tap":
                Host.Tap();
                break;
            case "swipe":
                var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
                // Any word other than left, right or up swipes down; every swipe runs 400 units
                // from the screen centre.
                Vector2 d = arg == "left" ? new Vector2(-400, 0) : arg == "right" ? new Vector2(400, 0) : arg == "up" ? new Vector2(0, 400) : new Vector2(0, -400);
                Host.Swipe(centre, centre + d);
                break;
            case "enter":
                Host.Enter(Need(arg), GameObject.FindWithTag("Player"));
                break;
            case "hit":
                // This throws instead of printing, so the main loop reports the message after '!'.
                IHitable hitable = Need(arg).GetComponent<IHitable>() ?? throw new ArgumentException(arg + " cannot be hit");
                hitable.TakeAttackHit(Dir.RIGHT, PlayerManager.playerAttacker);
                break;
            case "wait":
                float seconds = float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture);
                // Steps whole frames until the time is used up, and the small tolerance keeps
                // float rounding from adding a frame. If FrameTime were 0.02, "wait 0.1" would run
                // exactly five frames.
                for (float t = 0; t < seconds - 1e-4f; t += Host.FrameTime)
                {
                    Thread.Sleep((int)(Host.FrameTime * 1000));
                    Host.Frame();
                }
                // Returns without the extra frame at the end, since the loop has already stepped
                // its frames.
                return;
            case "score": // the run's end: the coins go to the player's PlayFab score
                Fenrinex.Leaderboard.LeaderboardLoginScore.instance.SaveScore(int.Parse(arg), null);
                break;
            case "player": // another player on the PlayFab stand-in: player NAME COINS
                PlayFab.PlayFabStandIn.AddPlayer(arg, "Coins", int.Parse(words[2]));
                break;
            case "show":
                Show(Need(arg));
                break;
            case "list":
                // FindObjectsOfType leaves out inactive objects, so buttons and fields on hidden
                // screens are not listed.
                foreach (Selectable s in UnityEngine.Object.FindObjectsOfType<Selectable>().Where(s => s is Button || s is InputField))
                    Console.WriteLine("  " + (s is Button ? "button " : "field  ") + s.name + (s.interactable ? "" : " (not interactable)"));
                break;
            default:
                Console.WriteLine(Help);
                return;
        }
        // Every command except wait and an unknown word ends with one frame, so its effects run
        // before the next line is read.
        Host.Frame();
    }

    static void Say(bool ok, string yes, string no) => Console.WriteLine(ok ? yes : no);

    static GameObject Need(string name) => Host.Find(name) ?? throw new ArgumentException("no object named " + name);

    static void Show(GameObject go)
    {
        // An InputField's text is shown in preference to a Text's; with neither component, no text
        // is printed.
        string text = go.GetComponent<InputField>()?.text ?? go.GetComponent<Text>()?.text;
        Console.WriteLine(go.name + ": " + (go.activeInHierarchy ? "active" : "inactive") + (text != null ? " text=\"" + text + "\"" : "")
            + (go.GetComponent<ScrollRect>() is ScrollRect scroll ? " position=" + scroll.normalizedPosition : ""));
    }
}
