/*
 * Schedules the daily-reward and world-unlock local notifications inside a one-hour window of a
 * fixed day hour, tags each with source and intent user data, and reports it to analytics. Both
 * public schedule methods build their user data and pass it to scheduleNotificationWithDebug. That
 * method picks a time from the range-start function plus up to an hour of random spread or, when a
 * debug-console override is stored, a fixed delay from now. scheduleNotification turns that time
 * into a delay from DateTime.Now and hands it to LocalNotifications.schedule.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Daily;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;

namespace Assets.Code.Init.LocalNotification {
  public static class LocalNotificationScheduler {
    /** Spread in hours from <br>
     *
     *    START_HOUR_WORLD_UNLOCK -<br>
     *    START_HOUR_WORLD_UNLOCK + 1 hour
     */
    const int START_HOUR_WORLD_UNLOCK  = 9;

    /** Spread in hours from <br>
     *
     *    START_HOUR_DAILY_REWARD -< br>
     *    START_HOUR_DAILY_REWARD + 1 hour
     */
    const int START_HOUR_DAILY_REWARD = 18;

    /// <summary>
    /// User data stamped on every notification scheduled here: checkUserDataIsLocalNotification
    /// reads the source entry back, and the intent entry records which schedule method created it.
    /// </summary>
    const string UD_SOURCE_KEY                = "source";
    const string UD_SOURCE_VALUE              = "local_notification";
    const string UD_INTENT_KEY                = "intent";
    const string UD_INTENT_VALUE_DAILYREWARDS = "daily_rewards";
    const string UD_INTENT_VALUE_WORLDUNLOCK  = "world_unlock";

    /// <summary>
    /// Debug overrides kept as player prefs. While None, the hour-window schedule is used; a stored
    /// duration replaces it with a fixed delay from now. Separate keys keep the two notification
    /// kinds independent.
    /// </summary>
    static readonly PrefVal<Option<Duration>> devLocalNotificationScheduleIntervalDailyRewards =
      PrefVal.player.create("MainControllerFKRs_devLocalNotificationScheduleMinuteIntervalDailyRewards",
      Option<Duration>.None,
      PrefValRW.opt(SerializedRW.duration));

    static readonly PrefVal<Option<Duration>> devLocalNotificationScheduleIntervalWorldUnlock =
      PrefVal.player.create("MainControllerFKRs_devLocalNotificationScheduleMinuteIntervalWorldUnlock",
      Option<Duration>.None,
      PrefValRW.opt(SerializedRW.duration));

    /// <summary>
    /// Compares only the source entry with UD_SOURCE_VALUE; the intent entry is not looked at.
    /// </summary>
    public static bool checkUserDataIsLocalNotification( IDictionary<string, string> userData ) {
      return userData.get( UD_SOURCE_KEY ).exists( UD_SOURCE_VALUE );
    }
    /// <summary>
    /// Runs before the first use of any static member, so the console entries exist only once the
    /// scheduler has been touched. On every console show it registers one interval override per
    /// notification kind, offering 5, 10, 15 and 20 seconds.
    /// </summary>
    static LocalNotificationScheduler() {
      DConsole.instance.onShow += dc => {
        var reg = dc.registrarFor("Daily Rewards Notifications");
        reg.registerNumericOpt("Interval override",
          devLocalNotificationScheduleIntervalDailyRewards,
          Duration.fromSeconds( -1 ),
          Duration.numeric,
          ImmutableList.Create(5.seconds(), 10.seconds(), 15.seconds(), 20.seconds())
        );
        var reg2 = dc.registrarFor("World Unlock Notifications");
        reg2.registerNumericOpt("Interval override",
                                  devLocalNotificationScheduleIntervalWorldUnlock,
                                  Duration.fromSeconds( -1 ),
                                  Duration.numeric,
                                  ImmutableList.Create(5.seconds(),
                                       10.seconds(),
                                       15.seconds(),
                                       20.seconds()));
      };
    }

    /// <summary>
    /// Daily rewards move on one day once the start hour is reached; world unlocks move on seven
    /// days.
    /// </summary>
    public static DateTime localNotificationRangeStartTimeDailyRewards(
      DateTime rewardAvailableAt, int startHour
    ) => localNotificationRangeStart( rewardAvailableAt, startHour,1 );

    public static DateTime localNotificationRangeStartTimeWorldUnlock(
      DateTime rewardAvailableAt, int startHour
    ) => localNotificationRangeStart( rewardAvailableAt, startHour, 7 );


    /// <summary>
    /// Takes midnight of rewardAvailableAt's day, adds startHour, and first moves daySkip days
    /// ahead if that hour is already reached. Only the hour is compared: with startHour 18 and
    /// daySkip 1, 17:59 gives 18:00 the same day, while 18:00 or 20:30 gives 18:00 the next day.
    /// With startHour 9 and daySkip 7, 11:00 gives 09:00 seven days later.
    /// </summary>
    public static DateTime localNotificationRangeStart( DateTime rewardAvailableAt, int startHour, int daySkip ) {
      var range_start = rewardAvailableAt.Date;
      if ( rewardAvailableAt.Hour >= startHour ) range_start = range_start.AddDays( daySkip );

      return range_start.AddHours( startHour );
    }

    public static void scheduleUnlockWorldNotification(
      LocalNotifications notifications,
      DateTime nextRewardAvailableAt,
      NotificationTexts texts,
      ILog log,
      CyteRo analytics
    ) {

      var user_data = F.dict(
        F.t( UD_SOURCE_KEY, UD_SOURCE_VALUE ),
        F.t( UD_INTENT_KEY, UD_INTENT_VALUE_WORLDUNLOCK )
      );

      // Uses a fixed id, so every world-unlock notification is scheduled under WORLD_UNLOCK.
      scheduleNotificationWithDebug(
        devLocalNotificationScheduleIntervalWorldUnlock,
        localNotificationRangeStartTimeWorldUnlock,
        START_HOUR_WORLD_UNLOCK,
        notifications,
        nextRewardAvailableAt,
        texts,
        log,
        analytics,
        user_data,
        LocalNotificationId.WORLD_UNLOCK
      );

    }

    public static void scheduleDailyRewardNotification(
      LocalNotifications notifications,
      DateTime nextRewardAvailableAt,
      NotificationTexts texts,
      ILog log,
      CyteRo analytics
    ) {

      var user_data = F.dict(
        F.t( UD_SOURCE_KEY, UD_SOURCE_VALUE ),
        F.t( UD_INTENT_KEY, UD_INTENT_VALUE_DAILYREWARDS )
      );

      // The window runs from 18:00 to 19:00 and the id is always DAILY_REWARD.
      scheduleNotificationWithDebug(
        devLocalNotificationScheduleIntervalDailyRewards,
        localNotificationRangeStartTimeDailyRewards,
        START_HOUR_DAILY_REWARD,
        notifications,
        nextRewardAvailableAt,
        texts,
        log,
        analytics,
        user_data,
        LocalNotificationId.DAILY_REWARD
      );

    }

    /// <summary>
    /// Shared by both notification kinds, which differ only in the override pref, range-start
    /// function, start hour, user data and id passed in.
    /// </summary>
    static void scheduleNotificationWithDebug(
        PrefVal<Option<Duration>> debugPrefValue,
        Func<DateTime, int, DateTime> localNotificationRangeStartTime,
        int startHour,
        LocalNotifications notifications,
        DateTime nextRewardAvailableAt,
        NotificationTexts texts,
        ILog log,
        CyteRo analytics,
        IDictionary<string, string> userData,
        LocalNotificationId id ) {

      // The first lambda handles an unset override, the second a stored duration.
      var scheduleAt = debugPrefValue.value.fold(
        () => {
          var rangeStart = localNotificationRangeStartTime(nextRewardAvailableAt, startHour);
          // Adds a random 0 to 3600 seconds, so a range start of 18:00 yields a time between 18:00
          // and 19:00, as the start-hour constants describe.
          return rangeStart.AddSeconds(
            UnityEngine.Random.Range( 0f, 1.hour().seconds )
          );
        },
        duration => DateTime.Now.AddSeconds( duration.seconds)
      );
      scheduleNotification( notifications, scheduleAt, texts, log, analytics, userData, id );
    }

    public static void scheduleNotification(
      LocalNotifications notifications,
      DateTime scheduleAt,
      NotificationTexts texts,
      ILog log,
      CyteRo analytics,
      IDictionary<string, string> userData,
      LocalNotificationId id
    ) {
      // Measured from DateTime.Now at call time; a scheduleAt in the past makes the TimeSpan
      // negative.
      Duration delta = new Duration(scheduleAt - DateTime.Now);
      if( log.isDebug() )
        log.debug($"Scheduling local notification ({id}), {texts} at " +
                  $"{scheduleAt} ({delta} from now), {nameof(userData)}={userData.asString()}" );
      notifications.schedule( delta, texts.title, texts.text, id.some(),
          userData );
      // The event records the absolute time and user data and is reported after the schedule call
      // returns.
      analytics.report( new AE_LocalNotificationScheduled( id, scheduleAt, userData ) );
    }

	}
}
