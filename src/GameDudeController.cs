/*
 * Extends NontendoController with a counter object and a one-time achievement that
 * GetMonsterAchievement activates on its first call only.
 */
using UnityEngine;

public class GameDudeController : NontendoController
{
    public GameObject counter;

    //Logged when all monsters have been caught
    [Tooltip("Logged when all monsters have been caught")]
    public GameObject monsterAchievement;
    private bool hasMonsterAchievement;

    public void GetMonsterAchievement()
    {
        if(monsterAchievement != null && !hasMonsterAchievement)
        {
            monsterAchievement.SetActive(true);
            hasMonsterAchievement = true;
        }
    }
}
