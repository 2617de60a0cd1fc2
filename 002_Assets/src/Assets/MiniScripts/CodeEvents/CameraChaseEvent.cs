/*
 * When fired, passes transformToChase, duration and zoom to setChase on each value yielded by
 * PlayScreen.instance.
 */
using Assets.Code.Screens;
using Code.events;
using UnityEngine;

namespace Assets.MiniScripts.CodeEvents {
    public class CameraChaseEvent : CodeEvent {
        [SerializeField] private Transform transformToChase;
        [SerializeField] private float duration;
        [SerializeField] private float zoom = -40f;

        public override void onEvent() {
            foreach (var instance in PlayScreen.instance) {
                instance.setChase(transformToChase, duration, zoom);
            }
        }
    }
}
