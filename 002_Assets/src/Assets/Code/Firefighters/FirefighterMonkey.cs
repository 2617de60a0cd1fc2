/*
 * Moves a firefighter along x with forces on its body through three states. While RUNNING it
 * pushes right with the cannon off; once the cannon has a target after half a second, it becomes
 * ACTIVE, sprays, and closes in to walkDistanceFromFire before braking. Losing or switching the
 * target, or running past activeTime, turns it to RETURNING: it flips horizontally, changes layer
 * and pushes left with the cannon off. Start hands the body to the cannon, which needs that before
 * it can track targets.
 */
using UnityEngine;

namespace Assets.Code.Firefighters {
  class FirefighterMonkey : MonoBehaviour {
    public float maxSpeed = 20f;
    public float force = 10f;
    public float activeTime = 5f;
    public float brakeRatio = 1f;
    public float walkDistanceFromFire = 17f;

    public Rigidbody2D body;
    public FirefighterCannon cannon;

    private enum State {
      RUNNING, ACTIVE, RETURNING,
    }
    /// <summary>
    /// States only move forward; nothing here ever returns to RUNNING.
    /// </summary>
    private State curState = State.RUNNING;
    private float timeElapsed;
    /// <summary>
    /// The target seen when ACTIVE began; a different target later counts as losing it.
    /// </summary>
    private Collider2D cannonTarget;

    internal void Start() {
      cannon.init(body);
    }

    private void changeState(State nextState) {
      // Entry actions such as the flip run only on a real change, so repeated RETURNING requests
      // do not flip the sprite back.
      if (nextState == curState) return;
      curState = nextState;
      switch (nextState) {
        case State.RUNNING:
          break;
        case State.ACTIVE:
          cannonTarget = cannon.activeTarget;
          break;
        case State.RETURNING:
          var tmpScale = this.transform.localScale;
          tmpScale.x *= -1;
          this.transform.localScale = tmpScale;
          gameObject.setLayerRecursively((int)SRLayers.Enemy);
          break;
      }
    }

    internal void FixedUpdate() {
      timeElapsed += Time.fixedDeltaTime;

      // Checked before the state branches, so the time limit ends any state in the same step.
      if (timeElapsed > activeTime) {
        changeState(State.RETURNING);
      }

      if (curState == State.RUNNING) {
        goForward();
        // For the first half second a target is ignored and the monkey keeps running.
        if (cannon.activeTarget && timeElapsed > 0.5f) {
          changeState(State.ACTIVE);
        }
        cannon.enableCannon(false);
      } else if (curState == State.ACTIVE) {
        cannon.enableCannon(true);
        // Once its first fire is out the cannon may move on to another, but the monkey leaves
        // instead of fighting it.
        if (!cannon.activeTarget || cannon.activeTarget != cannonTarget) {
          changeState(State.RETURNING);
        }
        else {
          // Closes in while the fire is more than walkDistanceFromFire ahead: fire at x 30, monkey
          // at x 10 gives 20 > 17, so it keeps walking.
          if (cannon.activeTarget.transform.position.x - transform.position.x > walkDistanceFromFire) {
            goForward();
          }
          else {
            stop();
          }
        }
      } else if (curState == State.RETURNING) {
        cannon.enableCannon(false);
        // Speed is capped by only adding force while below it; the force is not limited to reach
        // the cap exactly.
        if (body.velocity.x > -maxSpeed) {
          body.AddForce(new Vector2(-force, 0f));
        }
      }
    }

    void stop() {
      // Force against current x velocity; with brakeRatio 1 it pushes back in proportion to the
      // speed.
      body.AddForce(new Vector2(-body.velocity.x * brakeRatio, 0f));
    }

    void goForward() {
      if (body.velocity.x < maxSpeed) {
        body.AddForce(new Vector2(force, 0f));
      }
    }
  }
}
