/*
 * Swaps between GameBase's Level1 and Level2 when a Character enters the trigger, turning off
 * whichever one is active and turning on the other.
 */
using UnityEngine;

public class DoorExitAlbert : MonoBehaviour {

    public GameBase mainGame;
    /// <summary>
    /// Set on entry and cleared on exit, so one pass through the door swaps levels only once, even
    /// if enter fires again before the character leaves.
    /// </summary>
    private bool exited = false;

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Character>() != null && !exited)
        {
            if (mainGame.Level1.activeSelf == true)
            {
                mainGame.Level1.SetActive(false);
                mainGame.Level2.SetActive(true);
            }
            else if (mainGame.Level2.activeSelf == true)
            {
                mainGame.Level2.SetActive(false);
                mainGame.Level1.SetActive(true);
            }
            exited = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.GetComponent<Character>() != null)
        {
            exited = false;
        }
    }
}
