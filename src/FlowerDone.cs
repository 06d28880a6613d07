/*
 * Ends the game in victory when a Character enters carrying a child whose name starts with "Drop".
 * The player and that child are hidden, the Ending object is shown and GameBase.Victory is called.
 */
using System;
using UnityEngine;

public class FlowerDone : MonoBehaviour
{
    public GameBase Game;
    public GameObject Ending;
    public BunnyEvil[] bunnies;

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Character>())
        {
            Character players = other.GetComponent<Character>();

            foreach (Transform flower in other.transform)
            {
                if (flower.gameObject.name.StartsWith("Drop", StringComparison.Ordinal))
                {
                    players.gameObject.SetActive(false);
                    flower.gameObject.SetActive(false);
                    Ending.SetActive(true);
                    Game.Victory();
                }
            }
        }
    }
}
