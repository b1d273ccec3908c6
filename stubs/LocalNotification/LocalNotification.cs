// Stands in for the Android local notifications plugin (Agasper): keeps what is scheduled and cancelled, and logs it.
using System.Collections.Generic;
using UnityEngine;

public class LocalNotification
{
    public class Action
    {
    }

    public class Scheduled
    {
        public int id;
        public long delayMs, repeatMs;
        public string title, message;
    }

    public static readonly List<Scheduled> Pending = new List<Scheduled>();
    public static readonly List<int> Cancelled = new List<int>();

    /// <summary>
    /// bgColor, sound, vibrate, lights, bigIcon, soundName, channel and actions are ignored here,
    /// while the Android plugin passes them on to the notification it posts.
    /// </summary>
    public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default", params Action[] actions)
    {
        Schedule(id, delayMs, 0, title, message);
    }

    public static void SendRepeatingNotification(int id, long delayMs, long timeoutMs, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default", params Action[] actions)
    {
        Schedule(id, delayMs, timeoutMs, title, message);
    }

    public static void CancelNotification(int id)
    {
        Pending.RemoveAll(n => n.id == id);
        Cancelled.Add(id);
        Debug.Log("[LocalNotification] cancel " + id);
    }

    // Clears the notifications already shown; none are shown here.
    public static void ClearNotifications()
    {
        Debug.Log("[LocalNotification] clear shown notifications");
    }

    static void Schedule(int id, long delayMs, long repeatMs, string title, string message)
    {
        Pending.RemoveAll(n => n.id == id);
        Pending.Add(new Scheduled { id = id, delayMs = delayMs, repeatMs = repeatMs, title = title, message = message });
        Debug.Log("[LocalNotification] schedule " + id + " in " + delayMs + " ms" + (repeatMs > 0 ? ", every " + repeatMs + " ms" : "") + ": " + title + " - " + message);
    }
}
