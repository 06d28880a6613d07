/*
 * Opens a door when a Character touches this trigger while carrying the keyNeeded transform as a
 * child. This trigger and the key are hidden, and doorToOpen's collider is enabled.
 */
using UnityEngine;

public class GameDoor : MonoBehaviour
{
    public Transform keyNeeded;
    public GameObject doorToOpen;

    private void OnTriggerEnter(Collider other)
    {
        if(other.GetComponent<Character>())
        {
            foreach (Transform child in other.transform)
            {
                if(child == keyNeeded)
                {
                    gameObject.SetActive(false);
                    child.gameObject.SetActive(false);
                    doorToOpen.GetComponent<Collider>().enabled = true;
                }
            }

        }
    }
}
