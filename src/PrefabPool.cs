/*
 * Pool of prefab instances. It records the path each instance came from, hides instances when they
 * are returned and reuses them when the same path is loaded.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instances are keyed by reference, so one that Unity has destroyed, which then compares equal to
/// null, can still be found and removed. Spawn returns null when nothing is free, and a new
/// instance becomes poolable only once Register records it.
/// </summary>
public class PrefabPool
{
    // 池生成的实例 -> 路径
    private Dictionary<GameObject, string> m_mapPath = new Dictionary<GameObject, string>(ReferenceEqualityComparer.Instance);
    // 路径 -> 空闲实例
    private Dictionary<string, List<GameObject>> m_mapFree = new Dictionary<string, List<GameObject>>();

    public void Register(GameObject obj, string strPath)
    {
        m_mapPath[obj] = strPath;
    }

    // 取出一个空闲实例：移到根节点，恢复预制体的本地变换并激活；没有则返回null
    public GameObject Spawn(string strPath)
    {
        List<GameObject> lt;
        if (!m_mapFree.TryGetValue(strPath, out lt))
        {
            return null;
        }
        while (lt.Count > 0)
        {
            // The most recently recycled instance is reused first.
            GameObject obj = lt[lt.Count - 1];
            lt.RemoveAt(lt.Count - 1);
            if (null == obj)
            {
                // 已随场景或父节点销毁
                m_mapPath.Remove(obj);
                continue;
            }
            // The prefab is loaded only to copy its local position, rotation and scale, which
            // undoes changes made while the instance was in use.
            GameObject aPrefab = Resources.Load<GameObject>(strPath);
            obj.transform.SetParent(null);
            obj.transform.localPosition = aPrefab.transform.localPosition;
            obj.transform.localRotation = aPrefab.transform.localRotation;
            obj.transform.localScale = aPrefab.transform.localScale;
            obj.SetActive(true);
            return obj;
        }
        return null;
    }

    // 回收：隐藏并放入空闲列表（父节点在复用时才脱离，避免遍历子节点时改动层级）；不是池生成的返回false
    public bool Recycle(GameObject obj)
    {
        string strPath;
        if (!m_mapPath.TryGetValue(obj, out strPath))
        {
            return false;
        }
        List<GameObject> lt;
        if (!m_mapFree.TryGetValue(strPath, out lt))
        {
            lt = new List<GameObject>();
            m_mapFree.Add(strPath, lt);
        }
        // The Contains check makes a second Recycle of the same instance do nothing beyond
        // returning true.
        if (!lt.Contains(obj))
        {
            obj.SetActive(false);
            lt.Add(obj);
        }
        return true;
    }

    // 销毁所有空闲实例，并忘掉已经不存在的实例
    public void DestroyAllPrefabPool()
    {
        foreach (List<GameObject> lt in m_mapFree.Values)
        {
            foreach (GameObject obj in lt)
            {
                m_mapPath.Remove(obj);
                if (null != obj)
                {
                    Object.Destroy(obj);
                }
            }
        }
        m_mapFree.Clear();
        // Dead keys are gathered first because removing from m_mapPath while enumerating its keys
        // would throw. Instances still in use stay registered.
        List<GameObject> ltDead = new List<GameObject>();
        foreach (GameObject obj in m_mapPath.Keys)
        {
            if (null == obj)
            {
                ltDead.Add(obj);
            }
        }
        foreach (GameObject obj in ltDead)
        {
            m_mapPath.Remove(obj);
        }
    }
}
