using UnityEngine;

public class TurnIn : MonoBehaviour
{

    public GameObject turnInObj;
    public Rigidbody turnInRb;
    public TurnInManager turnInManager;

    /// <summary>
    /// Entry and exit change the shared count by one each, so the total tracks the objects
    /// currently inside the zone.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == turnInObj)
        {
            turnInManager.turnInsCollected += 1;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // An object pushed out after the count was zeroed does not take it below zero.
        if (other.gameObject == turnInObj && turnInManager.turnInsCollected > 0)
        {
            turnInManager.turnInsCollected -= 1;
        }
    }
}
