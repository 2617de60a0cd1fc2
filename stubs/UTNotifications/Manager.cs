// Stand-in for the UTNotifications plug-in (local notifications of the device): the Manager
// records and logs what is posted, scheduled and cancelled; `open` plays the player tapping a notification
// that is pending, which the Manager reports as received.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UTNotifications {
  public class ReceivedNotification {
    public readonly int id;
    public readonly string notificationProfile, title, text;
    public readonly IDictionary<string, string> userData;

    public ReceivedNotification(int id, string notificationProfile, string title, string text, IDictionary<string, string> userData) {
      this.id = id;
      this.notificationProfile = notificationProfile;
      this.title = title;
      this.text = text;
      this.userData = userData;
    }
  }

  public class Manager {
    /// <summary>Posted (delay 0) or scheduled; repeatSeconds is 0 unless repeating.</summary>
    public class Pending {
      public readonly int id, seconds, repeatSeconds;
      public readonly string title, text;
      public readonly IDictionary<string, string> userData;

      public Pending(int id, int seconds, int repeatSeconds, string title, string text, IDictionary<string, string> userData) {
        this.id = id;
        this.seconds = seconds;
        this.repeatSeconds = repeatSeconds;
        this.title = title;
        this.text = text;
        this.userData = userData;
      }
    }

    public static readonly Manager Instance = new Manager();

    /// <summary>Every notification handed over, in order, and every id cancelled (-1: all).</summary>
    public readonly List<Pending> history = new List<Pending>();
    public readonly List<int> cancelled = new List<int>();
    /// <summary>By id: a new one replaces the old one of the same id.</summary>
    public readonly Dictionary<int, Pending> pending = new Dictionary<int, Pending>();

    public event Action<ReceivedNotification> onReceived;

    void add(Pending p) {
      history.Add(p);
      pending[p.id] = p;
      Debug.Log(
        $"Notification {p.id} scheduled in {p.seconds}s (at {DateTime.Now.AddSeconds(p.seconds)})" +
        (p.repeatSeconds > 0 ? $", every {p.repeatSeconds}s" : "") + $": '{p.title}', '{p.text}'"
      );
    }

    public void PostLocalNotification(string title, string text, int id, IDictionary<string, string> userData) =>
      add(new Pending(id, 0, 0, title, text, userData));

    public void ScheduleNotification(int seconds, string title, string text, int id, IDictionary<string, string> userData) =>
      add(new Pending(id, seconds, 0, title, text, userData));

    public void ScheduleNotificationRepeating(
      int firstSeconds, int intervalSeconds, string title, string text, int id, IDictionary<string, string> userData
    ) => add(new Pending(id, firstSeconds, intervalSeconds, title, text, userData));

    public void CancelAllNotifications() {
      cancelled.Add(-1);
      pending.Clear();
      Debug.Log("Notifications all cancelled");
    }

    public void CancelNotification(int id) {
      cancelled.Add(id);
      pending.Remove(id);
      Debug.Log($"Notification {id} cancelled");
    }

    /// <summary>The player taps the pending notification of that id; false when there is none.</summary>
    public bool open(int id) {
      if (!pending.TryGetValue(id, out var p)) return false;
      if (p.repeatSeconds == 0) pending.Remove(id);
      onReceived?.Invoke(new ReceivedNotification(
        p.id, "", p.title, p.text, p.userData?.ToDictionary(kv => kv.Key, kv => kv.Value) ?? new Dictionary<string, string>()
      ));
      return true;
    }
  }
}
