/*
 * Defines the screen shown after a level ends, with a plain view and an advanced view. The
 * abstract base fixes the contract: createScreen builds an Init, which exposes restart and next as
 * click streams and must get prepareForShowing before each showing, with the level and its result.
 * The plain view sets the title and hides Next after a loss or on the last level. The advanced
 * view runs that first, then sets its four stars and the run's time. Home clicks are pushed to the
 * shared event stream and are not handled here.
 */
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.ObroVia.Analytics;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Forwarded {
  /// <summary>The screen shown when a level is won or lost.</summary>
  public abstract class LevelFinishedScreenBase : ScreenBehaviour {
    public abstract Init createScreen(
      IObserver<ScreenEvent> events, WorldModel world, IGameSpecificConfig config, CyteRo analytics,
      Option<GameCoinsModel> coins
    );

    public abstract class Init : DefaultScreen, IUsableScreen {
      protected Init() : base(ScreensEnum.LevelFinished, null) {}

      /// <summary>Play the same level again.</summary>
      public abstract IObservable<Unit> restart { get; }
      /// <summary>Play the level after it; only offered after a win.</summary>
      public abstract IObservable<Unit> next { get; }

      public abstract void prepareForShowing(
        LevelId levelId, LevelCompletedData data, Option<AdvancedLevelResult> advancedResult, bool firstTime
      );
    }
  }

  /// <summary>The plain level finished screen: won or failed, home, restart and next.</summary>
  public partial class LevelFinishedScreen : LevelFinishedScreenBase {
    [SerializeField] Text title;
    [SerializeField] UIClickForwarder home, _restart, _next;

    public static LevelFinishedScreen create(Transform parent) {
      var go = ScreenViews.panel("LevelFinishedScreen", parent);
      go.SetActive(false);
      var s = go.AddComponent<LevelFinishedScreen>();
      s.title = ScreenViews.text(go.transform, "Title", "");
      s.home = ScreenViews.button(go.transform, "Home", "Home");
      s._restart = ScreenViews.button(go.transform, "Restart", "Restart");
      s._next = ScreenViews.button(go.transform, "Next", "Next");
      return s;
    }

    public override LevelFinishedScreenBase.Init createScreen(
      IObserver<ScreenEvent> events, WorldModel world, IGameSpecificConfig config, CyteRo analytics,
      Option<GameCoinsModel> coins
    ) => new Init(this, events, world.binding);

    public new partial class Init : LevelFinishedScreenBase.Init {
      readonly LevelFinishedScreen backing;
      readonly WorldBinding world;

      public Init(LevelFinishedScreen backing, IObserver<ScreenEvent> events, WorldBinding world) {
        this.backing = backing;
        this.world = world;
        // The event is read at click time through the virtual onHomeClicked, so a subclass that
        // overrides it changes what Home sends.
        backing.home.onClick.subscribe(_ => events.push(onHomeClicked));
      }

      protected virtual ScreenEvent onHomeClicked => ScreenEventHomeClicked.instance;
      public override GameObject gameObject => backing.gameObject;
      public override IObservable<Unit> restart => backing._restart.onClick;
      public override IObservable<Unit> next => backing._next.onClick;
      /// <summary>Back goes home, not to the level.</summary>
      public override bool onLeaveTo(IUsableScreen newScreen) {
        // Whatever the next screen is, this one is disabled as it is left.
        disable();
        return false;
      }

      public override void prepareForShowing(
        LevelId levelId, LevelCompletedData data, Option<AdvancedLevelResult> advancedResult, bool firstTime
      ) {
        backing.title.text = data.won ? "Level completed!" : "Level failed";
        // levelId.id counts from zero: with 10 levels, id 8 shows Next, while id 9, the last,
        // hides it, as does any loss.
        backing._next.gameObject.SetActive(data.won && levelId.id + 1 < world.numberOfLevels);
      }
    }
  }

  /// <summary>The advanced game's level finished screen: the level's stars and the run's time.</summary>
  public class LevelFinishedScreenAdvanced : LevelFinishedScreen {
    /// <summary>
    /// Each star is set by prepareForShowing from the matching field of the result.
    /// </summary>
    [SerializeField] Bindings.StarWithParticlesBinding star1, star2, star3, specialStar;
    [SerializeField] Text time;

    public override LevelFinishedScreenBase.Init createScreen(
      IObserver<ScreenEvent> events, WorldModel world, IGameSpecificConfig config, CyteRo analytics,
      Option<GameCoinsModel> coins
    ) => new Init(this, events, world.binding);

    public new class Init : LevelFinishedScreen.Init {
      readonly LevelFinishedScreenAdvanced backing;

      public Init(LevelFinishedScreenAdvanced backing, IObserver<ScreenEvent> events, WorldBinding world)
        : base(backing, events, world) {
        this.backing = backing;
      }

      /// <summary>A star won now animates, one won before shows at once, one never won is hidden.</summary>
      public override void prepareForShowing(
        LevelId levelId, LevelCompletedData data, Option<AdvancedLevelResult> advancedResult, bool firstTime
      ) {
        // The base sets the title and Next first; this override only adds the stars and the time.
        base.prepareForShowing(levelId, data, advancedResult, firstTime);
        // GOT_NOW plays the animation; any other state makes the star active only for GOT_BEFORE,
        // so NEVER_GOT hides it.
        void show(Bindings.StarWithParticlesBinding star, AdvancedLevelResult.StarState state) {
          if (state == AdvancedLevelResult.StarState.GOT_NOW) star.animate();
          else star.setActive(state == AdvancedLevelResult.StarState.GOT_BEFORE);
        }
        // A lost level has no result: no star shows.
        const AdvancedLevelResult.StarState never = AdvancedLevelResult.StarState.NEVER_GOT;
        // The default has all four stars NEVER_GOT and no new record.
        var r = advancedResult.getOrElse(new AdvancedLevelResult(never, never, never, never, false));
        show(backing.star1, r.star1);
        show(backing.star2, r.star2);
        show(backing.star3, r.star3);
        show(backing.specialStar, r.specialStar);
        // The time is read, with hundredths, from the level still held by PlayScreen.instance;
        // with no level it is empty.
        backing.time.text = PlayScreen.instance.fold("", l => timeFormat(l.levelPlayTime, true));
      }

      /// <summary>"m:ss", with hundredths when asked: 75.5 s → "1:15" or "1:15.50".</summary>
      public static string timeFormat(float seconds, bool withHundredths) {
        var t = System.TimeSpan.FromSeconds(seconds);
        // Minutes are the whole TotalMinutes and never roll into hours: 3725 s gives "62:05".
        var s = $"{(int) t.TotalMinutes}:{t.Seconds:00}";
        // Dividing milliseconds by 10 truncates: 999 ms gives ".99", 50 ms gives ".05".
        return withHundredths ? $"{s}.{t.Milliseconds / 10:00}" : s;
      }
    }
  }
}
