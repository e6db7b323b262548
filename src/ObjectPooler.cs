/*
 * Hands out inactive GameObjects by tag through the Instance set in Awake. An inactive pooled
 * object with the tag is reused first; otherwise the first itemsToPool entry with that tag is
 * instantiated, stored inactive and returned, and null comes back if none matches. Callers
 * activate what they receive.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPooler : MonoBehaviour 
{
    public static ObjectPooler Instance;

    public List<GameObject> pooledObjects;

    public List<GameObject> itemsToPool;

    void Awake()
    {
        Instance = this;
    }

    public GameObject GetPooledObject(string tag)
    {
        for(int i=0;i<pooledObjects.Count;i++)
        {
            if(!pooledObjects[i].activeInHierarchy && pooledObjects[i].CompareTag(tag))
            {
                return pooledObjects[i];
            }
        }
        foreach(GameObject obj in itemsToPool)
        {
            if(obj.CompareTag(tag))
            {
                return CreatePooledObject(obj);
            }
        }
        return null;
    }

    private GameObject CreatePooledObject(GameObject item)
    {
        GameObject obj = Instantiate(item);
        obj.SetActive(false);
        pooledObjects.Add(obj);
        return obj;
    }
}
