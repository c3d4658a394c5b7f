// Stand-in for the PoolManager plug-in (PathologicalGames): named pools of reusable instances.
// A SpawnPool registers itself under its name when it awakes; Spawn reuses a despawned instance
// of the prefab or makes a new one, and Despawn deactivates an instance for reuse.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        /// <summary>The prefabs this pool can spawn, by their names.</summary>
        public List<Transform> prefabs = new List<Transform>();

        readonly List<Transform> m_Instances = new List<Transform>();
        readonly Dictionary<Transform, Transform> m_PrefabOf = new Dictionary<Transform, Transform>();

        void Awake()
        {
            PoolManager.Pools[poolName] = this;
        }

        void OnDestroy()
        {
            SpawnPool current;
            if (PoolManager.Pools.TryGetValue(poolName, out current) && current == this)
                PoolManager.Pools.Remove(poolName);
        }

        public Transform Spawn(string prefabName)
        {
            return Spawn(prefabName, Vector3.zero, Quaternion.identity);
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            var prefab = prefabs.Find(p => p.name == prefabName);
            if (prefab == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": no prefab named " + prefabName);
                return null;
            }
            m_Instances.RemoveAll(t => !t);
            foreach (var inst in m_Instances)
            {
                if (m_PrefabOf[inst] == prefab && !inst.gameObject.activeSelf)
                {
                    inst.position = pos;
                    inst.rotation = rot;
                    inst.gameObject.SetActive(true);
                    return inst;
                }
            }
            var instance = Instantiate(prefab, pos, rot);
            instance.name = prefab.name;
            instance.SetParent(transform, true);
            m_Instances.Add(instance);
            m_PrefabOf[instance] = prefab;
            return instance;
        }

        public void Despawn(Transform instance)
        {
            instance.gameObject.SetActive(false);
        }
    }
}
