/*
 * When fired, adds a random 2D force to a Rigidbody2D. It uses the inspector-set body if there is
 * one, otherwise one on this game object. If neither exists, it logs an error naming the object
 * and its parents.
 */
using AdvancedInspector;
using Code.events;
using UnityEngine;

namespace Assets.MiniScripts.CodeEvents
{
    class RandomForce : CodeEvent
    {
        [SerializeField]
        Vector2 from;

        [SerializeField]
        Vector2 to;

        [SerializeField, Help(HelpType.INFO, "If not set, will use this game object Rigidbody2D to apply force.")]
        Rigidbody2D forceToApply;

        public override void onEvent()
        {
            if (CheckIfApplyFore(forceToApply)) return;
            var rb = gameObject.GetComponent<Rigidbody2D>();
            if (CheckIfApplyFore(rb)) return;

            Debug.LogError("No RigidBody2D found on object: \n" + GetRecursiveNameOfGameObject(gameObject) + ".");
        }

        /// <summary>
        /// Unity's bool conversion is false for null or destroyed objects, so force is applied and
        /// true returned only for a live body.
        /// </summary>
        bool CheckIfApplyFore(Rigidbody2D rb)
        {
            if (rb)
            {
                rb.AddForce(RandomForceToBody(from, to));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each axis is drawn separately, e.g. from (0,5) to (10,5) gives x in 0..10 and y always
        /// 5.
        /// </summary>
        Vector2 RandomForceToBody(Vector2 from, Vector2 to)
        => new Vector2(Random.Range(from.x, to.x), Random.Range(from.y, to.y));


        /// <summary>
        /// Walks up the parents, e.g. "Wheel &lt;- Car &lt;- Level".
        /// </summary>
        string GetRecursiveNameOfGameObject(GameObject go)
            => go.name + (go.transform.parent ? " <- " + GetRecursiveNameOfGameObject(go.transform.parent.gameObject) : "");
    }
}
