/*
 * Holds the shared game state: score, collected drops, a countdown timer, the key flag and the
 * level objects, along with the UI Text fields that show them. Character calls RestartGame when a
 * bunny catches it, and FlowerDone calls Victory. RestartGame resets the listed doors, items and
 * bunnies. The countdown runs through InvokeRepeating of timered, started in Start and started
 * again in RestartGame.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameBase : MonoBehaviour {

    public Transform collectable;
    public Transform door;
    public Transform key;
    public TVManager TV;
    public Character albert;
    public bool setVictory;
    public BunnyEvil[] evilBunnies;
    public Text disScore;
    public Text disTimer;
    public Text disDrops;
    public int drops;
    public int score;
    public int timer;
    public bool gotKey;
    public CollectableItem[] listOfItems;

    public GameObject Level1;
    public GameObject Level2;
    public GameObject Level3;
    public GameObject newgame;

    public GameDoor[] listOfDoors;


    public void RestartGame()
    {
        // Level1 and Level2 are on and Level3 is off while the resets below run; Level2 is
        // switched off again afterwards, so every restart ends in Level1.
        Level2.SetActive(true);
        Level1.SetActive(true);
        Level3.SetActive(false);

        foreach (GameDoor door in listOfDoors)
        {
            door.gameObject.SetActive(true);
        }
        foreach (CollectableItem item in listOfItems)
        {
            item.gameObject.SetActive(true);
            item.restartsetting();
            
        }
        foreach (BunnyEvil bunny in evilBunnies)
        {
            bunny.RestartGame();

        }
        Level2.SetActive(false);
        Level1.SetActive(true);

        gotKey = false;

        // Timer, drops and gotKey go back to their Start values and the countdown starts again;
        // score is left as it is.
        timer = 240;
        // Cancelling first keeps only one repeating timered; without it, each restart would add
        // another one and the clock would run down faster.
        CancelInvoke("timered");
        InvokeRepeating("timered", 1.0f, 1.0f);

        drops = 0;

        door.gameObject.SetActive(true);
        albert.transform.position = albert.startPos;

    }

    public void eggOff()
    {

        // Shows the parent object of each listed door; eggOn hides those parents again.
        foreach (GameDoor gd in listOfDoors)
        {
            gd.transform.parent.gameObject.SetActive(true);
        }
    }

    public void eggOn()
    {
        foreach (GameDoor gd in listOfDoors)
        {
            gd.transform.parent.gameObject.SetActive(false);
        }
    }

    public void Victory()
    {
        // Only the first call sets the flag; later calls change nothing.
        if(!setVictory)
        {
            setVictory = true;
            
        }
    }

    public void CountPieces()
    {
        // Each drop adds 10 points, so three drops show 3 and 30.
        drops += 1;
        score += 10;
        disDrops.text = (drops).ToString();
        disScore.text = (score).ToString();
    }

    /// <summary>
    /// Runs once a second from Start and from RestartGame. At 0 it cancels every invoke on this
    /// component, so a 240 countdown stops after about four minutes.
    /// </summary>
    public void timered()
    {
        timer -= 1;
        disTimer.text = (timer).ToString();
        if (timer <= 0)
        {
            CancelInvoke();
        }
    }

    public void OpenDoor()
    {

        door.gameObject.SetActive(false);
    }

    void Start()
    {
        drops = 0;
        timer = 240;
        gotKey = false;
        InvokeRepeating("timered", 1.0f, 1.0f);
    }

}
