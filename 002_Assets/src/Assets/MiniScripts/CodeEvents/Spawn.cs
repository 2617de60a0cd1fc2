using AdvancedInspector;
using Code.events;
using UnityEngine;

namespace Assets.MiniScripts.CodeEvents
{
    /// <summary>
    /// Spawns copies of a single prefab, with optional parenting and uniform scale.
    /// </summary>
    class Spawn : CodeEvent
    {
        [SerializeField] GameObject toSpawn;
        [SerializeField] int counToSpawnFrom = 1;
        [SerializeField] int counToSpawnTo = 1;
        [SerializeField] bool scaleSpawnedObject;
        [SerializeField,InspectAttribute("ScaleObject")] float scaleTo = 1;
        [SerializeField]
        bool inObject;

        [SerializeField, Help(HelpType.INFO, "If position is not set it will spawn on object pivot.")]
        Transform position;

        public override void onEvent()
        {
            // The integer Range excludes its upper end and is redrawn on every pass; equal bounds
            // return that value.
            for (int i = 0; i < Random.Range(counToSpawnFrom, counToSpawnTo); i++)
            {
                var spawnedObject = Instantiate(toSpawn, position == null ? gameObject.transform.position : position.position, Quaternion.identity) as GameObject;

                if (inObject)
                    spawnedObject.transform.parent = gameObject.transform;

                if (scaleSpawnedObject)
                    spawnedObject.transform.localScale = new Vector3(scaleTo, scaleTo, scaleTo);
            }
        }

        bool ScaleObject() => scaleSpawnedObject;
    }
}
