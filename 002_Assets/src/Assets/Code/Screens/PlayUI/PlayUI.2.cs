using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Cars;
using Assets.Code.Models;
using Assets.Code.Screens.Bindings;
using Assets.Code.Sounds;
using Assets.Code.Utils;
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.ObroVia.unity_serialization;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using DG.Tweening;
using InControl;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using F = com.beltelor.LORVARELLib.Functional.F;
using Log = com.beltelor.LORVARELLib.Logger.Log;
using Unit = com.beltelor.LORVARELLib.Functional.Unit;

namespace Assets.Code.Screens.PlayUI {
  public class PlayUI : MonoBehaviour {
    [SerializeField, NotNull] private TricksBindingOption tricksBindingOpt;
    [SerializeField, NotNull] private UIClickForwarder pauseButton;
    [SerializeField, NotNull] private Image[] controllerImages;

    public class Init {
      public readonly PlayUI backing;
      public PlayUIButton restart { get; private set; }
      protected PlayUIButton _home;
      public PlayUIButton home => _home;
      protected PlayUIButton pausePlayUIButton;

      /// <summary>
      /// The pause state is static, so it is shared by every Init instance and survives a new
      /// screen; a screen built while another left it PAUSED starts paused.
      /// </summary>
      protected static readonly RxRef<PauseState> _pauseState = new RxRef<PauseState>(PauseState.PLAYING);
      public IRxVal<PauseState> pauseState => _pauseState;

      public PlayScreen.CarInput carInput = new PlayScreen.CarInput(BaseCar.DriveMode.Nothing, 0);
      /// <summary>
      /// Starts inactive; pause() and resume() switch it so game time stops only while the pause
      /// panel is shown.
      /// </summary>
      private readonly TimeScaleMultiplier stopTime = TimeScaleMultiplier.a(active: false);
      private readonly PausePanelBinding pausePanel;

      public Init(
        PlayUI backing, BaseCar car, UnityOptionGraphicStyle graphicStyleOpt, PausePanelBinding pausePanel
      ) {
        this.backing = backing;
        this.pausePanel = pausePanel;
        // The panel starts hidden so the first togglePause() from PLAYING is the one that shows
        // it.
        pausePanel.gameObject.SetActive(false);

        restart = new PlayUIButton(backing, new[] { pausePanel.restart.gameObject }, new[] { InputController.playerActions.reset });
        pausePlayUIButton = new PlayUIButton(backing, new[] { backing.pauseButton.gameObject }, new[] { InputController.playerActions.back, InputController.playerActions.start});
        pausePlayUIButton.onClick.subscribe(_ => togglePause());
        _home = new PlayUIButton(
          backing, new[] { pausePanel.home.gameObject }, new List<PlayerAction>()
        );
        // Closing, resuming, restarting and going home all resume first, so time is running again
        // before restart or home act; when the close button is absent only the other three are
        // joined.
        ObservableOps.joinAll(
          pausePanel.close.value.fold<IObservable<Unit>>(() => Observable<Unit>.empty, close => close.onClick),
          new[] { pausePanel.resume.onClick, restart.onClick, home.onClick }
        )
        .subscribe(_ => resume());

        // Runs once if the tricks binding is set and not at all otherwise.
        foreach (var tricks in backing.tricksBindingOpt.value) {
          // Without a graphic style the whole tricks container is hidden and no flip or wheelie
          // handlers are attached.
          if (graphicStyleOpt.value.isDefined) {
            var tricksGraphicsStyle = graphicStyleOpt.value.get;

            styleGameObjectWithGradientAndOutline(
              tricks.backFlipAnim.iconAnim.gameObject, tricksGraphicsStyle
            );
            styleGameObjectWithGradientAndOutline(
              tricks.backFlipAnim.textGraphic.gameObject, tricksGraphicsStyle
            );
            styleGameObjectWithGradientAndOutline(
              tricks.frontFlipAnim.iconAnim.gameObject, tricksGraphicsStyle
            );
            styleGameObjectWithGradientAndOutline(
              tricks.frontFlipAnim.textGraphic.gameObject, tricksGraphicsStyle
            );
            styleGameObjectWithGradientAndOutline(
              tricks.wheelieAnim.gameObject, tricksGraphicsStyle
            );

            // Only wheeled cars report flips and wheelies; for any other car the styled trick
            // graphics stay idle.
            foreach (var carWithWheels in F.opt(car as BaseCarWithWheels)) {
              carWithWheels.flipPerformed.subscribe(
                t => {
                  // The first tuple element tells a back flip (true) from a front flip (false).
                  var isBackFlip = t._1;
                  if (isBackFlip) {
                    tricks.backFlipAnim.runAnimations();
                    tricks.backFlipSound.playIfSet();
                  } else {
                    tricks.frontFlipAnim.runAnimations();
                    tricks.frontFlipSound.playIfSet();
                  }
                }
              );
              // Either wheelie direction shows the same animation; any other state hides it, so
              // leaving a wheelie stops the display.
              carWithWheels.wheelieState.subscribe(state => {
                if (state == BaseCar.WheelieState.BACK || state == BaseCar.WheelieState.FRONT) {
                  tricks.wheelieAnim.gameObject.SetActive(true);
                  // DORestart replays the tween from the start each time a new wheelie begins.
                  tricks.wheelieAnim.DORestart();
                  tricks.wheelieSound.playIfSet();
                } else {
                  tricks.wheelieAnim.gameObject.SetActive(false);
                }
              });
            }
          } else {
            tricks.container.SetActive(false);
          }
        }
      }

      public virtual void setCarControlsActive(bool active) {
        foreach (var image in backing.controllerImages) {
          image.enabled = active;
        }
      }

      private static void styleGameObjectWithGradientAndOutline(
        GameObject go, GraphicStyle tricksGraphicsStyle
      ) {
        var gradient = go.EnsureComponent<GradientMultiply>();
        gradient.topColor = tricksGraphicsStyle.graphicColor;
        gradient.bottomColor = tricksGraphicsStyle.gradientColor;

        var outline = go.EnsureComponent<SuperOutline>();
        // Twenty outline copies offset by up to 5 units give a thick outline around each trick
        // graphic.
        outline.effectDistance = new Vector2(5, 5);
        outline.count = 20;
        outline.effectColor = tricksGraphicsStyle.outlineColor; 
      }

      public virtual bool handleBack() => true;

      public virtual void completedLevel(float totalTime) { }

      /// <summary>
      /// Does nothing for any state other than PLAYING or PAUSED.
      /// </summary>
      void togglePause() {
        if (_pauseState.value == PauseState.PAUSED) {
          resume();
        }
        else if (_pauseState.value == PauseState.PLAYING) {
          pause();
        }
      }

      /// <summary>
      /// The state guard makes repeated calls harmless, so a second pause cannot re-activate an
      /// already shown panel.
      /// </summary>
      void pause() {
        if (_pauseState.value == PauseState.PLAYING) {
          _pauseState.value = PauseState.PAUSED;
          stopTime.active   = true;
          pausePanel.gameObject.SetActive(true);
        }
      }

      /// <summary>
      /// Protected so subclasses can resume; the guard makes it a no-op when not paused, which lets
      /// every pause-panel button call it unconditionally.
      /// </summary>
      protected void resume() {
        if (_pauseState.value == PauseState.PAUSED) {
          _pauseState.value = PauseState.PLAYING;
          stopTime.active   = false;
          pausePanel.gameObject.SetActive(false);
        }
      }
    }

    /// <summary>
    /// Merges pointer input on the given UI objects with controller input into one set of up, down
    /// and click streams.
    /// </summary>
    public class PlayUIButton {
      public readonly IObservable<Unit> onUp, onDown, onClick;
      public ICollection<PlayerAction> actions;

      private readonly ImmutableList<Option<UIDownScale>> uiDownScales;
      private readonly ImmutableList<Option<UIRotation>> uiRotations;

      public PlayUIButton(
        MonoBehaviour mono,
        ICollection<GameObject> objects,
        ICollection<PlayerAction> actions,
        ICollection<Fn<bool>> others = null,
        Fn<bool> isActive = null
      ) {
        this.actions = actions;
        // With no isActive given the button always polls controller input.
        isActive = isActive ?? (() => true);
        others   = others ?? ImmutableList<Fn<bool>>.Empty;

        var onControllerUp   = new Subject<Unit>();
        var onControllerDown = new Subject<Unit>();

        var downs = objects.Select(go => go.EnsureComponent<UIDownUpForwarder>().onDown).ToList();
        var onObjectDown = downs.joinAll();

        var ups = objects.Select(go => go.EnsureComponent<UIDownUpForwarder>().onUp).ToList();
        var onObjectUp   = ups.joinAll();

        var clicks   = objects.Select(go => go.EnsureComponent<UIClickForwarder>().onClick).ToList();
        var onObjectClick = clicks.joinAll();

        // One entry per object, empty where the component is missing, so simulateUITouch can skip
        // those objects.
        uiDownScales = objects.Select(go => F.opt(go.GetComponent<UIDownScale>())).ToImmutableList();
        uiRotations = objects.Select(go => F.opt(go.GetComponent<UIRotation>())).ToImmutableList();

        onUp     = onObjectUp.join(onControllerUp);
        onDown   = onObjectDown.join(onControllerDown);
        // A controller release counts as a click, so a press and release on the controller fires
        // onClick once, on the release.
        onClick  = onObjectClick.join(onControllerUp);

        // Tracks the controller edge so down and up fire only on change, not every frame a key is
        // held.
        var isDown = false;
        mono.EveryFrame(
          () => {
            // While inactive the held state is frozen; releasing during that time raises no up
            // event until polling resumes.
            if (!isActive()) return true;

            // Pressed if any bound player action or any extra predicate is held.
            var down =
              this.actions.Any(a => a) ||
              others.Any(a => a());
            if (down) {
              if (!isDown) {
                onControllerDown.push(F.unit);
                isDown = true;
                simulateUITouch(isDown);
              }
            }
            else {
              if (isDown) {
                onControllerUp.push(F.unit);
                isDown = false;
                simulateUITouch(isDown);
              }
            }

            // Returning true keeps the per-frame callback registered for the life of the
            // MonoBehaviour.
            return true;
          }
        );
      }

      /// <summary>
      /// Drives the same press scaling and rotation a real touch would, skipping components that
      /// are disabled or inactive.
      /// </summary>
      private void simulateUITouch(bool isDown) {
        foreach (var uiDownScaleOpt in uiDownScales) {
          foreach (var uiDownScale in uiDownScaleOpt) {
            if (uiDownScale.isActiveAndEnabled)
              if (isDown) uiDownScale.pointerDown();
              else uiDownScale.pointerUp();
          }
        }
        foreach (var uiRotationOpt in uiRotations) {
          foreach (var uiRotation in uiRotationOpt) {
            if (uiRotation.isActiveAndEnabled)
              uiRotation.rotate = isDown;
          }
        }
      }
    }

    public enum PauseState : byte {
      PLAYING,
      PAUSED
    }
  }
}
