using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class MetaTests
{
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
