using UnityEngine;
using VRTK.Examples;

/// <summary>
/// The ball that the handheld console's cartridge throws (GameDudeCartridge.ReleaseBall). On its
/// first frame after a throw it asks the cartridge for the closest monster in reach and flies to
/// it; reaching it feeds the monster (PlayChompSound), which then gets its picture taken and is
/// counted, and the ball hides. With no monster in reach the ball flies on, away from the
/// cartridge, and hides after lifeTime seconds.
/// </summary>
public class MonsterCatcher : MonoBehaviour
{
    public float speed = 4f;
    public float lifeTime = 2f;

    private GameDudeCartridge cartridge;
    private GameObject monster;
    private bool thrown;
    private float flightTime;

    /// <summary>
    /// Readies a used ball for the next throw: shown again and aimed anew on its next frame, once
    /// the cartridge has placed it.
    /// </summary>
    public void ResetCatcher()
    {
        gameObject.SetActive(true);
        thrown = false;
        monster = null;
        flightTime = 0f;
    }

    void Update()
    {
        if (!thrown)
        {
            Throw();
        }

        float step = speed * Time.deltaTime;
        if (monster != null && monster.activeSelf)
        {
            Vector3 toMonster = monster.transform.position - transform.position;
            if (toMonster.magnitude <= step)
            {
                Feed();
                return;
            }
            transform.position += toMonster.normalized * step;
        }
        else
        {
            // The ball starts 0.3 behind the cartridge's forward, so it flies on that way.
            transform.position += -transform.forward * step;
        }

        flightTime += Time.deltaTime;
        if (flightTime > lifeTime)
        {
            gameObject.SetActive(false);
        }
    }

    private void Throw()
    {
        thrown = true;
        if (cartridge == null)
        {
            cartridge = FindObjectOfType<GameDudeCartridge>();
        }
        if (cartridge != null)
        {
            monster = cartridge.FindMonster();
        }
    }

    private void Feed()
    {
        GameDudeMonster fed = monster.GetComponent<GameDudeMonster>();
        if (fed != null)
        {
            fed.PlayChompSound();
        }
        monster = null;
        gameObject.SetActive(false);
    }
}
