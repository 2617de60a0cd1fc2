/*
 * When fired, picks one prefab at random from toSpawn and instantiates it a random number of
 * times, with no rotation. Copies go at the given transform's position, or at this object's pivot
 * when none is set. Each copy can be parented to this object and given a uniform scale.
 */
using AdvancedInspector;
using Code.events;
using UnityEngine;

namespace Assets.MiniScripts.CodeEvents
{
    class RandomSpawn : CodeEvent
    {
        [SerializeField] GameObject[] toSpawn;
        [SerializeField] int counToSpawnFrom = 1;
        [SerializeField] int counToSpawnTo = 1;
        [SerializeField] bool scaleSpawnedObject;
        [SerializeField, InspectAttribute("ScaleObject")] float scaleTo = 1;
        [SerializeField]
        bool inObject;

        [SerializeField, Help(HelpType.INFO, "If position is not set it will spawn on object pivot.")]
        Transform position;

        public override void onEvent()
        {
            // Int Random.Range excludes its upper bound, so any index from 0 to Length-1 can be
            // picked. The same prefab is used for every copy.
            var go = toSpawn[Random.Range(0, toSpawn.Length)];
            // The count is drawn once, from counToSpawnFrom to counToSpawnTo inclusive; with the
            // default 1 and 1 exactly one copy spawns.
            for (int i = 0, count = Random.Range(counToSpawnFrom, counToSpawnTo + 1); i < count; i++)
            {
                var spawnedObject = Instantiate(go, position == null ? gameObject.transform.position : position.position, Quaternion.identity);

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
