// The engine stand-in's one addition, not a Unity API: the host that plays Unity's part (loads a scene, runs frames,
// passes a user's input on). Tests, the example and any other host drive the game only through it.
using System;
using System.Linq;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1 / 30f;

        public static NetworkReachability reachability
        {
            get => Application.internetReachability;
            set => Application.internetReachability = value;
        }

        public static RuntimePlatform platform
        {
            get => Application.platform;
            set => Application.platform = value;
        }

        /// <summary>Destroys every object not kept on load, builds the scene with the lifecycle waiting, then wakes
        /// every new component (Awake, OnEnable) in creation order.</summary>
        public static void LoadScene(Action build) => Runtime.LoadScene(build);

        /// <summary>A new start of the program: every object destroyed, time and input back to their start.</summary>
        public static void Reset()
        {
            Runtime.LoadScene(null, true);
            Time.Reset();
            Input.Clear();
            reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            platform = RuntimePlatform.Android;
        }

        public static void Frame(float dt = FrameTime)
        {
            Time.Advance(dt);
            Runtime.Frame();
            Input.Clear();
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += FrameTime) Frame();
        }

        /// <summary>Runs frames until <paramref name="done"/> holds or the time is up, pausing briefly in real time
        /// while an HTTP request is in flight. Returns whether it holds.</summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            for (float t = 0; t < maxSeconds; t += FrameTime)
            {
                if (done()) return true;
                if (WWW.inFlight > 0) Thread.Sleep(5);
                Frame();
            }
            return done();
        }

        /// <summary>Any object with that name, active or not; an active one first.</summary>
        public static GameObject Find(string name)
        {
            var all = Runtime.objects.OfType<GameObject>().Where(g => !g.destroyed && g.name == name).ToList();
            return all.FirstOrDefault(g => g.activeInHierarchy) ?? all.FirstOrDefault();
        }

        /// <summary>Presses a Button with that name, else clicks an EventTrigger, else an IMGUI button with that
        /// label on the next frame. Returns whether something answered.</summary>
        public static bool Click(string objectName)
        {
            GameObject go = Find(objectName);
            if (go != null && go.GetComponent<Button>() is Button button) return button.Press();
            if (go != null && go.GetComponent<EventTrigger>() is EventTrigger trigger)
            {
                if (!trigger.isActiveAndEnabled) return false;
                trigger.Raise(EventTriggerType.PointerClick);
                return true;
            }
            if (!GUILayout.drawn.Contains("button:" + objectName)) return false;
            GUILayout.pendingClick = objectName;
            Frame();
            return true;
        }

        /// <summary>Types into an active InputField with that name (onValueChanged, then onEndEdit), else into the
        /// IMGUI text field drawn after that label.</summary>
        public static bool Type(string objectName, string text)
        {
            GameObject go = Find(objectName);
            if (go != null && go.GetComponent<InputField>() is InputField field)
            {
                if (!field.isActiveAndEnabled || !field.interactable) return false;
                field.text = text;
                field.onEndEdit.Invoke(text);
                return true;
            }
            if (!GUILayout.drawn.Any(d => d.StartsWith("field:") && d.Substring(6).Trim() == objectName.Trim())) return false;
            GUILayout.pendingFieldLabel = objectName;
            GUILayout.pendingFieldText = text;
            Frame();
            return true;
        }

        /// <summary>The key is down for one frame.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.keysDown.Add(key);
            Frame();
        }

        /// <summary>A touch at the screen's centre: down for one frame, up on the next.</summary>
        public static void Tap()
        {
            Swipe(new Vector2(Screen.width / 2f, Screen.height / 2f), new Vector2(Screen.width / 2f, Screen.height / 2f));
        }

        /// <summary>A drag from one point to another over a few frames.</summary>
        public static void Swipe(Vector2 from, Vector2 to)
        {
            const int steps = 5;
            Input.mousePosition = from;
            Input.mouseDown = Input.mouseHeld = true;
            Frame();
            for (int i = 1; i < steps; i++)
            {
                Input.mousePosition = Vector2.Lerp(from, to, i / (float)steps);
                Frame();
            }
            Input.mousePosition = to;
            Input.mouseHeld = false;
            Input.mouseUp = true;
            Frame();
        }

        /// <summary>Physics: <paramref name="other"/> walks into <paramref name="trigger"/>; both sides' scripts get
        /// OnTriggerEnter with the other's collider.</summary>
        public static void Enter(GameObject trigger, GameObject other)
        {
            foreach (MonoBehaviour b in trigger.GetComponents<MonoBehaviour>()) if (b.isActiveAndEnabled) Runtime.Call(b, "OnTriggerEnter", other.GetComponent<Collider>());
            foreach (MonoBehaviour b in other.GetComponents<MonoBehaviour>()) if (b.isActiveAndEnabled) Runtime.Call(b, "OnTriggerEnter", trigger.GetComponent<Collider>());
        }

        /// <summary>The app quits: OnApplicationQuit, then PlayerPrefs are saved, as Unity saves on quit.</summary>
        public static void Quit()
        {
            Runtime.Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }
    }
}
