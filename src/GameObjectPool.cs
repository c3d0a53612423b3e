using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对象池: objects are kept per key; a collected (inactive) one is handed out again before a new
/// copy of the prefab is made. Objects destroyed by a scene load drop out of the pool.
/// </summary>
public class GameObjectPool : MonoSingleton<GameObjectPool>
{
    private Dictionary<string, List<GameObject>> cache = new Dictionary<string, List<GameObject>>();

    public GameObject CreatObject(string key, GameObject prefab, Vector3 position, Quaternion rotation)
    {
        GameObject go = FindUsable(key);
        if (go == null)
        {
            go = Instantiate(prefab);
            cache[key].Add(go);
        }
        go.transform.position = position;
        go.transform.rotation = rotation;
        go.SetActive(true);
        return go;
    }

    private GameObject FindUsable(string key)
    {
        if (!cache.ContainsKey(key))
        {
            cache.Add(key, new List<GameObject>());
        }
        cache[key].RemoveAll(g => g == null);
        return cache[key].Find(g => !g.activeSelf);
    }

    public void CollectObject(GameObject go, float delay = 0)
    {
        if (delay <= 0)
        {
            go.SetActive(false);
            return;
        }
        StartCoroutine(CollectDelay(go, delay));
    }

    private IEnumerator CollectDelay(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (go != null)
        {
            go.SetActive(false);
        }
    }
}
