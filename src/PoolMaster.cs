/*
 * Wraps the common group of PoolManager behind a lazily created, hidden singleton that survives
 * scene loads. Each PoolType name is also a prefab path under Resources/Effects. A pool is created
 * the first time a type is preloaded or spawned, and m_PoolList maps the name to its prefab so
 * later calls reuse that pool. SpawnItem takes an instance, resets it by type and places it.
 * DespawnItem stops its DOTween tweens before handing it back.
 */
using UnityEngine;
using System.Collections.Generic;
using Ihaius;
using DG.Tweening;

/// <summary>
/// 对象池管理插件
/// </summary>
public class PoolMaster : MonoBehaviour
{
    private static PoolMaster instance = null;
    public Dictionary<string, Transform> m_PoolList = new Dictionary<string, Transform>();

    /// <summary>
    /// 获取一个池管理者实例
    /// </summary>
    /// <returns></returns>
    public static PoolMaster GetInstance()
    {
        if (instance == null)
        {
            // AddComponent runs Awake at once, so the preloads below happen on the first
            // GetInstance call.
            GameObject m_temp = new GameObject("PoolMater");
            m_temp.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(m_temp);
            instance = m_temp.AddComponent<PoolMaster>();
        }
        return instance;
    }

    /// <summary>
    /// 预加载没有按需求更改
    /// </summary>
    void Awake()
    {
        // Pools and preload counts made ahead of use; any other type gets a pool of one on its
        // first spawn.
        PreLoadPool(PoolType.ItemDeadEffect, 40);
        PreLoadPool(PoolType.MultyExplosionEffect, 5);
        PreLoadPool(PoolType.Score_Show, 5);

    }

    /// <summary>
    /// 预加载对象池
    /// </summary>
    /// <param name="m_type">对象池类型</param>
    /// <param name="count">预加载的数量</param>
    void PreLoadPool(PoolType m_type, int count)
    {
        if (m_type == PoolType.None)
        {
            return;
        }
        string m_name = m_type.ToString();
        // A type already in m_PoolList is skipped, so each type has one pool.
        if (m_PoolList.ContainsKey(m_name))
        {
            return;
        }
        else
        {
            Transform getItem = Resources.Load<Transform>("Effects/" + m_name);
            //缓存池不存在时创建
            CreatePool(getItem, count);
            m_PoolList.Add(m_name, getItem);
        }
    }

    /// <summary>
    /// 创建一个池管理实例
    /// </summary>
    /// <param name="newPrefab">克隆对象</param>
    /// <param name="preloadCount">预先存储个数</param>
    private void CreatePool(Transform newPrefab, int preloadCount = 1)
    {
        PrefabPool _pool = new PrefabPool();
        _pool.prefab = newPrefab;
        _pool.preloadAmount = preloadCount;
        _pool.preloadTime = true;
        _pool.preloadFrames = 1;
        _pool.preloadDelay = 0;
        // The pool is not capped at its preload amount.
        _pool.limitInstances = false;
        _pool.dontDestroyOnLoad = true;
        _pool.limitFIFO = true;
        _pool.cullDespawned = false;
        _pool.logMessages = false;
        PoolManager.groups.common.CreatePool(_pool);
    }

    /// <summary>
    /// 池管理生成对象
    /// </summary>
    /// <param name="m_type">需生成的对象池类型</param>
    public Transform SpawnItem(PoolType m_type, Vector3 pos, Quaternion rotate)
    {
        if (m_type == PoolType.None)
        {
            return null;
        }
        Transform m_temp = null;
        string m_name = m_type.ToString();
        // Only types already in m_PoolList get the per-type reset below. A type seen for the first
        // time is loaded, pooled and spawned without it.
        if (m_PoolList.ContainsKey(m_name))
        {
            m_temp = PoolManager.groups.common.Spawn(m_PoolList[m_name]);
            if (m_temp != null)
            {
                switch (m_type)
                {
                    case PoolType.MultyExplosionEffect:
                         
                        m_temp.GetComponent<MultyExPlosionEffect>().ResetPoolItem();
                        m_temp.GetComponent<MeshRenderer>().sortingOrder = 150;
                        m_temp.transform.localScale = Vector2.one;
                        break;
                    case PoolType.Score_Show:

                        m_temp.GetComponent<ScoreShowManager>().ShowScore();
                        break;
                    default:
                        break;
                }
                // Covers enum values 7 to 13 inclusive: a value of 7 or 13 gets the ItemManager
                // reset, while 6 and 14 do not.
                if ((int)m_type > 6 && (int)m_type < 14)
                {
                    //重置物块颜色和方块大小等
                    m_temp.GetComponent<ItemManager>().ResetNormalItem();
                }
            }
        }
        else
        {
            Transform getItem = Resources.Load<Transform>("Effects/" + m_name);
            if (getItem != null)
            {
                CreatePool(getItem);
                m_PoolList.Add(m_name, getItem);
            }
            // Checked again because the prefab may not have been found; in that case nothing is
            // spawned and null is returned.
            if (m_PoolList.ContainsKey(m_name))
            {
                m_temp = PoolManager.groups.common.Spawn(m_PoolList[m_name]);
            }
            else
            {
                m_temp = null;
            }
        }
        // Placement comes after any reset, so the caller's position and rotation are the final
        // ones.
        if (m_temp != null)
        {
            m_temp.position = pos;
            m_temp.rotation = rotate;
        }
        return m_temp;

    }

    /// <summary>
    /// 池管理回收对象
    /// </summary>
    /// <param name="m_item">已经回收好的对象</param>
    public void DespawnItem(Transform m_item)
    {
        // Null items and items not active in the hierarchy are ignored.
        if (m_item == null || !m_item.gameObject.activeInHierarchy)
        {
            return;
        }
        // Stops any DOTween tweens on the transform so they do not keep changing it while it is
        // pooled.
        m_item.DOKill();
        PoolManager.groups.common.Despawn(m_item);
    }

    /// <summary>
    /// 清空所有已创建的对象
    /// </summary>
    public void PoolClear()
    {
        // Returns the instances to their pools without destroying them; m_PoolList and the pools
        // are kept.
        PoolManager.groups.common.DespawnAll();
    }

    /// <summary>
    /// 设置跟随对象
    /// </summary>
    /// <param name="m_item">需要跟随其他物体的对象</param>
    /// <param name="target">被跟随者</param>
    public void SetFollowTarget(Transform m_item, Transform target)
    {
        // An existing FollowTarget is reused, so an item has at most one. SetTarget fixes the
        // offset from the current positions, so the item should be placed first.
        if (m_item.GetComponent<FollowTarget>() == null)
        {
            m_item.gameObject.AddComponent<FollowTarget>().SetTarget(target);
        }
        else
        {
            m_item.GetComponent<FollowTarget>().SetTarget(target);
        }
    }
}
