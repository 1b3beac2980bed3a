// Stands in for the Android local-notification plugin: keeps the pending notifications and logs
// them instead of handing them to the device.
using System.Collections.Generic;
using UnityEngine;

public class LocalNotification : MonoBehaviour
{
    public class Pending
    {
        public int id;
        public long delayMs;
        public string title;
        public string message;
        public Color32 color;
    }

    public static readonly Dictionary<int, Pending> pending = new Dictionary<int, Pending>();

    public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor)
    {
        pending[id] = new Pending { id = id, delayMs = delayMs, title = title, message = message, color = bgColor };
        Debug.Log("Notification " + id + " scheduled in " + delayMs + " ms: " + title + " - " + message);
    }

    public static void CancelNotification(int id)
    {
        if (pending.Remove(id))
        {
            Debug.Log("Notification " + id + " cancelled");
        }
    }
}
