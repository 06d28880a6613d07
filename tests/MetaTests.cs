/*
 * xUnit tests that drive Steam stats and achievements, a JSON achievement log on disk, an object
 * pool, a website button, a post-processing material cache and a wheel controller through Scene
 * and Host. Each test begins with Host.Clear, builds its objects with Scene.Make, steps time with
 * Host.Run or Host.Frame, and then checks Host.Log, component fields and SteamUserStats. Steam
 * values written before the stats component exists act as data from an earlier session. The file
 * tests point Host.DataPath at a fresh temporary folder and read back the JSON that the activities
 * append there.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class MetaTests
{
    /// <summary>
    /// Creates a SteamManager only if none is initialized yet, so a caller that made one earlier
    /// keeps it. The callback adds the name of each achievement Steam reports as stored to the
    /// caller's list, so tests can assert both which achievements were stored and in what order.
    /// </summary>
    static SteamStatsAndAchievements Steam(List<string> stored)
    {
        if (!SteamManager.Initialized) Scene.Make("SteamManager", Vector3.zero, typeof(SteamManager));
        var stats = Scene.Make("Stats", Vector3.zero, typeof(SteamStatsAndAchievements)).GetComponent<SteamStatsAndAchievements>();
        Callback<UserAchievementStored_t>.Create(e => stored.Add(e.m_rgchAchievementName));
        return stats;
    }

    /// <summary>
    /// The object starts inactive so statsAndAch and AchievementChoice are assigned before the
    /// component is first enabled. Only then is it activated, and only if active is true. Leaving
    /// it inactive lets a test choose the moment each achievement fires.
    /// </summary>
    static GameObject Achievement(SteamStatsAndAchievements stats, Achievements.AchievementEnum choice, bool active = false)
    {
        var go = Scene.Make("Achievement" + choice, Vector3.zero);
        go.SetActive(false);
        var achievement = go.AddComponent<Achievements>();
        achievement.statsAndAch = stats;
        achievement.AchievementChoice = choice;
        go.SetActive(active);
        return go;
    }

    [Fact]
    public void J84_AchievementObjectsActivated_SetAndStoreTheirSteamAchievementsOnce_StatsLoadedAtStart()
    {
        Host.Clear();
        var stored = new List<string>();
        Scene.Make("SteamManager", Vector3.zero, typeof(SteamManager));
        // The Freedom stat is written before the stats component exists, so it has to come from
        // the stats loaded at start; the first run is expected to store BH_001_Freedom for it.
        SteamUserStats.SetStat("Freedom", 1);
        var stats = Steam(stored);
        var trash = Achievement(stats, Achievements.AchievementEnum.Trash1, true);
        var none = Achievement(stats, Achievements.AchievementEnum.none);
        var calendar = Achievement(stats, Achievements.AchievementEnum.Calendar);
        var pbj = Achievement(stats, Achievements.AchievementEnum.Pbj);
        Host.Run(0.1f);
        Assert.Contains("Received stats and achievements from Steam\n", Host.Log);
        // After the first 0.1 s only the active Trash1 object has fired. Calendar, Pbj and none
        // are still inactive.
        Assert.Equal(new[] { "BH_001_Freedom", "BH_012_Trash1" }, stored);

        none.SetActive(true);
        calendar.SetActive(true);
        pbj.SetActive(true);
        Host.Run(0.1f);
        // Turning Trash1 off and on again must not unlock it a second time. The Single assertion
        // on its unlock message checks this.
        trash.SetActive(false);
        trash.SetActive(true);
        Host.Run(0.1f);
        Assert.Contains("No achievement setup on Achievementnone (UnityEngine.GameObject)", Host.Log);
        Assert.Equal(new[] { "BH_001_Freedom", "BH_012_Trash1", "BH_060_Calendar", "BH_071_Pbj" }, stored);
        Assert.Single(Host.Log, l => l == "Achievement 'BH_012_Trash1' unlocked!");
        Assert.Contains("Achievement 'BH_071_Pbj' unlocked!", Host.Log);
        // Two successful stores are expected over the three runs: one for Freedom and Trash1, one
        // for Calendar and Pbj. The last run only re-enables Trash1 and stores nothing new.
        Assert.Equal(2, Host.Log.Count(l => l == "StoreStats - success"));
        Assert.Equal(4, stats.m_Achievements.Count(a => a.m_bAchieved));
        SteamUserStats.GetAchievement("BH_060_Calendar", out bool achieved);
        Assert.True(achieved);
        Assert.True(SteamUserStats.GetStat("FeetTraveled", out float _));
    }

    [Fact]
    public void Achievements_EveryChoiceUnlocksItsOwnSteamAchievement()
    {
        Host.Clear();
        var all = new List<string>();
        // Every value except none gets its own Host.Clear and Steam setup, so each pass stores
        // exactly one achievement and stored[0] belongs to that choice alone.
        foreach (Achievements.AchievementEnum choice in System.Enum.GetValues(typeof(Achievements.AchievementEnum)))
        {
            if (choice == Achievements.AchievementEnum.none) continue;
            Host.Clear();
            var stored = new List<string>();
            var achievement = Achievement(Steam(stored), choice);
            Host.Run(0.1f);
            achievement.SetActive(true);
            Host.Run(0.1f);
            Assert.Single(stored);
            // The stored id must end with the enum name, ignoring case, so a choice is tied to its
            // own BH_ id and not to a neighbour's.
            Assert.EndsWith(choice.ToString(), stored[0], System.StringComparison.OrdinalIgnoreCase);
            all.Add(stored[0]);
        }
        // Both sides are sorted before comparing, so order does not matter but counts do. A choice
        // that maps to a shared id, or a BH_ id that no choice reaches (other than BH_055), makes
        // the lengths or contents differ.
        var ids = System.Enum.GetNames(typeof(SteamStatsAndAchievements.Achievement)).Where(n => n.StartsWith("BH_") && n != "BH_055");
        Assert.Equal(ids.OrderBy(n => n), all.OrderBy(n => n));
    }

    [Fact]
    public void SteamStats_AchievedFlagsAndWinAndDistanceStatsFromEarlierSessions_DecideWhatIsStored()
    {
        Host.Clear();
        Scene.Make("SteamManager", Vector3.zero, typeof(SteamManager));
        // These writes and the StoreStats call happen before any stats component exists. The frame
        // lets the store finish, so the component created next loads them as values from an
        // earlier session.
        SteamUserStats.SetAchievement("BH_012_Trash1");
        SteamUserStats.SetStat("NumWins", 1);
        SteamUserStats.SetStat("FeetTraveled", 6000f);
        SteamUserStats.StoreStats();
        Host.Frame();
        var stored = new List<string>();
        var stats = Steam(stored);
        Achievement(stats, Achievements.AchievementEnum.Trash1, true);
        Host.Run(0.1f);
        // Trash1 was already achieved, so activating its object is expected to store nothing for
        // it. One win and 6000 feet are expected to reach the win and distance achievements, so
        // only those two ids are stored.
        Assert.Equal(new[] { "ACH_WIN_ONE_GAME", "ACH_TRAVEL_FAR_ACCUM" }, stored);
        Assert.True(stats.m_Achievements.Single(a => a.m_eAchievementID == SteamStatsAndAchievements.Achievement.BH_012_Trash1).m_bAchieved);
        SteamUserStats.GetStat("FeetTraveled", out float feet);
        // The distance stat loaded from the earlier session must come back unchanged at 6000, and
        // must not be reset by the new session.
        Assert.Equal(6000f, feet);
    }

    [Fact]
    public void SteamStats_EnabledBeforeSteamStarts_NeverCallsSteamNorEvaluates()
    {
        Host.Clear();
        // The stats component and an achievement are created and run before any SteamManager
        // exists. Creating the manager afterwards must still produce no log lines and no unlock.
        var stats = Scene.Make("Stats", Vector3.zero, typeof(SteamStatsAndAchievements)).GetComponent<SteamStatsAndAchievements>();
        Achievement(stats, Achievements.AchievementEnum.Trash1, true);
        Host.Run(0.1f);
        Scene.Make("SteamManager", Vector3.zero, typeof(SteamManager));
        Host.Run(0.1f);
        Assert.Empty(Host.Log);
        SteamUserStats.GetAchievement("BH_012_Trash1", out bool achieved);
        Assert.False(achieved);
    }

    [Fact]
    public void J85_SteamTester_LogsPersonaNameAndOverlayOpenedAndClosed_OnlyOnceSteamRuns()
    {
        Host.Clear();
        // This tester is created before Steam runs. The single Player entry in the final log shows
        // it stays silent even after the SteamManager appears.
        Scene.Make("EarlyTester", Vector3.zero, typeof(SteamTester));
        Host.Frame();
        Assert.Empty(Host.Log);
        Scene.Make("SteamManager", Vector3.zero, typeof(SteamManager));
        Scene.Make("Tester", Vector3.zero, typeof(SteamTester));
        Host.Frame();
        SteamAPI.SetOverlay(true);
        Host.Frame();
        SteamAPI.SetOverlay(false);
        Host.Frame();
        // Expected log: the persona name logged once by the tester created after Steam started,
        // then one line for each overlay state change.
        Assert.Equal(new[] { "Player", "Steam Overlay has been activated", "Steam Overlay has been closed" }, Host.Log);
    }

    static string DataFolder()
    {
        // A GUID in N format (32 hex digits, no hyphens) gives each test its own folder. The
        // Resources subfolder is created up front because the JSON file lives there.
        string data = Path.Combine(Path.GetTempPath(), "meta-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(data, "Resources"));
        // Host.DataPath is assigned as well as returned, so components that resolve the log path
        // through it write into this folder.
        return Host.DataPath = data;
    }

    static JArray Records(string data) =>
        (JArray)JObject.Parse(File.ReadAllText(Path.Combine(data, "Resources", "UserAchievements.json")))["user_Achievements"];

    /// <summary>
    /// Each activity gets a trigger volume of size 1 at the given position. Its name is also its
    /// achievement id, so records can be matched back to the activity that wrote them. The intValue
    /// of 4 lets tests check that numeric fields are copied into the record.
    /// </summary>
    static Activity Act(string id, Vector3 position, bool testMe = false)
    {
        var activity = Scene.Make(id, position, typeof(Activity)).GetComponent<Activity>();
        Scene.Trigger(activity.gameObject, 1);
        activity.achievement_id = id;
        activity.achievementName = id + " done";
        activity.achievementType = "toy";
        activity.intValue = 4;
        activity.testMe = testMe;
        return activity;
    }

    [Fact]
    public void J86_ActivitiesEnteredOrTestedAtStart_AppendRecordsToTheLocalLog_NoFileAtFirst()
    {
        Host.Clear();
        string data = DataFolder();
        Scene.Make("UserData", new Vector3(1, 2, 3), typeof(UserDataMangler));
        Act("A1", Vector3.zero);
        Act("A2", new Vector3(0, 0, 10), true);
        // A3 is switched to collisionEnter while it keeps a trigger volume. The ball crosses x =
        // -3 about 0.6 s into the run (from x = 3 at 10 units per second), yet A3 is expected to
        // stay out of the file.
        Act("A3", new Vector3(-3, 0, 0))._activityType = Activity.activityType.collisionEnter;
        // The ball starts at x = 3 and moves at -10 per second, so it enters A1's unit trigger at
        // the origin within roughly 0.2–0.3 s. A2 at z = 10 is never touched and is recorded only
        // because testMe is set.
        Scene.Body("Ball", new Vector3(3, 0, 0), new Vector3(-10, 0, 0));
        Host.Run(2.1f);
        Assert.Contains("tryna LoadSavedUserAchievements from 0 files", Host.Log);
        var records = Records(data);
        Assert.Equal(new[] { "A1", "A2" }, records.Select(r => (string)r["achievement_id"]).OrderBy(s => s));
        // ypos is expected to be 2, the y of the UserData object at (1, 2, 3), not the y of any
        // activity.
        Assert.All(records, r => Assert.True((bool)r["isComplete"] && (float)r["ypos"] == 2f && (int)r["intValue"] == 4));
        Assert.Equal("A1 done", (string)records.Single(r => (string)r["achievement_id"] == "A1")["achievementName"]);
        Directory.Delete(data, true);
    }

    [Fact]
    public void LocalLog_EarlierFileIsLoaded_ANewCompletionIsAppendedOnce()
    {
        Host.Clear();
        string data = DataFolder();
        // A prior file with a single record is written before the UserData object is created, so
        // the load at start has something to read.
        File.WriteAllText(Path.Combine(data, "Resources", "UserAchievements.json"),
            "{\"user_Achievements\":[{\"achievement_id\":\"OLD\",\"achievementName\":\"Old\"}]}");
        Scene.Make("UserData", Vector3.zero, typeof(UserDataMangler));
        Act("A1", Vector3.zero);
        var ball = Scene.Body("Ball", new Vector3(3, 0, 0), new Vector3(-10, 0, 0));
        Host.Run(0.5f);
        // The ball passed the origin once during the first half second and ended at about x = -2.
        // Reversing it makes it cross A1 a second time.
        ball.velocity = new Vector3(10, 0, 0);
        Host.Run(0.5f);
        Assert.Contains("Loading User Achievement Old", Host.Log);
        // The loaded record stays first and A1 is appended after it only once, although the ball
        // entered A1 twice.
        Assert.Equal(new[] { "OLD", "A1" }, Records(data).Select(r => (string)r["achievement_id"]));
        Directory.Delete(data, true);
    }

    [Fact]
    public void J87_PoolReusesItsCopiesRoundRobin_ASecondPoolForThePrefabIsIgnored()
    {
        Host.Clear();
        Scene.Make("Pool", Vector3.zero, typeof(PoolManager));
        var prefab = Scene.Make("Ball", Vector3.zero, typeof(ParticleSystem));
        prefab.SetActive(false);
        PoolManager.instance.CreatePool(prefab, 2);
        // The second CreatePool for the same prefab must add nothing. Only two copies are found
        // afterwards, not seven.
        PoolManager.instance.CreatePool(prefab, 5);
        for (int i = 1; i <= 3; i++)
            PoolManager.instance.ResuseObject(prefab, new Vector3(i, 0, 0), Quaternion.identity);
        // The prefab itself is inactive, so FindObjectsOfType returns only the pooled copies.
        var copies = Object.FindObjectsOfType<ParticleSystem>().OrderBy(p => p.transform.position.x).ToArray();
        // Round robin over two copies puts copy one at x = 1, then copy two at x = 2, then copy
        // one again at x = 3. The x = 1 position is overwritten, leaving x values 2 and 3.
        Assert.Equal(new[] { 2f, 3f }, copies.Select(p => p.transform.position.x));
        // Sorted by x, the copy at 2 was played once and the copy at 3 (reused) twice.
        Assert.Equal(new[] { 1, 2 }, copies.Select(p => p.PlayCount));
        Assert.Equal("Ball(Clone)", copies[0].name);
    }

    [Fact]
    public void J88_WebsiteButtonClicked_OpensTheStudioAddress()
    {
        Host.Clear();
        // The Website message is sent directly, with no click simulation. The log must hold the
        // single OpenURL line and nothing else.
        Host.SendMessage(Scene.Make("WebsiteButton", Vector3.zero, typeof(wwwButton)), "Website");
        Assert.Equal(new[] { "Application.OpenURL: https://www.studio.example" }, Host.Log);
    }

    [Fact]
    public void J89_MaterialFactory_OneCachedMaterialPerShader_UnknownShaderThrows_DisposeDestroysThem()
    {
        Host.Clear();
        Shader.Load("Hidden/Post FX/Bloom");
        Shader.Load("Hidden/Post FX/Uber");
        var factory = new MaterialFactory();
        var bloom = factory.Get("Hidden/Post FX/Bloom");
        var uber = factory.Get("Hidden/Post FX/Uber");
        // A second Get with the same shader name must return the cached instance, not a new
        // material.
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Same(Shader.Find("Hidden/Post FX/Uber"), uber.shader);
        // The material name is built as "PostFX - " plus the last path segment of the shader name.
        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Equal(HideFlags.DontSave, uber.hideFlags);
        var e = Assert.Throws<System.ArgumentException>(() => factory.Get("Hidden/Post FX/Fog"));
        Assert.Equal("Shader not found (Hidden/Post FX/Fog)", e.Message);
        // The failed lookup for Fog must not be cached. Once the shader is loaded, the same name
        // succeeds.
        Shader.Load("Hidden/Post FX/Fog");
        Assert.Equal("PostFX - Fog", factory.Get("Hidden/Post FX/Fog").name);
        factory.Dispose();
        // A frame is stepped before the check because Unity destroys objects at frame end. After
        // that, destroyed materials compare equal to null.
        Host.Frame();
        Assert.True(bloom == null && uber == null);
        // Get after Dispose returns a non-null material, so the cache was emptied rather than left
        // holding destroyed entries.
        Assert.True(factory.Get("Hidden/Post FX/Bloom") != null);
    }

    [Fact]
    public void J89_WheelController_ArrowKeysSpinTheWheel_RendererShowsClampedMotion()
    {
        Host.Clear();
        var screen = Scene.Make("MotionVectors", Vector3.zero, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        screen.sharedMaterial = new Material(Shader.Load("Standard"));
        var wheel = Scene.Make("Wheel", Vector3.zero, typeof(Rigidbody), typeof(ExampleWheelController));
        var body = wheel.GetComponent<Rigidbody>();
        body.useGravity = false;
        var controller = wheel.GetComponent<ExampleWheelController>();
        controller.acceleration = 20;
        controller.motionVectorRenderer = screen;
        Host.SetKey(KeyCode.UpArrow, true);
        Host.Run(0.5f);
        // After half a second of Up alone, the motion amount is expected to be small and positive,
        // between 0.08 and 0.1.
        Assert.InRange(screen.material.GetFloat("_MotionAmount"), 0.08f, 0.1f);
        // Up is still held here, so both arrows are pressed for the next 1.5 s.
        Host.SetKey(KeyCode.DownArrow, true);
        Host.Run(1.5f);
        Assert.InRange(body.angularVelocity.x, -40f, -30f);
        // The motion amount is clamped at 0.25. Its sign is the opposite of the sign expected for
        // angularVelocity.x.
        Assert.Equal(0.25f, screen.material.GetFloat("_MotionAmount"));
        Host.SetKey(KeyCode.UpArrow, false);
        // Releasing Up leaves Down alone. Within 4 s the wheel is expected to turn the other way
        // and the motion amount to clamp at -0.25.
        Host.Run(4f);
        Assert.InRange(body.angularVelocity.x, 30f, 45f);
        Assert.Equal(-0.25f, screen.material.GetFloat("_MotionAmount"));
    }
}
