// Stand-in for the Ihaius object-pool plugin (PoolManager, PrefabPool): one group "common" that keeps instances of prefabs and reuses them.
using System.Collections.Generic;
using UnityEngine;

namespace Ihaius
{
	/// <summary>
	/// How a prefab is pooled. Honoured: prefab, preloadAmount (instances made inactive when the pool is created) and
	/// dontDestroyOnLoad (the group survives scene loads). Preloading happens at once; the other settings are kept as given.
	/// </summary>
	public class PrefabPool
	{
		public Transform prefab;
		public int preloadAmount;
		public bool preloadTime;
		public int preloadFrames;
		public float preloadDelay;
		public bool limitInstances;
		public bool dontDestroyOnLoad;
		public bool limitFIFO;
		public bool cullDespawned;
		public bool logMessages;

		internal List<Transform> m_spawned = new List<Transform>();
		internal List<Transform> m_despawned = new List<Transform>();
	}

	public static class PoolManager
	{
		private static PoolGroups m_groups;

		static PoolManager()
		{
			// A fresh world drops every pool; the engine has destroyed their objects.
			EngineHost.OnReset += () => m_groups = null;
		}

		public static PoolGroups groups
		{
			get
			{
				if (m_groups == null)
				{
					m_groups = new PoolGroups();
				}
				return m_groups;
			}
		}
	}

	public class PoolGroups
	{
		private SpawnPool m_common;

		/// <summary>The group's GameObject "common" holds the pooled instances; made again if a scene load destroyed it.</summary>
		public SpawnPool common
		{
			get
			{
				if (m_common == null)
				{
					m_common = new GameObject("common").AddComponent<SpawnPool>();
				}
				return m_common;
			}
		}
	}

	public class SpawnPool : MonoBehaviour
	{
		private Dictionary<Transform, PrefabPool> m_pools = new Dictionary<Transform, PrefabPool>();
		private Dictionary<Transform, PrefabPool> m_owners = new Dictionary<Transform, PrefabPool>();

		public void CreatePool(PrefabPool prefabPool)
		{
			if (m_pools.ContainsKey(prefabPool.prefab))
			{
				return;
			}
			m_pools.Add(prefabPool.prefab, prefabPool);
			if (prefabPool.dontDestroyOnLoad)
			{
				DontDestroyOnLoad(gameObject);
			}
			for (int i = 0; i < prefabPool.preloadAmount; i++)
			{
				Transform inst = NewInstance(prefabPool);
				inst.gameObject.SetActive(false);
				prefabPool.m_despawned.Add(inst);
			}
		}

		/// <summary>Reuses a despawned instance of the prefab, or makes a new one (and the prefab's pool if it has none), and activates it.</summary>
		public Transform Spawn(Transform prefab)
		{
			PrefabPool pool;
			if (!m_pools.TryGetValue(prefab, out pool))
			{
				pool = new PrefabPool();
				pool.prefab = prefab;
				CreatePool(pool);
			}
			// Instances the game parented elsewhere may have been destroyed with their parent.
			pool.m_despawned.RemoveAll(t => t == null);
			Transform inst;
			if (pool.m_despawned.Count > 0)
			{
				inst = pool.m_despawned[0];
				pool.m_despawned.RemoveAt(0);
			}
			else
			{
				inst = NewInstance(pool);
			}
			pool.m_spawned.Add(inst);
			inst.gameObject.SetActive(true);
			return inst;
		}

		/// <summary>Deactivates a spawned instance and puts it back under the group for reuse.</summary>
		public void Despawn(Transform instance)
		{
			PrefabPool pool;
			if (!m_owners.TryGetValue(instance, out pool) || !pool.m_spawned.Remove(instance))
			{
				return;
			}
			instance.gameObject.SetActive(false);
			instance.parent = transform;
			pool.m_despawned.Add(instance);
		}

		public void DespawnAll()
		{
			foreach (PrefabPool pool in m_pools.Values)
			{
				foreach (Transform inst in pool.m_spawned.ToArray())
				{
					if (inst == null)
					{
						pool.m_spawned.Remove(inst);
						m_owners.Remove(inst);
					}
					else
					{
						Despawn(inst);
					}
				}
			}
		}

		private Transform NewInstance(PrefabPool pool)
		{
			Transform inst = Object.Instantiate(pool.prefab);
			inst.parent = transform;
			m_owners[inst] = pool;
			return inst;
		}
	}
}
