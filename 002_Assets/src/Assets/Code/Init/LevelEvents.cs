/*
 * Defines level analytics events on an abstract base that stores the level label and puts it under
 * "level" in the Firebase and Flurry maps. Subclasses supply the event name and extend the maps by
 * calling the base methods and adding their own keys. A level start yields one Google Analytics
 * event, while a level finish yields a list.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;

namespace Assets.Code.Init {
  [PublicAPI]
  public abstract class AE_LevelEvent : IFirebaseEvent, IFlurryEvent {
    public readonly string levelLabel;
    public abstract string eventName { get; }

    protected AE_LevelEvent(string levelLabel) {
      this.levelLabel = levelLabel;
    }
    public virtual IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
      .addAnd("level", levelLabel.firebaseParam());
    public virtual IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams()
        .addAnd("level", levelLabel);
  }

  [PublicAPI] public class AE_LevelStarted : AE_LevelEvent, IConvertableToGAEvent {
    public override string eventName => "level_started";
    public AE_LevelStarted(string levelLabel) : base(levelLabel) {}
    public GAEvent toGA() => new GAEvent(eventName, "Started", levelLabel);
  }
  [PublicAPI] public class AE_LevelFinished : AE_LevelEvent, IConvertableToGAEvents {
    public override string eventName => "level_finished";
    public readonly bool won;
    public readonly float averageFPS;
    public readonly Option<int> triesUntilFirstCompletion;

    public AE_LevelFinished(
      string levelLabel, bool won, float averageFps, Option<int> triesUntilFirstCompletion
    ) : base(levelLabel) {
      this.won = won;
      averageFPS = averageFps;
      this.triesUntilFirstCompletion = triesUntilFirstCompletion;
    }

    public IEnumerable<GAEvent> toGA() {
      var ret = System.Collections.Immutable.ImmutableList.Create(
        new GAEvent(eventName, won ? "Won" : "Lost", levelLabel)
      );
      // The loop body runs only when the Option holds a value, so the tries and FPS events are
      // both added only then; otherwise just the Won/Lost event is returned.
      foreach (var tries in triesUntilFirstCompletion) {
        ret = ret.Add(new GAEvent(
          eventName, "tries_till_first_completion " + levelLabel, tries.ToString()
        ));
        // Rounds the average down to a multiple of 5 to form a bucket, e.g. 57.8 becomes 57 by the
        // cast, then 11, then 55, giving "55-60".
        var fps = (int) averageFPS;
        fps /= 5;
        fps *= 5;
        ret = ret.Add(new GAEvent(
          eventName, "avg_fps " + levelLabel, fps + "-" + (fps + 5)
        ));
      }
      return ret;
    }

    public override IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return base.firebaseParams()
      .addAnd("won", won.ToString().firebaseParam())
      .addAnd("average_fps", FirebaseEvent.param(averageFPS))
      .addOptAnd("tries_until_first_completion",
        triesUntilFirstCompletion.map<OneOf<string, long, double>>(a => FirebaseEvent.param(a))
      );
    }

    public override IDictionary<string, string> flurryParams() {
      return base.flurryParams()
        .addAnd("won", won.ToString())
        .addAnd("average_fps", averageFPS.ToString())
        .addOptAnd("tries_until_first_completion",
          triesUntilFirstCompletion.map(a => a.ToString())
        );
    }
  }
}
