/*
 * Widens a trail as the object speeds up, easing both trail widths each frame toward a size
 * between trailWidthRange.min and max.
 */
using AdvancedInspector;
using UnityEngine;

namespace Assets.Code.Pony
{
  public class PonyTrailSizer : MonoBehaviour
  {
    public TrailRenderer trail;
    public RangeFloat trailWidthRange;
    public float maxMoveSpeed;
    public float changeSpeed;

    private Vector3 lastPos;

    public void OnEnable()
    {
      // Resetting lastPos here keeps a jump made while disabled from counting as speed.
      lastPos = transform.position;
      trail.startWidth = trailWidthRange.min;
    }

    public void OnDisable()
    {
      trail.startWidth = trailWidthRange.min;
    }

    public void LateUpdate()
    {
      // Skips frames with no elapsed time, which would divide by zero below.
      if (Mathf.Approximately(Time.deltaTime, 0)) return;

      var pos = transform.position;
      var moveSpeed = (pos - lastPos).magnitude/Time.deltaTime;
      lastPos = pos;

      var oldWidth = trail.startWidth;
      // Lerp clamps speed above maxMoveSpeed to the max width. With min 0.1, max 0.5, maxMoveSpeed
      // 10 and speed 5, the target is 0.3; with deltaTime 0.02 and changeSpeed 5, a width of 0.1
      // moves to 0.12.
      trail.startWidth = trail.endWidth = Mathf.Lerp(oldWidth,
        Mathf.Lerp(trailWidthRange.min, trailWidthRange.max, moveSpeed/maxMoveSpeed),
        Time.deltaTime*changeSpeed);
    }
  }
}
