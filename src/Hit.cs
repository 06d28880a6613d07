/*
 * Pops the balloon or the target of the assigned Target_Balloon, as picked by choice, when a
 * collider tagged Projectile enters this trigger. With a TargetManager set, the first target calls
 * SetupWave(0, -1) and skips the pop bookkeeping; any other target increments popCount and reports
 * its balloonID.
 */
using UnityEngine;
using VRTK;
using MelvoLor.Utilities;

public class Hit : MonoBehaviour
{

    public Target_Balloon targetBalloon; //the thing being shot at
    public TargetManager targetManager;
    public bool firstTarget;

    private enum HitType
    {
        Balloon,
        Target
    }

    [SerializeField]
    private HitType choice = HitType.Balloon;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Projectile")
        {
            switch (choice)
            {
                case HitType.Balloon:
                    targetBalloon.PopBalloon();
                    break;
                case HitType.Target:
                    targetBalloon.PopTarget();
                    break;
            }

            // The pop above happens even when no manager is assigned.
            if (targetManager)
            {
                if (firstTarget)
                {
                    targetManager.SetupWave(0, -1);
                }
                else
                {
                    targetManager.popCount++;
                    targetManager.PopTracker(targetBalloon.balloonID);
                }
            }
        }
    }


}
