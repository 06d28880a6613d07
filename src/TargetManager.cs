/*
 * Spreads balloon targets over spawn points. Start numbers the balloons by index, SetupWave
 * assigns one parent's points round-robin, and PopTracker moves to the next parent once popCount
 * matches its child count.
 */
using UnityEngine;


public class TargetManager : MonoBehaviour {

    public Target_Balloon[] targetBalloons;
    public Transform[] spawnPointParents;
    public AudioSource successAudio;
    public AudioSource failAudio;
    public int popCount;

    int waveCount = 0;
    int cycleCount = 0;

    void Start () {
        Init();
	}

    void Init() {
        for (int i = 0; i < targetBalloons.Length; i++) {
            targetBalloons[i].balloonID = i;
        }
    }

    public void NextWave(int ignoreBalloonID) {
        // Wraps around: with three parents the index runs 1, 2, 0.
        waveCount = (waveCount + 1) % spawnPointParents.Length;
        SetupWave(waveCount, ignoreBalloonID);
    }

    /// <summary>
    /// spawnPointParents[count] must exist. GetComponentsInChildren also returns the parent's own
    /// transform first, which is skipped, so a parent with 3 children yields 3 points.
    /// </summary>
    public void SetupWave(int count, int ignoreBalloonID = -1) {

        Transform[] spawnPoints = spawnPointParents[count].GetComponentsInChildren<Transform>();

        for(int i = 1; i < spawnPoints.Length; i++) {

            // Skips the excluded balloon and wraps if that passes the end. With 3 balloons, ignore
            // 1 and cycleCount 0, three points go to balloons 0, 2, 0.
            if(cycleCount == ignoreBalloonID) {
                cycleCount++;
            }

            if(cycleCount == targetBalloons.Length) {
                cycleCount = 0;
            }
    
            targetBalloons[cycleCount].SetTarget(spawnPoints[i]);
            cycleCount = (cycleCount + 1) % targetBalloons.Length;
        }
    }

    public void PopTracker(int ignoreBalloonID) {
        // childCount counts direct children only.
        if(popCount == spawnPointParents[waveCount].childCount) {
            Debug.Log("NextWave");
            popCount = 0;
            NextWave(ignoreBalloonID);
        }
    }
}
