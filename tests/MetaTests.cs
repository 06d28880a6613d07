using System.IO;
using Steamworks;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class MetaTests
{
    [Fact]
    public void J84_AchievementObjectActivated_SetsAndStoresItsSteamAchievement_NoneSetsNothing()
    {
        Host.Clear();
        Scene.Make("SteamManager", Vector3.zero, typeof(SteamManager));
        var stats = Scene.Make("Stats", Vector3.zero, typeof(SteamStatsAndAchievements)).GetComponent<SteamStatsAndAchievements>();
        var stored = new System.Collections.Generic.List<string>();
        Callback<UserAchievementStored_t>.Create(e => stored.Add(e.m_rgchAchievementName));
        GameObject Achievement(Achievements.AchievementEnum choice)
        {
            var go = Scene.Make("Achievement" + choice, Vector3.zero);
            go.SetActive(false);
            var achievement = go.AddComponent<Achievements>();
            achievement.statsAndAch = stats;
            achievement.AchievementChoice = choice;
            return go;
        }
        var none = Achievement(Achievements.AchievementEnum.none);
        var trash = Achievement(Achievements.AchievementEnum.Trash1);
        Host.Run(0.1f);
        Assert.Contains("Received stats and achievements from Steam\n", Host.Log);

        none.SetActive(true);
        Host.Run(0.1f);
        Assert.Contains("No achievement setup on Achievementnone (UnityEngine.GameObject)", Host.Log);
        Assert.DoesNotContain(stats.m_Achievements, a => a.m_bAchieved);
        Assert.Empty(stored);

        trash.SetActive(true);
        Host.Run(0.1f);
        SteamUserStats.GetAchievement("BH_012_Trash1", out bool achieved);
        Assert.True(achieved);
        Assert.Equal(new[] { "BH_012_Trash1" }, stored);
        Assert.Contains("Achievement 'BH_012_Trash1' unlocked!", Host.Log);
        Assert.Contains("StoreStats - success", Host.Log);
        SteamUserStats.GetAchievement("BH_013_Trash2", out achieved);
        Assert.False(achieved);
    }

    [Fact]
    public void J86_ActivityEnteredByACollider_AppendsARecordToTheLocalLog()
    {
        Host.Clear();
        string data = Path.Combine(Path.GetTempPath(), "j86-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(data, "Resources"));
        Host.DataPath = data;
        Scene.Make("UserData", new Vector3(1, 2, 3), typeof(UserDataMangler));
        var activity = Scene.Make("Activity", Vector3.zero, typeof(Activity)).GetComponent<Activity>();
        Scene.Trigger(activity.gameObject, 1);
        activity.achievement_id = "A1";
        activity.achievementName = "Stacker";
        activity.achievementType = "toy";
        activity.intValue = 4;
        var ball = Scene.Body("Ball", new Vector3(3, 0, 0), new Vector3(-10, 0, 0));

        Host.Run(0.3f);
        string file = Path.Combine(data, "Resources", "UserAchievements.json");
        var records = (JArray)JObject.Parse(File.ReadAllText(file))["user_Achievements"];
        Assert.Single(records);
        Assert.Equal("A1", (string)records[0]["achievement_id"]);
        Assert.Equal("Stacker", (string)records[0]["achievementName"]);
        Assert.Equal(4, (int)records[0]["intValue"]);
        Assert.True((bool)records[0]["isComplete"]);
        Assert.Equal(2f, (float)records[0]["ypos"]);

        ball.velocity = new Vector3(10, 0, 0);
        Host.Run(0.5f);
        ball.velocity = new Vector3(-10, 0, 0);
        Host.Run(0.5f);
        records = (JArray)JObject.Parse(File.ReadAllText(file))["user_Achievements"];
        Assert.Equal(2, records.Count);
        Directory.Delete(data, true);
    }
}
