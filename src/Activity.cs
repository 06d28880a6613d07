using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class Activity : MonoBehaviour
{
	public int intValue;
	public int count;
	public string achievement_id;
	public string achievementName;
	public string achievementType;
	public string prerequisiteAchievement_id;

	public bool testMe;
	public enum activityType
	{
		triggerEnter,
		collisionEnter,
		timedValue
	}
	public activityType _activityType;
	public int requiredIterations;
	public Collider collider;
	private bool completed;

	// Start is called before the first frame update
	IEnumerator Start()
	{
		// A random wait of 0 to 2 seconds spreads test completions across frames instead of all
		// firing at once.
		yield return new WaitForSeconds(UnityEngine.Random.Range(0, 2f));
		if (testMe) { AchievementComplete(); }
	}

	// Update is called once per frame
	void Update()
	{

	}
	public void AchievementComplete()
	{
		// Only the first call appends a record and rewrites the file, so repeated completions add
		// no duplicate entries.
		if (completed) { return; }
		completed = true;
		UserDataMangler.Instance.SaveUserAchievement(achievement_id, achievementName, achievementType, intValue);
	}
	private void OnTriggerEnter()
	{
		if (_activityType == activityType.triggerEnter)
		{
			Debug.Log("TriggerEnter()");
			AchievementComplete();
		}
	}
}
