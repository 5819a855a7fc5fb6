/*
 * Resource loading. Prefab instances are recycled and reused through EngineFactory.EnemyPool, while
 * data assets are loaded directly.
 */
using UnityEngine;

public class ResouceLoadManager : Singleton<ResouceLoadManager>
{
    // 激活的实例：池里有空闲的就复用，否则新建
    public GameObject LoadObj(string strPath)
    {
        // A null result means the pool had no idle instance for this path, so a new one is built
        // below.
        GameObject obj = EngineFactory.EnemyPool.Spawn(strPath);
        if (null != obj)
        {
            return obj;
        }
        // Resources.Load gives null for a path with no prefab, and Object.Instantiate then throws,
        // so a wrong path fails here instead of returning null.
        obj = Object.Instantiate(Resources.Load<GameObject>(strPath));
        // Registering under the same path is what lets the pool hand this instance out again after
        // DestroyObj recycles it.
        EngineFactory.EnemyPool.Register(obj, strPath);
        return obj;
    }

    public T LoadNoInstance<T>(string strPath) where T : Object
    {
        return Resources.Load<T>(strPath);
    }

    public T[] LoadAllNoInstance<T>(string strPath) where T : Object
    {
        return Resources.LoadAll<T>(strPath);
    }

    // LoadObj 出来的放回池里，其他的直接销毁
    public void DestroyObj(Transform aTransform)
    {
        if (null == aTransform)
        {
            return;
        }
        if (!EngineFactory.EnemyPool.Recycle(aTransform.gameObject))
        {
            Object.Destroy(aTransform.gameObject);
        }
    }
}
