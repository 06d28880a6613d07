/*
 * Pushes rigidbodies entering this trigger along its forward axis with a force of 100. Objects in
 * neverThrow are never pushed. Objects in waitOnce skip one entry and are dropped from that list
 * when they exit, so their next entry is pushed.
 */
using System.Collections.Generic;
using UnityEngine;
public class ShelfPush : MonoBehaviour
{
    public List<GameObject> waitOnce = new List<GameObject>(0);
    public List<GameObject> neverThrow = new List<GameObject>(0);

    private void OnTriggerEnter(Collider other)
    {
        if (neverThrow.Contains(other.gameObject) == false)
        {
            if (waitOnce.Contains(other.gameObject) == false)
            {
                Rigidbody rb = other.GetComponent<Rigidbody>();
                if (rb != null)
                {
                    AddForce(rb, transform.forward, 100);
                }
            }
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (waitOnce.Contains(other.gameObject))
        {
            waitOnce.Remove(other.gameObject);
        }
    }
    public void AddForce(Rigidbody rb, Vector3 pos, float forcePower)
    {
        // The body's object is activated, then the force goes along this transform's forward
        // direction with the default force mode.
        rb.gameObject.SetActive(true);
        rb.AddForce(transform.forward * forcePower);
        rb = null;
    }
}
