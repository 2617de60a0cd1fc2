/*
 * Provides a car selection screen variant whose factory builds its init object from only the
 * component, the canvas camera and the mouse position stream, ignoring the world model, config and
 * analytics arguments. The init reports the component's own GameObject as the screen's object.
 */
using UnityEngine;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Data;

using Assets.Code.Configuration;
using com.beltelor.ObroVia.Analytics;


namespace Code.Screens.Forwarded { 

    public class CarSelectScreenPony : CarSelectScreenBase {

        public override CarSelectScreenBase.Init createScreen(WorldModel world, IGameSpecificConfig config, CyteRo analytics, Camera canvasCamera, IRxVal<ScreenPosition> mouse) {
            return new Init(this, canvasCamera, mouse);
        }

        public class Init : CarSelectScreenBase.Init {
            readonly CarSelectScreenPony backing;
            public Init(CarSelectScreenPony backing, Camera canvasCamera, IRxVal<ScreenPosition> mouse) : base(backing, canvasCamera, mouse) {
                this.backing = backing;
            }
            public override GameObject gameObject => backing.gameObject;
        }
    }
}
