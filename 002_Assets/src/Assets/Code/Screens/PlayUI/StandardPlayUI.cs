/*
 * Wires a play screen's inputs to a car: a go control, an optional back button and optional tilt
 * buttons. The component holds the scene references. Its nested Init turns presses into reactive
 * held states, combines them with the tilt output and writes each combination to the car input it
 * inherits. Go and tilt ignore input while the pause state is PAUSED. Init also sets up the health
 * bar, shows the back button and shifts the whole control group while a banner is shown.
 */
using System;
using Code;
using Code.events;
using InControl;
using JetBrains.Annotations;
using com.beltelor.LORVARELLib;
using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using com.beltelor.LORVARELLib.Functional;
using Assets.Code.Screens.Bindings;
using com.beltelor.ObroVia.Components.Controller;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Renderer = UnityEngine.Renderer;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Reactive;
using Logger = com.beltelor.LORVARELLib.Logger.Log;
using ObservableExts = com.beltelor.LORVARELLib.Extensions.ObservableExts;

namespace Assets.Code.Screens.PlayUI {
    public class StandardPlayUI : PlayUI {
        /// <summary>
        /// Moved as one block when the banner flag changes; the code-built variant uses its own
        /// root transform.
        /// </summary>
        [SerializeField, NotNull] private Transform uIPosition;
        [SerializeField, NotNull] private HealthBarBindingOption healthBar;
        [SerializeField, NotNull] private BackButtonBindingOption backButtonOpt;
        [SerializeField, NotNull, FormerlySerializedAs("goButton")]
        public UIDownUp goZone;
        [NotNull] public Image goButtonImage;
        [SerializeField] private DualButtonOption tiltButtons;
        /// <summary>
        /// Upward shift, in local units, applied while the banner flag is true.
        /// </summary>
        [SerializeField] private int bannerOffsetY = 75;

        /// <summary>The plain standard play UI, built in code: pause and go.</summary>
        public static StandardPlayUI create(Transform parent) {
            var ui = createPlain<StandardPlayUI>("StandardPlayUI", parent);
            ui.uIPosition = ui.transform;
            ui.healthBar = new HealthBarBindingOption();
            ui.backButtonOpt = new BackButtonBindingOption();
            ui.tiltButtons = new DualButtonOption();
            var go = ScreenViews.button(ui.transform, "Go", "Go");
            ui.goButtonImage = go.GetComponent<Image>();
            // The go zone added here is the touch target Init hands to its go button.
            ui.goZone = go.gameObject.AddComponent<UIDownUp>();
            return ui;
        }

        public class Init : PlayUI.Init {
            public readonly StandardPlayUI backing;
            protected readonly Option<DualButtonModule.Init> tiltInitOpt;
            protected readonly PlayUIButton go;

            public Init(StandardPlayUI backing, StandardPlayUIConstructorParams parameters) : base(
                backing, parameters.car, parameters.graphicStyleOpt, parameters.pausePanel
            ) {
                this.backing = backing;
                // Shared by go and tilt, so neither registers a press while paused.
                Fn<bool> notPaused = () => _pauseState.value != PauseState.PAUSED;
                go = new PlayUIButton(
                    backing, new[] { backing.goZone.gameObject },
                    new[] {
                        InputController.playerActions.rightTrigger, InputController.playerActions.a,
                        InputController.playerActions.upKey
                    },
                    isActive: notPaused
                );
                // Runs only when tilt buttons are configured; the left and right actions feed the
                // two sides.
                tiltInitOpt = backing.tiltButtons.value.map(module => new DualButtonModule.Init(
                    module, new[] { InputController.playerActions.left }, new[] { InputController.playerActions.right },
                    notPaused
                ));
                // The world's tilt controls colour, where used, tints the tilt buttons.
                foreach (var tiltInit in tiltInitOpt) if (parameters.selectedWorld.tiltControlsColorsBeingUsed)
                    tiltInit.backing.leftImage.color = tiltInit.backing.rightImage.color = parameters.selectedWorld.tiltControlsColor;
                // Go drives forward; the back button, where set, drives backward while held.
                IRxVal<bool> held(com.beltelor.LORVARELLib.Reactive.IObservable<Unit> down, com.beltelor.LORVARELLib.Reactive.IObservable<Unit> up) =>
                    down.map(_ => true).join(up.map(_ => false)).toRxVal(false);
                var goDown = held(go.onDown, go.onUp);
                // Without a back button, backward input is a constant false. With one, its down
                // and up also fire the binding's own pressed and released events.
                var backDown = backing.backButtonOpt.value.fold(RxVal.a(false), b => {
                    var button = b.backButton.button;
                    button.onDown.subscribe(_ => b.backButton.buttonPressed.invoke());
                    button.onUp.subscribe(_ => b.backButton.buttonReleased.invoke());
                    return held(button.onDown, button.onUp);
                });
                // Without tilt buttons, tilt stays at 0.
                var tilt = tiltInitOpt.map(i => i.outputRx).getOrElse(RxVal.a(0f));
                // The values are combined as ((go, back), tilt) and handed to setCarInput while
                // the component lives. For example, go held, back released and no tilt arrive as
                // ((true, false), 0).
                goDown.zip(backDown).zip(tilt).subscribeWhileAlive(backing, setCarInput);

                // A missing hp value disables the bar rather than leaving it uninitialised.
                foreach (var healthBar in backing.healthBar.value) {
                    if (parameters.hpOpt.isDefined) healthBar.init(parameters.hpOpt.get);
                    else healthBar.disable();
                }
                foreach (var backButton in backing.backButtonOpt.value) backButton.enable();
                // Above a banner the controls move up.
                var basePos = backing.uIPosition.localPosition;
                parameters.moveGUIUp.subscribeWhileAlive(backing, up =>
                    backing.uIPosition.localPosition = basePos + new Vector3(0, up ? backing.bannerOffsetY : 0, 0)
                );
            }

            /// <summary>
            /// Besides the base behaviour, hides the go image and switches the tilt buttons on or
            /// off.
            /// </summary>
            public override void setCarControlsActive(bool active) {
                base.setCarControlsActive(active);
                backing.goButtonImage.enabled = active;
                foreach (var tiltInit in tiltInitOpt) tiltInit.enableButtons(active);
            }

            private string initErrorMsg(string property) =>
                $"Initializing {nameof(StandardPlayUI)}({backing.name}) with {property}, " +
                $"but it is not defined!";
            
            /// <summary>
            /// Unpacks the nested tuple. Go and back pick the drive mode through BaseCar.driveMode,
            /// and tilt passes through unchanged.
            /// </summary>
            private void setCarInput(Tpl<Tpl<bool, bool>, float> input) =>
                carInput = new PlayScreen.CarInput(BaseCar.driveMode(input._1._1, input._1._2), input._2);
        }

        /// <summary>
        /// Bundles what Init needs; the subclasses' Init constructors take the same bundle.
        /// </summary>
        public struct StandardPlayUIConstructorParams {
            public readonly WorldBinding selectedWorld;
            public readonly IRxVal<bool> moveGUIUp;
            public readonly Option<IRxVal<uint>> hpOpt;
            public readonly BaseCar car;
            public readonly com.beltelor.ObroVia.unity_serialization.UnityOptionGraphicStyle graphicStyleOpt;
            public readonly PausePanelBinding pausePanel;
            
            public StandardPlayUIConstructorParams(
                WorldBinding selectedWorld, 
                IRxVal<bool> moveGUIUp, 
                Option<IRxVal<uint>> hpOpt, 
                BaseCar car, 
                com.beltelor.ObroVia.unity_serialization.UnityOptionGraphicStyle graphicStyleOpt,
                PausePanelBinding pausePanel
            ) {
                this.selectedWorld = selectedWorld;
                this.moveGUIUp = moveGUIUp;
                this.hpOpt = hpOpt;
                this.car = car;
                this.graphicStyleOpt = graphicStyleOpt;
                this.pausePanel = pausePanel;
            }
        }
    }
}
