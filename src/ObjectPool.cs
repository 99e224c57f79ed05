/*
 * Keeps inactive copies of one prefab for reuse. Start fills the list up to capacity, GetObject
 * hands out the most recently stored copy or a new one, and PutObject deactivates and stores a
 * copy. Destroying the pool also destroys the copies it holds.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    public GameObject prefab;
    public int capacity = 0;
    private List<GameObject> pool;

    private void Awake()
    {
        pool = new List<GameObject>(capacity);
    }

    private void Start()
    {
        for (int i = pool.Count; i < capacity; i++)
        {
            var go = Instantiate(prefab) as GameObject;
            go.SetActive(false);
            pool.Add(go);
        }
    }

    private void OnDestroy()
    {
        DryPool();
    }

    public bool HasObject()
    {
        return pool.Count > 0;
    }

    public GameObject GetObject()
    {
        if (pool.Count > 0)
        {
            int index = pool.Count - 1;
            GameObject go = pool[index];
            pool.RemoveAt(index);
            return go;
        }
        GameObject obj = Instantiate(prefab) as GameObject;
        // Objects come out inactive whether pooled or new, so the caller must activate them.
        obj.SetActive(false);
        return obj;
    }

    public void PutObject(GameObject obj)
    {
        obj.SetActive(false);
        pool.Add(obj);
    }

    public void DryPool()
    {
        for (int i = 0; i < pool.Count; i++)
        {
            Destroy(pool[i]);
        }
        pool.Clear();
    }
}
