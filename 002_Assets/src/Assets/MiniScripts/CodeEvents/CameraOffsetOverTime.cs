/*
 * When fired, gives each level that PlayScreen.instance yields a new CameraOffsetData built from
 * the inspector's offset and duration. The struct only pairs those two values.
 */
using Assets.Code.Screens;
using Code.events;
using UnityEngine;

namespace Assets.MiniScripts.CodeEvents
{
    class MoveCameraOffsetOverTime:CodeEvent
    {
        [SerializeField] Vector3 offset;
        /// <summary>
        /// Defaults to one second unless changed in the inspector.
        /// </summary>
        [SerializeField] float duration=1f;
        public override void onEvent()
        {
            foreach (var level in PlayScreen.instance)
                level.customCameraOffset = new CameraOffsetData(offset, duration);
        }
    }

    public struct CameraOffsetData
    {
        public Vector3 offset;
        public float duration;
        public CameraOffsetData(Vector3 offset, float duration)
        {
            this.offset = offset;
            this.duration = duration;
        }
    }
}
