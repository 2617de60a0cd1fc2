/*
 * When fired, passes the inspector-set rotation, duration and DOTween ease to setRotationOffset on
 * each level that PlayScreen.instance yields. Duration defaults to one second and the ease to
 * linear.
 */
using Assets.Code.Screens;
using Code.events;
using DG.Tweening;
using UnityEngine;

namespace Assets.MiniScripts.CodeEvents
{
    class CameraRotationOffsetOverTime: CodeEvent
    {
        [SerializeField] Vector3 rotation;
        [SerializeField] float duration=1f;
        [SerializeField] Ease easeType = Ease.Linear;
        public override void onEvent()
        {
            foreach (var level in PlayScreen.instance)
                level.setRotationOffset(rotation,duration,easeType);
        }
    }
}
