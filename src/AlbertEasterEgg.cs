/*
 * When a Character enters the trigger, switches Level1 to Level3 with eggOn, or Level3 back to
 * Level1 with eggOff.
 */
using UnityEngine;

public class AlbertEasterEgg : MonoBehaviour
{
	public GameBase mainGame;
	public bool exited;

	private void OnTriggerEnter(Collider other)
	{
		if(other.GetComponent<Character>() && !exited)
		{
			if(mainGame.Level1.activeSelf == true)
			{
				mainGame.Level1.SetActive(false);
				mainGame.Level2.SetActive(false);
				mainGame.Level3.SetActive(true);
				mainGame.eggOn();
			}
			else if(mainGame.Level3.activeSelf == true)
			{
				mainGame.Level2.SetActive(false);
				mainGame.Level3.SetActive(false);
				mainGame.Level1.SetActive(true);
				mainGame.eggOff();
			}
			// Set even when neither level was active, blocking further swaps until the Character
			// exits.
			exited = true;
		}
	}
	private void OnTriggerExit(Collider other)
	{
		if(other.GetComponent<Character>())
		{
			exited = false;
		}
	}
}
