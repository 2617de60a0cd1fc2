/*
 * Wraps a notification Manager behind typed ids and Duration delays, and exposes incoming
 * notifications as an observable. LocalNotificationId is a value type compared by its int, with
 * fixed ids for default, daily-reward and world-unlock notifications. LocalNotifications forwards
 * post, schedule, repeating schedule and cancel calls to the Manager, substituting DEFAULT for a
 * missing id. It pushes received notifications into a subject and adds test actions to the debug
 * console. LocalNotificationsExts formats a received notification as text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using UTNotifications;

namespace Assets.Code.Init.LocalNotification {
  using com.beltelor.LORVARELLib.Reactive;

  public struct LocalNotificationId : IEquatable<LocalNotificationId> {
    /// <summary>
    /// Substituted by post, schedule and scheduleRepeating whenever no id is given, so all such
    /// notifications carry id 1.
    /// </summary>
    public static readonly LocalNotificationId DEFAULT = new LocalNotificationId(1);
    public static readonly LocalNotificationId DAILY_REWARD = new LocalNotificationId(2);
    public static readonly LocalNotificationId WORLD_UNLOCK = new LocalNotificationId(3);

    public readonly int id;
    public LocalNotificationId(int id) { this.id = id; }

    #region Equality and to string

    public bool Equals(LocalNotificationId other) { return id == other.id; }
    /// <summary>
    /// False for null and for any object that is not a LocalNotificationId; otherwise compares ids.
    /// </summary>
    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is LocalNotificationId && Equals((LocalNotificationId) obj);
    }

    /// <summary>
    /// The id itself is the hash, matching Equals, which compares only id.
    /// </summary>
    public override int GetHashCode() { return id; }

    public static bool operator ==(LocalNotificationId left, LocalNotificationId right) {
      return left.Equals(right);
    }

    public static bool operator !=(LocalNotificationId left, LocalNotificationId right) {
      return !left.Equals(right);
    }

    /// <summary>
    /// DAILY_REWARD prints as LocalNotificationId(2).
    /// </summary>
    public override string ToString() => $"{GetType().Name}({id})";

    #endregion
  }

  public class LocalNotifications {
    readonly Manager instance;

    /// <summary>
    /// Fed from the Manager's onReceived event in the constructor and exposed only as an
    /// IObservable.
    /// </summary>
    readonly ReplaySubject<ReceivedNotification> _receivedNotifications;
    public IObservable<ReceivedNotification> receivedNotifications => _receivedNotifications;

    public LocalNotifications(Manager instance) {
      this.instance = instance;
      _receivedNotifications = new ReplaySubject<ReceivedNotification>();
      instance.onReceived += _receivedNotifications.push;
      DConsole.instance.onShow += setupDebugConsole;
    }

    public void post(
      string title, string text,
      Option<LocalNotificationId> id = default,
      IDictionary<string, string> userData = null
    ) => instance.PostLocalNotification(title, text, id.getOrElse(LocalNotificationId.DEFAULT).id, userData);

    /// <summary>
    /// Converts the delay to seconds by dividing millis by 1000, so a 10 second Duration is sent as
    /// 10.
    /// </summary>
    public void schedule(
      Duration notifyAfter, string title, string text,
      Option<LocalNotificationId> id = default,
      IDictionary<string, string> userData = null
    ) => instance.ScheduleNotification(notifyAfter.millis / 1000, title, text, id.getOrElse(LocalNotificationId.DEFAULT).id, userData);

    /// <summary>
    /// The first delay and the repeat interval are both converted to seconds the same way.
    /// </summary>
    public void scheduleRepeating(
      Duration notifyAfter, Duration interval, string title, string text,
      Option<LocalNotificationId> id = default,
      IDictionary<string, string> userData = null
    ) => instance.ScheduleNotificationRepeating(
      notifyAfter.millis / 1000, interval.millis / 1000, title, text, id.getOrElse(LocalNotificationId.DEFAULT).id,
      userData
    );

    public void cancelAll() => instance.CancelAllNotifications();

    /// <summary>
    /// Sends the same int that post and schedule send, so a notification scheduled without an id is
    /// addressed with DEFAULT.
    /// </summary>
    public void cancelNotification(LocalNotificationId id) => instance.CancelNotification(id.id);

		/// <summary>
		/// Registers test actions on each console show: a simple post, a post whose title holds
		/// characters outside the Basic Multilingual Plane, a 10 second schedule, a repeating
		/// schedule with delay and interval both 10 seconds, and cancelAll. All attach the same
		/// one-entry test user data.
		/// </summary>
		void setupDebugConsole(DConsole dc) {
			var reg = dc.registrarFor("LocalNotifications");
			var testUserData = F.dict(
        F.t("param-a", "value-a")
      );
			var duration = 10.seconds();
      reg.register("post", () => post("Simple Local", "This is simple local notification." , userData: testUserData));
      reg.register(
          "post unicode bug",
          () => post(
            "Dragon Panda world unlocked!\U0001f432\U0001f43c",
            "DRAGON PANDA world is free for a limited time!",
            userData: testUserData
          )
      );
			reg.register($"schedule (in {duration.seconds}s)", () => schedule(duration, "Delayed local", "This is delayed local notification.", userData: testUserData));
			reg.register($"scheduleRepeating (delay & interval = {duration.seconds}s)", () => scheduleRepeating(duration, duration, "Delayed Repeating", "This is delayed repeating notification.", userData: testUserData));
			reg.register("cancelAll", cancelAll);
		}
  }

  public static class LocalNotificationsExts {
    /// <summary>
    /// Title, text and profile are quoted; userData goes through the IEnumerable asString
    /// extension.
    /// </summary>
    public static string asString( this ReceivedNotification n ) =>
      $"{nameof(ReceivedNotification)}[" +
      $"{nameof(ReceivedNotification.id)}: {n.id}, " +
      $"{nameof(ReceivedNotification.notificationProfile)}: '{n.notificationProfile}', " +
      $"{nameof(ReceivedNotification.title)}: '{n.title}', " +
      $"{nameof(ReceivedNotification.text)}: '{n.text}', " +
      $"{nameof(ReceivedNotification.userData)}: {((IEnumerable) n.userData).asString()}" +
      "]";
  }
}
