/*
 * Coroutine helper that gradually slows the horizontal motion of a 2D body, one physics step at a
 * time.
 */
using UnityEngine;
using System.Collections;

public class RigidBody2DUtils {

    /// <summary>
    /// Caps horizontal speed to fall linearly to zero over breakingDuration, keeping the direction
    /// and the vertical velocity. A duration of zero or less stops it at once.
    /// </summary>
    public static IEnumerator breakRoutineV2(Rigidbody2D body, float breakingDuration) {
        var waitFixed = new WaitForFixedUpdate();
        yield return waitFixed;
        var startTime = Time.time;
        var breakTime = startTime + breakingDuration;

        var startVelocityX = Mathf.Abs(body.velocity.x);

        while(Time.time < breakTime) {
            // The ends are swapped, so the value is 1 at the start and 0 at breakTime. Example:
            // halfway through, a start speed of 10 is capped at 5.
            var velocityPortion = Mathf.InverseLerp(breakTime, startTime, Time.time);
            var targetVelocityX = startVelocityX * velocityPortion;

            var velocityX = Mathf.Abs(body.velocity.x);
            if(velocityX > targetVelocityX) {
                body.velocity = new Vector2(Mathf.Sign(body.velocity.x) * targetVelocityX, body.velocity.y);
            }

            yield return waitFixed;
        }
        body.velocity = new Vector2(0, body.velocity.y);
    }
}
