// Stand-in for the EasyObjectPool asset (MarchingBytes): per-name pools of prefab clones, reused once returned.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MarchingBytes
{
    [Serializable]
    public class PoolInfo
    {
        public string poolName;
        public GameObject prefab;
    }

    public class EasyObjectPool : MonoBehaviour
    {
        public List<PoolInfo> poolInfo = new List<PoolInfo>();

        private readonly Dictionary<string, List<GameObject>> pools = new Dictionary<string, List<GameObject>>();

        /// <summary>An inactive clone of that pool, or a new one named poolName; returned active.</summary>
        public GameObject GetObjectFromPool(string poolName, Vector3 position, Quaternion rotation)
        {
            PoolInfo info = poolInfo.Find(p => p.poolName == poolName);
            if (info == null)
            {
                Debug.LogError("This pool holds no prefab named " + poolName);
                return null;
            }
            List<GameObject> pool;
            if (!pools.TryGetValue(poolName, out pool))
            {
                pool = new List<GameObject>();
                pools[poolName] = pool;
            }
            pool.RemoveAll(g => g == null);
            GameObject go = pool.Find(g => !g.activeSelf);
            if (go == null)
            {
                go = Instantiate(info.prefab);
                go.name = poolName;
                pool.Add(go);
            }
            go.transform.position = position;
            go.transform.rotation = rotation;
            go.SetActive(true);
            return go;
        }

        /// <summary>Deactivates the object; it keeps its parent and waits for reuse.</summary>
        public void ReturnObjectToPool(GameObject go)
        {
            go.SetActive(false);
        }
    }
}
