/*
 * When fired, instantiates the single toSpawn prefab a random number of times with no rotation.
 * Copies go at the given transform's position, or this object's pivot when none is set. Each copy
 * is optionally parented to this object and scaled uniformly to scaleTo.
 */
using AdvancedInspector;
using Code.events;
using UnityEngine;

namespace Assets.MiniScripts.CodeEvents
{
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
            // The count is drawn once, from counToSpawnFrom to counToSpawnTo inclusive.
            for (int i = 0, count = Random.Range(counToSpawnFrom, counToSpawnTo + 1); i < count; i++)
            {
                var spawnedObject = Instantiate(toSpawn, position == null ? gameObject.transform.position : position.position, Quaternion.identity);

                if (inObject)
                    spawnedObject.transform.parent = gameObject.transform;

                if (scaleSpawnedObject)
                    spawnedObject.transform.localScale = new Vector3(scaleTo, scaleTo, scaleTo);
            }
        }

        /// <summary>
        /// Named in the InspectAttribute on scaleTo, tying that field to scaleSpawnedObject.
        /// </summary>
        bool ScaleObject() => scaleSpawnedObject;
    }
}
