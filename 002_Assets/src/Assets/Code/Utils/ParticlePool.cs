/*
 * Keeps one GameObjectPool per particle prefab, built on the first borrow and reused afterwards
 * for the life of the app. Each new instance is a copy of the prefab that is kept across scene
 * loads.
 */
using System.Collections.Generic;
using Assets.Code.Utils;
using Smooth.Dispose;
using UnityEngine;

namespace Assets.Code.Utils {
    static class ParticlePool {
        /// <summary>
        /// Pools are keyed by prefab, so different prefabs never share pooled instances.
        /// </summary>
        static readonly Dictionary<PooledParticles, GameObjectPool<PooledParticles>> dict =
            new Dictionary<PooledParticles, GameObjectPool<PooledParticles>>();

        public static Disposable<PooledParticles> borrow(PooledParticles prefab) {
            GameObjectPool<PooledParticles> pool;
            if (!dict.TryGetValue(prefab, out pool)) {
                pool = GameObjectPool.a(new GameObjectPool.Init<PooledParticles>(
                    "Particle pool", () => {
                        var o = Object.Instantiate(prefab);
                        Object.DontDestroyOnLoad(o.gameObject);
                        return o;
                    }
                ));
                dict[prefab] = pool;
            }
            return pool.BorrowDisposable();
        }
    }
}
