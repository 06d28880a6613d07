/*
 * Keeps a singleton that loads and appends achievement records in a JSON file under the Resources
 * folder of the application data path. Awake publishes the instance, and Start loads any existing
 * file into savedUserAchievements. Each SaveUserAchievement call builds a completed record stamped
 * with this object's position and the Unix time, appends it to the in-memory list, and rewrites
 * the whole file.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using Newtonsoft.Json;
public class UserDataMangler : MonoBehaviour
{
	public UserAchievements savedUserAchievements;
	public static UserDataMangler Instance { get; private set; }

	/// <summary>
	/// Awake runs before Start, so components reaching Instance from their Start or later find this
	/// object.
	/// </summary>
	private void Awake()
	{
		Instance = this;
	}
	IEnumerator Start()
	{
		LoadSavedUserAchievements();
		yield return new WaitForSeconds(2);
	}
	/// <summary>
	/// Whole seconds since the Unix epoch, with the fraction dropped by the cast to long.
	/// </summary>
	public long UnixTimeNow()
	{
		var timeSpan = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0));
		return (long)timeSpan.TotalSeconds;
	}
	public string LocalPath()
	{
		return Application.dataPath + "/Resources/";
	}
	public void SaveUserAchievement(string id, string name, string type, int value)
	{
		Debug.Log("SaveUserAchievement()");
		Vector3 position = transform.position;
		UserAchievement _userAchievement = new UserAchievement();
		_userAchievement.achievement_id = id;
		_userAchievement.achievementName = name;
		_userAchievement.achievementType = type;
		_userAchievement.intValue = value;
		_userAchievement.isComplete = true;
		_userAchievement.xpos = position.x;
		_userAchievement.ypos = position.y;
		_userAchievement.zpos = position.z;
		_userAchievement.timestamp = UnixTimeNow().ToString();

		// When the file exists, the record is appended to the list held in memory rather than to
		// the file's text, so what is written below is the whole in-memory list.
		string[] jsonFileArray = Directory.GetFiles(LocalPath(), "UserAchievements.json", SearchOption.TopDirectoryOnly);
		Debug.Log("tryna update " + jsonFileArray.Length + " files");
		if (jsonFileArray.Length > 0)
		{
			string jsonString = File.ReadAllText(jsonFileArray[0]);
			savedUserAchievements.user_Achievements.Add(_userAchievement);
		}
		else
		{
			savedUserAchievements = new UserAchievements();
			savedUserAchievements.user_Achievements = new List<UserAchievement>();
			savedUserAchievements.user_Achievements.Add(_userAchievement);
		}
		// Serializing the full list and overwriting the file means every save rewrites all
		// records.
		string jsonOutput = JsonConvert.SerializeObject(savedUserAchievements);
		File.WriteAllText(LocalPath() + "UserAchievements.json", jsonOutput);
	}

	public void LoadSavedUserAchievements()
	{
		string[] jsonFileArray = Directory.GetFiles(LocalPath(), "UserAchievements.json", SearchOption.TopDirectoryOnly);
		Debug.Log("tryna LoadSavedUserAchievements from " + jsonFileArray.Length + " files");
		if (jsonFileArray.Length > 0)
		{
			string jsonString = File.ReadAllText(jsonFileArray[0]);
			if (savedUserAchievements == null)
			{
				savedUserAchievements = new UserAchievements();
			}
			// PopulateObject fills fields on the existing instance rather than creating a new one.
			JsonConvert.PopulateObject(jsonString, savedUserAchievements);
			foreach (UserAchievement _userAchievement in savedUserAchievements.user_Achievements)
			{
				Debug.Log("Loading User Achievement " + _userAchievement.achievementName);
			}
		}
	}

	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Root object of the JSON file; its field name is the key written and read.
	/// </summary>
	[Serializable] public class UserAchievements { public List<UserAchievement> user_Achievements; }
	[Serializable]
	public class UserAchievement
	{
		public string achievement_id;
		public string achievementName;
		public string achievementType;
		public int intValue;
		public bool isComplete;
		public float xpos;
		public float ypos;
		public float zpos;
		public string timestamp;
	}

}
