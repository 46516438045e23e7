// Stand-in for PoolManager (PathologicalGames): named spawn pools that reuse despawned instances.
// A pool asked by name for a prefab it has not got loads Resources/<resourceFolder>/<name>, and when
// there is no such file it uses a GameObject carrying the component of that name. A spawned or
// despawned instance's scripts get the pool's messages, with the pool as argument (see SpawnMessages).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
        static PoolManager() { EngineLoop.ResetHooks += () => Pools.Clear(); }
    }

    public class SpawnPoolsDict : Dictionary<string, SpawnPool> { }

    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;
        public bool cullDespawned;
        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();
        public PrefabPool() { }
        public PrefabPool(Transform prefab) { this.prefab = prefab; }
    }

    public sealed class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        /// <summary>Where, under Resources, this pool finds the prefabs it is asked for by name.</summary>
        public string resourceFolder = "";
        public Dictionary<string, PrefabPool> prefabPools { get; } = new Dictionary<string, PrefabPool>();

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName))
                poolName = name.EndsWith("Pool") && name.Length > 4 ? name.Substring(0, name.Length - 4) : name;
            PoolManager.Pools[poolName] = this;
        }

        void OnDestroy()
        {
            if (PoolManager.Pools.TryGetValue(poolName, out var p) && p == this) PoolManager.Pools.Remove(poolName);
        }

        public PrefabPool CreatePrefabPool(PrefabPool prefabPool)
        {
            prefabPools[prefabPool.prefab.name] = prefabPool;
            return prefabPool;
        }

        public Transform Spawn(string prefabName)
        {
            if (!prefabPools.TryGetValue(prefabName, out var pool))
            {
                var prefab = Resources.Load<GameObject>((resourceFolder.Length > 0 ? resourceFolder + "/" : "") + prefabName);
                if (prefab == null)
                {
                    var type = AssetLoader.FindType(prefabName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type)) throw new KeyNotFoundException("No prefab " + prefabName + " in pool " + poolName);
                    prefab = new GameObject(prefabName, true);
                    prefab.AddComponent(type);
                    Serialized.FillDefaults(prefab.GetComponent(type));
                }
                pool = CreatePrefabPool(new PrefabPool(prefab.transform));
            }
            return Spawn(pool);
        }

        public Transform Spawn(Transform prefab)
        {
            if (!prefabPools.TryGetValue(prefab.name, out var pool)) pool = CreatePrefabPool(new PrefabPool(prefab));
            return Spawn(pool);
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            var t = Spawn(prefab);
            t.position = pos;
            t.rotation = rot;
            return t;
        }

        Transform Spawn(PrefabPool pool)
        {
            pool.despawned.RemoveAll(x => x == null);
            Transform inst;
            if (pool.despawned.Count > 0)
            {
                inst = pool.despawned[0];
                pool.despawned.RemoveAt(0);
                inst.SetParent(transform);
                inst.gameObject.SetActive(true);
            }
            else
            {
                var go = Instantiate(pool.prefab.gameObject);
                go.name = pool.prefab.name + (pool.spawned.Count + 1).ToString("000");
                go.transform.SetParent(transform);
                go.SetActive(true);
                inst = go.transform;
            }
            pool.spawned.Add(inst);
            Broadcast(inst, SpawnMessages);
            return inst;
        }

        /// <summary>
        /// Sent to an instance's scripts when it is spawned: OnSpawned, and the names the game's pooled
        /// objects take it under (ResetSpawnObject for effects, Despawn for a ki blast arming its
        /// lifetime, Pool for a beam keeping its pool).
        /// </summary>
        static readonly string[] SpawnMessages = { "OnSpawned", "ResetSpawnObject", "Despawn", "Pool" };
        /// <summary>Sent when it is despawned: OnDespawned, and Dest (a ki blast's hit effect).</summary>
        static readonly string[] DespawnMessages = { "OnDespawned", "Dest" };

        void Broadcast(Transform instance, string[] messages)
        {
            foreach (var mb in instance.GetComponentsInChildren<MonoBehaviour>())
                foreach (var message in messages)
                {
                    var m = Messages.Find(mb.GetType(), message, 1);
                    if (m != null && m.GetParameters()[0].ParameterType == typeof(SpawnPool)) Messages.Send(mb, message, this);
                }
        }

        public bool IsSpawned(Transform instance) => prefabPools.Values.Any(p => p.spawned.Contains(instance));

        public void Despawn(Transform instance)
        {
            var pool = prefabPools.Values.FirstOrDefault(p => p.spawned.Contains(instance));
            if (pool == null) { Debug.LogWarning("[SpawnPool] " + poolName + " did not spawn " + instance.name); return; }
            Broadcast(instance, DespawnMessages);
            pool.spawned.Remove(instance);
            pool.despawned.Add(instance);
            instance.gameObject.SetActive(false);
            instance.SetParent(transform);
        }

        public void Despawn(Transform instance, float seconds) => StartCoroutine(DespawnLater(instance, seconds));
        IEnumerator DespawnLater(Transform instance, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            if (instance != null && IsSpawned(instance)) Despawn(instance);
        }
    }
}
