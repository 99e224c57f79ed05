/*
 * Keeps one pool of inactive copies per prefab, indexed in parallel with prefabs and capacities.
 * Awake creates capacities[i] copies of prefabs[i] up front. Unlike ObjectPool, objects are
 * activated when taken out and deactivated when put back.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPools : MonoBehaviour
{
    public GameObject[] prefabs;
    public int[] capacities;

    private List<GameObject>[] pools;

    private void Awake()
    {
        // The number of pools comes from capacities. Each index below capacities.Length needs a
        // matching prefab, and an index past that has no pool.
        pools = new List<GameObject>[capacities.Length];
        for (int i = 0; i < capacities.Length; i++)
        {
            pools[i] = new List<GameObject>(capacities[i]);
            for (int j = 0; j < capacities[i]; j++)
            {
                GameObject go = Instantiate(prefabs[i]) as GameObject;
                go.SetActive(false);
                pools[i].Add(go);
            }
        }
    }

    private void OnDestroy()
    {
        DryPools();
    }

    public bool HasObject(int index)
    {
        return pools[index].Count > 0;
    }

    public GameObject GetObject(int index)
    {
        if (pools[index].Count > 0)
        {
            int lastIndex = pools[index].Count - 1;
            GameObject go = pools[index][lastIndex];
            go.SetActive(true);
            pools[index].RemoveAt(lastIndex);
            return go;
        }
        GameObject obj = Instantiate(prefabs[index]) as GameObject;
        obj.SetActive(true);
        return obj;
    }

    public void PutObject(GameObject obj, int index)
    {
        obj.SetActive(false);
        // index must name the pool the object came from; nothing checks that it matches the
        // object's prefab.
        pools[index].Add(obj);
    }

    public void DryPools()
    {
        for (int i = 0; i < pools.Length; i++)
        {
            List<GameObject> pool = pools[i];
            for (int j = 0; j < pool.Count; j++)
            {
                Destroy(pool[j]);
            }
            pool.Clear();
        }
    }
}
