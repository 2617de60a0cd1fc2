/*
 * When fired, calls resetChase with the inspector-set duration on each level that
 * PlayScreen.instance yields.
 */
using Assets.Code.Screens;
using Code.events;
using UnityEngine;

namespace Assets.MiniScripts.CodeEvents
{
    public class CameraResetChaseEvent:CodeEvent
    {
        /// <summary>
        /// Stays zero unless set in the inspector.
        /// </summary>
        [SerializeField]
        float duration;
        public override void onEvent()
        {
            foreach (var level in PlayScreen.instance)
                level.resetChase(duration);
        }
    }
}
