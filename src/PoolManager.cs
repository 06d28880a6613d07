/*
 * Keeps pools of inactive prefab copies, keyed by the prefab's instance ID, and hands them out in
 * rotation. CreatePool must run for a prefab before ResuseObject; for any other prefab,
 * ResuseObject does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
public class PoolManager : MonoBehaviour
{
    private static PoolManager _instance;
    private Dictionary<int, Queue<GameObject>> poolDictionary = new Dictionary<int, Queue<GameObject>>();
    public static PoolManager instance
    {
        get
        {
            // Looked up once with FindObjectOfType and then cached; it stays null while no
            // PoolManager exists.
            if (_instance == null)
            {
                _instance = FindObjectOfType<PoolManager>();
            }
            return _instance;
        }
    }
    public void CreatePool(GameObject prefab, int poolSize)
    {
        int poolKey = prefab.GetInstanceID();
        // A second call for the same prefab is ignored, even if it asks for a larger size.
        if (!poolDictionary.ContainsKey(poolKey))
        {
            poolDictionary.Add(poolKey, new Queue<GameObject>());
            for (int i = 0; i < poolSize; i++)
            {
                GameObject newObject = Instantiate(prefab);
                newObject.SetActive(false);
                poolDictionary[poolKey].Enqueue(newObject);
            }
        }
    }
    public void ResuseObject(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        int poolKey = prefab.GetInstanceID();
        if (poolDictionary.ContainsKey(poolKey))
        {
            GameObject objectToReuse = poolDictionary[poolKey].Dequeue();
            // Putting the copy straight back keeps every copy in the pool. With A,B,C queued, a
            // reuse takes A and leaves B,C,A, even if A is still active.
            poolDictionary[poolKey].Enqueue(objectToReuse);
            // Switching the copy off before on makes its OnDisable and OnEnable run again at the
            // new pose.
            objectToReuse.SetActive(false);
            objectToReuse.transform.position = position;
            objectToReuse.transform.rotation = rotation;
            objectToReuse.SetActive(true);
        }
    }
}
