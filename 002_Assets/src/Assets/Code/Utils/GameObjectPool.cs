/*
 * Builds GameObjectPool<T> instances from an Init description: a name, a factory, optional wake-up
 * and sleep callbacks, scene-load persistence and a parent. The two factory methods differ only in
 * how a pooled item maps to its GameObject. A GameObject maps to itself, and a component maps to
 * the object it sits on.
 */
using System;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using AnyExts = com.beltelor.LORVARELLib.Extensions.AnyExts;

namespace Assets.Code.Utils {
    public static class GameObjectPool {
        public struct Init<T> {
            public readonly string name;
            public readonly Fn<T> create;
            public readonly Option<Act<T>> wakeUp, sleep;
            public readonly bool dontDestroyOnLoad;
            public readonly Transform parent;

            public Init(
                string name, Fn<T> create, Act<T> wakeUp = null, Act<T> sleep = null,
                bool dontDestroyOnLoad = true, Transform parent = null
            ) {
                this.name = name;
                this.create = create;
                // The callbacks are kept as Option values built by AnyExts.opt.
                this.wakeUp = AnyExts.opt(wakeUp); this.sleep = AnyExts.opt(sleep);
                this.dontDestroyOnLoad = dontDestroyOnLoad;
                this.parent = parent;
            }
        }

        public static GameObjectPool<GameObject> a(Init<GameObject> init) =>
            new GameObjectPool<GameObject>(init, b => b);

        public static GameObjectPool<A> a<A>(Init<A> init) where A : Component =>
            new GameObjectPool<A>(init, b => b.gameObject);
    }
}
