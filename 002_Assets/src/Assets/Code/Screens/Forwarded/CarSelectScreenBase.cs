/*
 * Base for a car-selection screen: a Unity component holds a carousel and a controller-scrolling
 * component, and subclasses build a nested Init object through createScreen. Init turns left and
 * right controller triggers into carousel page turns. It allows that scrolling only while its
 * enabled flag is set and more than one page exists. Disposing Init disposes the scrolling handler
 * and the subscription it tracks.
 */
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using Assets.Code.UI;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.Forwarded
{
    public abstract class CarSelectScreenBase : ScreenBehaviour
    {
        [SerializeField, NotNull] protected Carousel carousel;
        [SerializeField, NotNull] protected ControllerScrolling controllerScrolling;

        public abstract Init createScreen(
            WorldModel world, IGameSpecificConfig config, CyteRo analytics,
            Camera canvasCamera, IRxVal<ScreenPosition> mouse
        );

        public abstract class Init : DefaultScreen, IUsableScreen
        {
            protected readonly DisposableTracker tracker = new DisposableTracker();
            protected readonly Subject<CarsSkinModel> _carClick = new Subject<CarsSkinModel>();

            public void Dispose() => tracker.Dispose();

            public IObservable<CarsSkinModel> carClick => _carClick;

            protected CarSelectScreenBase backing;

            protected Carousel carousel => backing.carousel;
            /// <summary>
            /// Starts at 1, so scrolling stays off until a subclass raises the count above 1.
            /// </summary>
            protected readonly IRxRef<int> pageCount = RxRef.a(1);
            private readonly IRxRef<bool> enabled = RxRef.a(false);

            protected Init(
                CarSelectScreenBase backing, Camera canvasCamera,
                IRxVal<ScreenPosition> mouse
            ) : base(ScreensEnum.CarSelect, null)
            {
                this.backing = backing;
                var controllerScrolling = new ControllerScrolling.Init(backing.controllerScrolling, canvasCamera, mouse, (trigger, amount) =>
                {
                    // Triggers that arrive while the carousel is still moving are dropped, so a
                    // new page turn never starts mid-animation. The amount argument is not used.
                    if (carousel.isMoving) return;
                    if (trigger == InputController.Trigger.Left) carousel.prevPage();
                    else if (trigger == InputController.Trigger.Right) carousel.nextPage();
                });
                var subs = enabled.zip(pageCount)
                                  .subscribe(t =>
                                  {
                                      // For example, enabled true with pageCount 3 gives true,
                                      // while pageCount 1 keeps scrolling off even on an active
                                      // screen.
                                      var b = t._1 && t._2 > 1;
                                      controllerScrolling.setEnabled(b);
                                  });

                // Both are tracked here, so Dispose releases them together.
                tracker.track(controllerScrolling);
                tracker.track(subs);
            }

            public override void onBecomeActive()
            {
                base.onBecomeActive();
                // Setting the flag feeds the subscription above, which re-evaluates whether
                // scrolling is allowed.
                enabled.value = true;
            }

            public override void disable()
            {
                enabled.value = false;
                base.disable();
            }
        }
    }
}
