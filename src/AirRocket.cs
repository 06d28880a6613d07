/*
 * Reacts when a collider whose transform is listed in triggerTrans enters the trigger. It
 * crossfades instantly to animName, calls forceObject with a zero vector and zero amount, and sets
 * each toggle object active or inactive.
 */
using UnityEngine;

public class AirRocket : MonoBehaviour
{
    public Animator anim;
    public Transform[] triggerTrans;
    public string animName = string.Empty;
    public GameObject[] toggleObject;
    private bool[] toggleChoice;
    public ForceObject forceObject;

    private void Start()
    {
        //Sets a toggle, so it can deactivate, when it activate
        toggleChoice = new bool[toggleObject.Length];
        for (int i = 0; i < toggleChoice.Length; i++)
        {
            // Targets are fixed once here, so every later trigger sets the same state; an object
            // that was active at Start is deactivated on each hit.
            toggleChoice[i] = !toggleObject[i].activeSelf;
        }
    }
    void OnTriggerEnter(Collider other)
    {
        for (int i = 0; i < triggerTrans.Length; i++)
        {
            if (other.transform == triggerTrans[i])
            {
                if (anim != null)
                    anim.CrossFade(animName, 0f);

                if (forceObject != null)
                    forceObject.AddForce(Vector3.zero, 0f);

                //turns on or off object
                for (int j = 0; j < toggleObject.Length; j++)
                {
                    toggleObject[j].SetActive(toggleChoice[j]);
                }
            }
        }
    }
}
