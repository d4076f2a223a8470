// Stand-in for the local push notification service: keeps each scheduled notification in
// Notifications and logs it. Nothing is shown or sent.
using System.Collections.Generic;
using UnityEngine;

public sealed record PushNotification(long DelaySeconds, string Title, string Text, bool Repeat, bool Sound,
    string LargeIcon, string Icon);

public class ObtavelPushService
{
    static ObtavelPushService instance;
    readonly List<PushNotification> notifications = new List<PushNotification>();

    static ObtavelPushService() => EngineHost.Cleared += () => instance = null;

    public static ObtavelPushService Instance => instance ??= new ObtavelPushService();
    public IReadOnlyList<PushNotification> Notifications => notifications;

    public void PSShowNotif(long delaySeconds, string title, string text, bool repeat, bool sound, string largeIcon,
        string icon)
    {
        var notification = new PushNotification(delaySeconds, title, text, repeat, sound, largeIcon, icon);
        notifications.Add(notification);
        Debug.Log("Push scheduled in " + delaySeconds + " s: " + title + " - " + text);
    }
}
