/*
 * Awards paper-ball basket achievements. Each listed ball that enters the trigger counts as a
 * basket and is checked for being held and for the player's distance, while Update watches the
 * basket count. Each award activates its object and sets its public flag, and may do so again.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrashHoop : MonoBehaviour {

    public List<GameObject> paperBalls = new List<GameObject>(0);
    public List<GameObject> hands = new List<GameObject>(0);

    public bool hasDropIn = false;
    public bool hasShootClose = false;
    public bool hasShootFar = false;
    public bool has25Shots = false;
    public GameObject dropInAchievement;
    public GameObject shootCloseAchievement;
    public GameObject shootFarAchievement;
    public GameObject multiShotsAchievement;
    public GameObject babySelf;

    public float shortShot;
    public float longShot;
    private float currentDistence = 0;
    private int numberOfBaskets = 0;

    private void Update()
    {
        // Uses equality, so the award fires every frame while the count sits at exactly 25 and
        // stops once a 26th basket arrives.
        if(numberOfBaskets == 25)
        {
            Make25Shots();
        }
    }
    private void OnTriggerEnter(Collider other)
    {

        if(paperBalls.Contains(other.gameObject))
        {
           
            numberOfBaskets++;
            if(other.GetComponent<VRTK.VRTK_InteractableObject>().IsGrabbed())
            {
                DropItIn();
            }

            // Measured from babySelf at the moment the ball enters. With shortShot 2 and longShot
            // 5, a distance of 3 counts as close, 6 as far, and exactly 5 as both.
            currentDistence = Vector3.Distance(babySelf.transform.position, transform.position);
            if (currentDistence >= shortShot && currentDistence <= longShot)
            {
                ShootFromClose();       
            }
            if(currentDistence >= longShot)
            {
                ShootFromFar();
            }
        }
    }
   
    private void DropItIn()
    {
        dropInAchievement.SetActive(true);
        hasDropIn = true;
    }
    private void ShootFromClose()
    {
        shootCloseAchievement.SetActive(true);
        hasShootClose = true;
    }
    private void ShootFromFar()
    {
        shootFarAchievement.SetActive(true);
        hasShootFar = true;
    }
    private void Make25Shots()
    {
        multiShotsAchievement.SetActive(true);
        has25Shots = true;
    }
}
