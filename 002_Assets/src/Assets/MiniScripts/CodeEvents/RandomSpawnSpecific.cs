/*
 * When fired, picks one SpecifiedObject entry at random, then one prefab from that entry. It
 * instantiates that prefab a random number of times with no rotation, at the entry's position or
 * this object's pivot. Each copy is optionally parented to this object. Every entry carries its
 * own prefabs, count range, parenting flag and position.
 */
using System;
using AdvancedInspector;
using Code.events;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.MiniScripts.CodeEvents
{
    class RandomSpawnSpecific : CodeEvent
    {
        [Serializable]
        struct SpecifiedObject
        {
            public GameObject[] toSpawn;
            /// <summary>
            /// These counts have no initializer and start at zero, so an entry left at 0 and 0
            /// spawns nothing.
            /// </summary>
            public int counToSpawnFrom;
            public int counToSpawnTo;
            public bool inObject;

            [Help(HelpType.INFO, "If position is not set it will spawn on object pivot.")]
            public Transform position;
        }

        [SerializeField] SpecifiedObject[] objects;

        public override void onEvent()
        {
            var obj = objects[Random.Range(0, objects.Length)];
            // The prefab is drawn once per event, so every copy in this event is the same prefab.
            var go = obj.toSpawn[Random.Range(0, obj.toSpawn.Length)];
            // The count is drawn once, from counToSpawnFrom to counToSpawnTo inclusive.
            for (int i = 0, count = Random.Range(obj.counToSpawnFrom, obj.counToSpawnTo + 1); i < count; i++)
            {
                var spawnedObject = Instantiate(go, obj.position == null ? gameObject.transform.position : obj.position.position, Quaternion.identity);

                if (obj.inObject)
                    spawnedObject.transform.parent = gameObject.transform;
            }
        }
    }
}
