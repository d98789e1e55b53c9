using MarchingBytes;
using UnityEngine;

/// <summary>
/// The three pools "UI", "GamePool" and "Mine" are scene objects with an EasyObjectPool each.
/// </summary>
public static class MyPool
{
    static EasyObjectPool Find(string poolGroupName)
    {
        GameObject group = GameObject.Find(poolGroupName);
        return group != null ? group.GetComponent<EasyObjectPool>() : null;
    }

    /// <summary>Active clone of the prefab, appended last under parent.</summary>
    public static Transform SpawnObj(string poolGroupName, string prefabName, Transform parent)
    {
        GameObject obj = Find(poolGroupName).GetObjectFromPool(prefabName, Vector3.zero, Quaternion.identity);
        obj.transform.SetParent(parent, false);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.SetAsLastSibling();
        return obj.transform;
    }

    /// <summary>Deactivates the object; its parent is kept.</summary>
    public static void DespawnObj(string poolGroupName, Transform obj)
    {
        EasyObjectPool pool = Find(poolGroupName);
        if (pool != null)
        {
            pool.ReturnObjectToPool(obj.gameObject);
        }
        else
        {
            obj.gameObject.SetActive(false);
        }
    }
}
