/*
 * Shows an achievement once the listed objects that entered this trigger have all left it. Only
 * objects in objToRemove are tracked, and each is listed inside at most once.
 */
using System.Collections.Generic;
using UnityEngine;
using MelvoLor.Utilities.Editor;
public class RemovalManager : MonoBehaviour
{
    public GameObject achievment;
    public List<GameObject> objToRemove = new List<GameObject>(0);
    [ReadOnly]
    [SerializeField]
    List<GameObject> currentObjInside = new List<GameObject>(0);

    void OnTriggerEnter(Collider other)
    {
        if (objToRemove.Contains(other.gameObject) == true)
        {
            if (currentObjInside.Contains(other.gameObject) == false)
            {
                currentObjInside.Add(other.gameObject);
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (objToRemove.Contains(other.gameObject) == true)
        {
            if (currentObjInside.Contains(other.gameObject) == true)
            {
                currentObjInside.Remove(other.gameObject);
                // Checked only after a removal. With two objects inside, the first exit leaves 1
                // and the second leaves 0, which activates the achievement.
                if (currentObjInside.Count == 0)
                {
                    if (achievment != null)
                    {
                        achievment.SetActive(true);
                    }
                }
            }
        }
    }
}
