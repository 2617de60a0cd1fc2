/*
 * Checks when local reminders are scheduled and how they are recognised, against a recording
 * notification manager whose pending map holds each scheduled notification's delay in seconds and
 * its title, by id. xUnit builds a fresh instance for every test, so each test gets its own
 * manager, notification wrapper and recording analytics client after the engine host is reset.
 * Times are checked as windows: firesAt turns a pending delay into a clock time, and the
 * assertions allow two seconds either side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Assets.Code.Daily;
using Assets.Code.Init.LocalNotification;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.ObroVia.Analytics;
using GoogleAnalytics;
using UnityEngine;
using UnityEngine.EventSystems;
using UTNotifications;
using Xunit;

public class NotificationTests {
  readonly Manager manager = new Manager();
  readonly LocalNotifications notifications;
  readonly RecordingGAClient ga = new RecordingGAClient();
  readonly CyteRo analytics;
  static readonly NotificationTexts texts = new NotificationTexts("Come back", "A reward waits");

  public NotificationTests() {
    EngineHost.reset();
    notifications = new LocalNotifications(manager);
    analytics = CyteRoImpl.create(ga, null, Log.defaultLogger);
  }

  DateTime firesAt(LocalNotificationId id) => DateTime.Now.AddSeconds(manager.pending[id.id].seconds);

  [Fact]
  public void dailyRewardAt1930IsRemindedNextDayBetween18And19() {
    // A reward due at 19:30 tomorrow is expected to be reminded the day after, inside the 18:00 to
    // 19:00 hour.
    var rewardAt = DateTime.Today.AddDays(1).AddHours(19.5);
    LocalNotificationScheduler.scheduleDailyRewardNotification(notifications, rewardAt, texts, Log.defaultLogger, analytics);
    var at = firesAt(LocalNotificationId.DAILY_REWARD);
    var start = DateTime.Today.AddDays(2).AddHours(18);
    Assert.InRange(at, start.AddSeconds(-2), start.AddHours(1).AddSeconds(2));
    // Scheduling sends exactly one analytics hit, and it is the scheduled event.
    Assert.Equal("local_notification_scheduled", ((com.beltelor.GoogleAnalytics.GAEvent) Assert.Single(ga.hits)).eventName);
  }

  [Fact]
  public void worldUnlockSkipsAWeekOnlyOnceItsHourHasCome() {
    var day = new DateTime(2024, 5, 6);
    // At 8:54 the 9 o'clock window of the same day is still ahead. At 9:00 sharp it is not, so the
    // start moves seven days on.
    Assert.Equal(day.AddHours(9), LocalNotificationScheduler.localNotificationRangeStartTimeWorldUnlock(day.AddHours(8.9), 9));
    Assert.Equal(day.AddDays(7).AddHours(9), LocalNotificationScheduler.localNotificationRangeStartTimeWorldUnlock(day.AddHours(9), 9));
  }

  [Fact]
  public void consoleIntervalOverridesTheWindow() {
    Assert.False(LocalNotificationScheduler.checkUserDataIsLocalNotification(new Dictionary<string, string>()));
    DConsole.instance.show();
    // A 5000 ms override replaces the usual window, so the unlock reminder falls due within 3 to 5
    // seconds.
    Assert.True(DConsole.instance.run("World Unlock Notifications", "Interval override = Duration(5000ms)"));
    LocalNotificationScheduler.scheduleUnlockWorldNotification(notifications, DateTime.Now, texts, Log.defaultLogger, analytics);
    Assert.InRange(manager.pending[LocalNotificationId.WORLD_UNLOCK.id].seconds, 3, 5);
  }

  [Fact]
  public void aWorldUnlockedInTheGameSchedulesItsReminderAt9AndItsOpeningIsReported() {
    FirstScene.pointConfigsAt($"http://127.0.0.1:{RemoteConfigTests.freePort()}/");
    FirstScene.build();
    // Polls up to 600 frames, sleeping 5 ms between them, until the start screen exists.
    for (var i = 0; i < 600 && !UIHost.find("StartScreen"); i++) { EngineHost.frame(); Thread.Sleep(5); }
    var device = Manager.Instance;
    // Emptied so that the only world-unlock entry afterwards comes from the console command.
    device.pending.Clear();
    DConsole.instance.show();
    Assert.Contains(DConsole.instance.commands, c => c.group == "Daily Rewards Notifications");
    Assert.Contains(DConsole.instance.commands, c => c.group == "World Unlock Notifications");
    DConsole.instance.commands.Last(c => c.name == "Unlock all worlds").run();
    var n = device.pending[LocalNotificationId.WORLD_UNLOCK.id];
    Assert.Equal("New world unlocked!", n.title);
    // The expected window comes from the same 9 o'clock rule, so it already includes the weekly
    // skip.
    var start = LocalNotificationScheduler.localNotificationRangeStartTimeWorldUnlock(DateTime.Now, 9);
    Assert.InRange(DateTime.Now.AddSeconds(n.seconds), start.AddSeconds(-2), start.AddHours(1).AddSeconds(2));
    Assert.True(device.open(n.id));
    Assert.Contains(Firebase.FirebaseAnalyticsStandIn.logged, e => e.name == "local_notification_opened");
  }

  [Fact]
  public void openedReminderIsRecognisedAndCancelRemovesIt() {
    LocalNotificationScheduler.scheduleUnlockWorldNotification(notifications, DateTime.Now, texts, Log.defaultLogger, analytics);
    ReceivedNotification got = null;
    // Subscribed before opening so that the received notification is captured.
    notifications.receivedNotifications.subscribe(n => got = n);
    Assert.True(manager.open(LocalNotificationId.WORLD_UNLOCK.id));
    Assert.True(LocalNotificationScheduler.checkUserDataIsLocalNotification(got.userData));
    notifications.schedule(10.seconds(), "a", "b");
    notifications.cancelNotification(LocalNotificationId.DEFAULT);
    // An empty pending map needs two things gone: the opened world-unlock entry and the default
    // one that was just cancelled.
    Assert.Empty(manager.pending);
  }
}
