/*
 * Activates the assigned achievement object on the first call only; later calls change nothing.
 */
using UnityEngine;

public class WaterTrigger : MonoBehaviour {

    public GameObject achivement;
    private bool hasPlayed = false;

    public void PlayEffect(bool toggle)
    {
        if (!hasPlayed && achivement != null)
        {
            achivement.SetActive(true);
            hasPlayed = true;
        }
    }

}
