/*
 * Turns in-game progress counters and a few win and distance totals into Steam achievement unlocks
 * and stat uploads, using the Steamworks.NET wrappers. OnEnable registers three Steam callbacks.
 * Update first asks Steam for the current user's stats. Once OnUserStatsReceived reports success
 * and sets m_bStatsValid, Update checks each not-yet-achieved entry of m_Achievements against its
 * counter every frame. Public setter methods overwrite the counters, and UnlockAchievement marks
 * an entry and flags a store, which the same Update pass then sends with StoreStats. When Steam
 * rejects a stored value, OnUserStatsStored reloads everything through OnUserStatsReceived.
 */
using UnityEngine;
using Steamworks;

/// <summary>
/// Unity drives OnEnable and Update on this MonoBehaviour. OnEnable, Update and OnUserStatsReceived
/// all return early while SteamManager.Initialized is false, so without Steam no request,
/// evaluation or upload ever happens.
/// </summary>
public class SteamStatsAndAchievements : MonoBehaviour
{
    //Our GameID
    private CGameID m_GameID;

    //Did we get the stats from Steam?
    private bool m_bRequestedStats;
    /// <summary>
    /// Set only by a successful OnUserStatsReceived for this game, and cleared only by OnEnable.
    /// Until it is set, Update may request stats but evaluates no achievements and stores nothing,
    /// so values given to the setters before then wait in their fields.
    /// </summary>
    private bool m_bStatsValid;

    //Should we store stats this frame?
    private bool m_bStoreStats;

    //Current Stat details
    private float m_flGameFeetTraveled;
    private float m_ulTickCountGameStart;
    private double m_flGameDurationSeconds;
    /// <summary>
    /// Unlike the other item counters, this one is also filled from the Steam stat "Freedom" in
    /// OnUserStatsReceived. A later reload, including the one triggered after a rejected store,
    /// overwrites whatever Freedom() last set.
    /// </summary>
    private int freedom;
    /// <summary>
    /// The item counters from here down to nightLight are written only by their setters and read
    /// only by the matching switch case in Update. They start at 0 for each new instance, OnEnable
    /// does not reset them, and Update never sends them to Steam.
    /// </summary>
    private int top;
    private int fuel;
    private int boss;
    private int driver;
    private int dimension;
    private int pacifier;
    private int piano;
    private int books;
    private int unicorn;
    private int vCR;
    private int trash1;
    private int trash2;
    private int trash3;
    private int trash4;
    private int diary;
    private int guitar;
    private int drum;
    private int robot;
    private int telescope;
    private int bSOD;
    private int binders;
    private int corkBoard;
    private int trophies;
    private int glasses;
    private int stereo;
    private int shoes;
    private int slippers;
    private int moon;
    private int helmet;
    private int viewMaster;
    private int elephant;
    private int monkey;
    private int foamGun;
    private int toyCar1;
    private int toyCar2;
    private int toyCar3;
    private int soccer;
    private int gamma;
    private int glider;
    private int squirt;
    private int frog;
    private int ants;
    private int cowboy;
    private int sunglasses;
    private int loafers;
    private int ring;
    private int pluto;
    private int baseball;
    private int bat;
    private int clock;
    private int soap;
    private int soggy;
    private int mat;
    /// <summary>
    /// This field shares its name with an enum member. Inside the class, the bare name BH_055 means
    /// this int field, while the switch has to reach the enum value as Achievement.BH_055.
    /// </summary>
    private int BH_055;
    private int pizza;
    private int duck;
    private int boat;
    private int toothbrush;
    private int calendar;
    private int laundry;
    private int cake;
    private int carrot;
    private int babyfood;
    private int dishes;
    private int call;
    private int cups;
    private int cat;
    private int scratch;
    private int pots;
    private int pbj;
    private int cheese;
    private int nightLight;
    /// <summary>
    /// Loaded from "NumGames" and written back to it in Update. Nothing in this class changes it
    /// between load and upload, so the store sends back the loaded value.
    /// </summary>
    private int m_nTotalGamesPlayed;
    /// <summary>
    /// Drives both win achievements: any nonzero value unlocks ACH_WIN_ONE_GAME, and 100 or more
    /// unlocks ACH_WIN_100_GAMES.
    /// </summary>
    private int m_nTotalNumWins;
    private int m_nTotalNumLosses;
    /// <summary>
    /// The accumulated distance, loaded from "FeetTraveled" and uploaded to it again. It is
    /// compared with 5280 for ACH_TRAVEL_FAR_ACCUM.
    /// </summary>
    private float m_flTotalFeetTraveled;
    private float m_flMaxFeetTraveled;
    private float m_flAverageSpeed;

    //Steam Callbacks
    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    /// <summary>
    /// OnEnable assigns fresh registrations to these fields each time the component is enabled
    /// while Steam is initialized.
    /// </summary>
    protected Callback<UserStatsStored_t> m_UserStatsStored;
    /// <summary>
    /// Bound to OnAchievementStored, which only logs what Steam reports for a stored achievement.
    /// </summary>
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;
    /// <summary>
    /// Lists every achievement Update evaluates, in evaluation order. Each entry is a mutable
    /// Achievement_t whose m_bAchieved is filled from Steam and set by UnlockAchievement. The names
    /// and empty descriptions given here are replaced by Steam's display texts for each entry whose
    /// GetAchievement lookup succeeds. An achievement with no entry here is never evaluated.
    /// </summary>
    public Achievement_t[] m_Achievements = new Achievement_t[] {
        new Achievement_t(Achievement.BH_001_Freedom, "Great Escape!", ""),
        new Achievement_t(Achievement.BH_002_Top, "To the Top", ""),
        new Achievement_t(Achievement.BH_003_Fuel, "Fueled Up", ""),
        new Achievement_t(Achievement.BH_004_Boss, "Like a Boss", ""),
        new Achievement_t(Achievement.BH_005_Driver, "Baby Driver", ""),
        new Achievement_t(Achievement.BH_006_3ddimension, "The Third Dimention", ""),
        new Achievement_t(Achievement.BH_007_Pacifier, "Good Baby", ""),
        new Achievement_t(Achievement.BH_008_Piano, "Channeling Mozart", ""),
        new Achievement_t(Achievement.BH_009_Books, "Avid Reader", ""),
        new Achievement_t(Achievement.BH_010_Unicorn, "Unicorn", ""),
        new Achievement_t(Achievement.BH_011_VCR, "Peanut Butter Moive Time", ""),
        new Achievement_t(Achievement.BH_012_Trash1, "''Boom-Shaka-Laka''", ""),
        new Achievement_t(Achievement.BH_013_Trash2, "''Whoomp, there it is''", ""),
        new Achievement_t(Achievement.BH_014_Trash3, "''From Downtown!''", ""),
        new Achievement_t(Achievement.BH_015_Trash4, "''He's on Fire!''", ""),
        new Achievement_t(Achievement.BH_016_Diary, "Editor", ""),
        new Achievement_t(Achievement.BH_017_Guitar, "Solo Artist", ""),
        new Achievement_t(Achievement.BH_018_Drum, "Little Drummer Boy", ""),
        new Achievement_t(Achievement.BH_019_Robot, "Reboot", ""),
        new Achievement_t(Achievement.BH_020_Telescope, "Star Gazer", ""),
        new Achievement_t(Achievement.BH_021_BSOD, "Elite Hacker", ""),
        new Achievement_t(Achievement.BH_022_Binders, "Taking Notes", ""),
        new Achievement_t(Achievement.BH_023_CorkBoard, "Photo Editor", ""),
        new Achievement_t(Achievement.BH_024_Trophies, "Award Ceremony", ""),
        new Achievement_t(Achievement.BH_025_Glasses, "Get Smart", ""),
        new Achievement_t(Achievement.BH_026_Stereo, "Fine Tuning", ""),
        new Achievement_t(Achievement.BH_027_Slippers, "Cozy", ""),
        new Achievement_t(Achievement.BH_028_Shoes, "Hand Me Downs", ""),
        new Achievement_t(Achievement.BH_029_Moon, "Man on the Moon", ""),
        new Achievement_t(Achievement.BH_030_Helmet, "One Small Step", ""),
        new Achievement_t(Achievement.BH_031_ViewMaster, "A Whole New World", ""),
        new Achievement_t(Achievement.BH_032_Elephant, "Elephant in the Room", ""),
        new Achievement_t(Achievement.BH_033_Monkey, "Monkey Business", ""),
        new Achievement_t(Achievement.BH_034_FoamGun, "Armed and Dangerous", ""),
        new Achievement_t(Achievement.BH_035_ToyCar1, "Pole Position", ""),
        new Achievement_t(Achievement.BH_036_ToyCar2, "Back in Time", ""),
        new Achievement_t(Achievement.BH_037_ToyCar3, "Daredevil", ""),
        new Achievement_t(Achievement.BH_038_Soccer, "GOOOOAL", ""),
        new Achievement_t(Achievement.BH_039_Gamma, "Epic Battle", ""),
        new Achievement_t(Achievement.BH_040_Glider, "First Flight", ""),
        new Achievement_t(Achievement.BH_041_Squirt, "Wet and Wild", ""),
        new Achievement_t(Achievement.BH_042_Frog, "Hippity Hoppity", ""),
        new Achievement_t(Achievement.BH_043_Ants, "Game Over Man!", ""),
        new Achievement_t(Achievement.BH_044_Cowboy, "Howdy Partner", ""),
        new Achievement_t(Achievement.BH_045_Sunglasses, "The Cool Kid", ""),
        new Achievement_t(Achievement.BH_046_Loafers, "A Mile in His Shoes", ""),
        new Achievement_t(Achievement.BH_047_Ring, "My Precious", ""),
        new Achievement_t(Achievement.BH_048_Pluto, "Ninth Planet", ""),
        new Achievement_t(Achievement.BH_049_Baseball, "Mint Condition", ""),
        new Achievement_t(Achievement.BH_050_Bat, "Home Run", ""),
        new Achievement_t(Achievement.BH_051_Clock, "Time Stopper", ""),
        new Achievement_t(Achievement.BH_052_Soap, "My Beloved Ice Cream Bar", ""),
        new Achievement_t(Achievement.BH_053_Soggy, "Soggy Bottom", ""),
        new Achievement_t(Achievement.BH_054_Mat, "Wash Your Feet", ""),
        new Achievement_t(Achievement.BH_055, "", ""),
        new Achievement_t(Achievement.BH_056_Pizza, "A Piece of Pie", ""),
        new Achievement_t(Achievement.BH_057_Duck, "Southern Migration", ""),
        new Achievement_t(Achievement.BH_058_Boat, "Floater", ""),
        new Achievement_t(Achievement.BH_059_Toothbrush, "Potty Mouth", ""),
        new Achievement_t(Achievement.BH_060_Calendar, "Chance of Rain", ""),
        new Achievement_t(Achievement.BH_061_Laundry, "Pre-Soak", ""),
        new Achievement_t(Achievement.BH_062_Cake, "The Cake is a Lie", ""),
        new Achievement_t(Achievement.BH_063_Carrot, "Rabbit Food", ""),
        new Achievement_t(Achievement.BH_064_Babyfood, "Picky Eater", ""),
        new Achievement_t(Achievement.BH_065_Dishes, "Butter Fingers", ""),
        new Achievement_t(Achievement.BH_066_Call, "Call Waiting", ""),
        new Achievement_t(Achievement.BH_067_Cups, "Another!", ""),
        new Achievement_t(Achievement.BH_068_Cat, "The Good Stuff", ""),
        new Achievement_t(Achievement.BH_069_Scratch, "Grumpy Cat", ""),
        new Achievement_t(Achievement.BH_070_Pots, "Percussionist", ""),
        new Achievement_t(Achievement.BH_071_Pbj, "PB&J", ""),
        new Achievement_t(Achievement.BH_072_Cheese, "The Big Cheese", ""),
        new Achievement_t(Achievement.BH_073_NightLight, "Let There Be Light", ""),
        new Achievement_t(Achievement.ACH_WIN_ONE_GAME, "Winner", ""),
        new Achievement_t(Achievement.ACH_WIN_100_GAMES, "Champion", ""),
        new Achievement_t(Achievement.ACH_TRAVEL_FAR_ACCUM, "Interstellar", ""),
        new Achievement_t(Achievement.ACH_TRAVEL_FAR_SINGLE, "Orbiter", ""),
    };

    /// <summary>
    /// Binds the three Steam handlers and clears the request flags so Update asks for stats again.
    /// When Steam is not initialized it returns before touching anything, leaving the flags and any
    /// earlier registrations as they were.
    /// </summary>
    void OnEnable()
    {
        // Without Steam there is no app ID to cache and nothing to register for.
        if (!SteamManager.Initialized)
            return;

        // Cache the GameID for use in the Callbacks
        m_GameID = new CGameID(SteamUtils.GetAppID());

        // The handlers are bound before Update sends its first request, because the answer to
        // RequestCurrentStats arrives only through this UserStatsReceived_t registration.
        m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
        m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
        m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

        // These need to be reset to get the stats upon an Assembly reload in the Editor.
        m_bRequestedStats = false;
        // Neither m_bStoreStats nor the counters are reset here, so a pending store and earlier
        // setter values survive a disable and enable.
        m_bStatsValid = false;
    }
  

    // Update is called once per frame
    void Update()
    {
        // Without Steam every frame stops here, with no request, no evaluation and no store.
        if (!SteamManager.Initialized)
            return;

        // This block runs every frame until a request succeeds. Success only means the request was
        // sent; the data arrive later in OnUserStatsReceived.
        if (!m_bRequestedStats)
        {
            // Is Steam Loaded? if no, can't get stats, done
            if (!SteamManager.Initialized)
            {
                m_bRequestedStats = true;
                return;
            }

            // If yes, request our stats
            bool bSuccess = SteamUserStats.RequestCurrentStats();

            // This function should only return false if we weren't logged in, and we already checked that.
            // But handle it being false again anyway, just ask again later.
            m_bRequestedStats = bSuccess;
        }

        // Nothing is evaluated or stored until Steam's achieved state has been loaded. This keeps
        // an achievement Steam already holds from being unlocked and uploaded again.
        if (!m_bStatsValid)
            return;

        // Evaluate achievements
        foreach (Achievement_t achievement in m_Achievements)
        {
            // Achieved entries are skipped, so each unlock is sent at most once per load. A reload
            // in OnUserStatsReceived replaces these flags with Steam's values.
            if (achievement.m_bAchieved)
                continue;

            // Each case compares one counter with its threshold. An entry whose ID has no case
            // here stays locked.
            switch (achievement.m_eAchievementID)
            {
                // Every item case follows this pattern: the int counter is converted to float for
                // the comparison. A value of 0 or any negative value leaves the achievement
                // locked, while 1, 2 or more unlocks it on this frame.
                case Achievement.BH_001_Freedom:
                    if (freedom >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_002_Top:
                    if (top >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_003_Fuel:
                    if (fuel >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_004_Boss:
                    if (boss >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_005_Driver:
                    if (driver >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_006_3ddimension:
                    if (dimension >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_007_Pacifier:
                    if (pacifier >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_008_Piano:
                    if (piano >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_009_Books:
                    if (books >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_010_Unicorn:
                    if (unicorn >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_011_VCR:
                    if (vCR >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_012_Trash1:
                    if (trash1 >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_013_Trash2:
                    if (trash2 >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_014_Trash3:
                    if (trash3 >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_015_Trash4:
                    if (trash4 >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_016_Diary:
                    if (diary >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_017_Guitar:
                    if (guitar >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_018_Drum:
                    if (drum >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_019_Robot:
                    if (robot >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_020_Telescope:
                    if (telescope >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_021_BSOD:
                    if (bSOD >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_022_Binders:
                    if (binders >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_023_CorkBoard:
                    if (corkBoard >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_024_Trophies:
                    if (trophies >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_025_Glasses:
                    if (glasses >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_026_Stereo:
                    if (stereo >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_027_Slippers:
                    if (slippers >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_028_Shoes:
                    if (shoes >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_029_Moon:
                    if (moon >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_030_Helmet:
                    if (helmet >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_031_ViewMaster:
                    if (viewMaster >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_032_Elephant:
                    if (elephant >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_033_Monkey:
                    if (monkey >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_034_FoamGun:
                    if (foamGun >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_035_ToyCar1:
                    if (toyCar1 >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_036_ToyCar2:
                    if (toyCar2 >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_037_ToyCar3:
                    if (toyCar3 >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_038_Soccer:
                    if (soccer >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_039_Gamma:
                    if (gamma >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_040_Glider:
                    if (glider >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_041_Squirt:
                    if (squirt >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_042_Frog:
                    if (frog >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_043_Ants:
                    if (ants >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_044_Cowboy:
                    if (cowboy >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_045_Sunglasses:
                    if (sunglasses >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_046_Loafers:
                    if (loafers >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_047_Ring:
                    if (ring >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_048_Pluto:
                    if (pluto >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_049_Baseball:
                    if (baseball >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_050_Bat:
                    if (bat >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_051_Clock:
                    if (clock >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_052_Soap:
                    if (soap >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_053_Soggy:
                    if (soggy >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_054_Mat:
                    if (mat >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                // Achievement.BH_055 is the enum member; the bare BH_055 in the test below is the
                // int field.
                case Achievement.BH_055:
                    if (BH_055 >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_056_Pizza:
                    if (pizza >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_057_Duck:
                    if (duck >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_058_Boat:
                    if (boat >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_059_Toothbrush:
                    if (toothbrush >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_060_Calendar:
                    if (calendar >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_061_Laundry:
                    if (laundry >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_062_Cake:
                    if (cake >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_063_Carrot:
                    if (carrot >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_064_Babyfood:
                    if (babyfood >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_065_Dishes:
                    if (dishes >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_066_Call:
                    if (call >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_067_Cups:
                    if (cups >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_068_Cat:
                    if (cat >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_069_Scratch:
                    if (scratch >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_070_Pots:
                    if (pots >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_071_Pbj:
                    if (pbj >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_072_Cheese:
                    if (cheese >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case Achievement.BH_073_NightLight:
                    if (nightLight >= 1.0f)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                // Any nonzero win count unlocks this, including a negative one: 1 win unlocks it,
                // 0 does not.
                case Achievement.ACH_WIN_ONE_GAME:
                    if (m_nTotalNumWins != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                // Uses the same wins field as the case above: 99 leaves it locked and 100 unlocks
                // it. If the count is loaded at 100 while neither win achievement is achieved,
                // both unlock in the same pass.
                case Achievement.ACH_WIN_100_GAMES:
                    if (m_nTotalNumWins >= 100)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                // Uses the accumulated total, not the per-game value: 5279.9 stays locked and 5280
                // unlocks.
                case Achievement.ACH_TRAVEL_FAR_ACCUM:
                    if (m_flTotalFeetTraveled >= 5280)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                // Uses the per-game field m_flGameFeetTraveled rather than the accumulated total;
                // a value of 500 or more unlocks it.
                case Achievement.ACH_TRAVEL_FAR_SINGLE:
                    if (m_flGameFeetTraveled >= 500)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
            }

        }

        //Set stats in Steam if necessary
        if (m_bStoreStats)
        {
            // already set any achievements in UnlockAchievement

            // set stats

            SteamUserStats.SetStat("NumGames", m_nTotalGamesPlayed);
            // The SetStat calls change only Steam's local copy of the stats. StoreStats on the
            // last line sends them together with any achievements set by UnlockAchievement in the
            // loop above.
            SteamUserStats.SetStat("NumWins", m_nTotalNumWins);
            SteamUserStats.SetStat("NumLosses", m_nTotalNumLosses);
            SteamUserStats.SetStat("FeetTraveled", m_flTotalFeetTraveled);
            SteamUserStats.SetStat("MaxFeetTraveled", m_flMaxFeetTraveled);
            // If StoreStats returns false, m_bStoreStats stays set and the whole set-and-store
            // block runs again next frame. If it returns true, the flag is cleared, and the
            // outcome of the upload arrives later in OnUserStatsStored.
            m_bStoreStats = !SteamUserStats.StoreStats();
        }

    }

    //freedom
    public void Freedom(int freedomNum)
    {
        // Each setter overwrites its counter with the given value rather than adding to it, and
        // does nothing else. The unlock check happens in the next Update once stats are valid.
        // Passing 0 after an unlock does not relock anything, because achieved entries are
        // skipped.
        freedom = freedomNum;
    }

    //top
    public void Top(int TopNum)
    {
        top = TopNum;
    }

    //fuel
    public void Fuel(int fuelNum)
    {
        fuel = fuelNum;
    }

    //boss
    public void Boss(int bossNum)
    {
        boss = bossNum;
    }

    //driver
    public void Driver(int driverNum)
    {
        driver = driverNum;
    }

    //3d
    public void Dimention(int dimensionNum)
    {
        // Dimention writes the dimension field, which the BH_006_3ddimension case reads.
        dimension = dimensionNum;
    }

    //pacifier
    public void Pacifier(int pacifierNum)
    {
        pacifier = pacifierNum;
    }

    //piano
    public void Piano(int pianoNum)
    {
        piano = pianoNum;
    }

    //books
    public void Books(int booksNum)
    {
        books = booksNum;
    }

    //unicorn
    public void Unicorn(int unicornNum)
    {
        unicorn = unicornNum;
    }

    //VCR
    public void VCR(int vCRNum)
    {
        vCR = vCRNum;
    }

    //Trash 1
    public void Trash1(int trash1Num)
    {
        // The four Trash setters feed four separate counters, and each of the four achievements
        // unlocks independently at 1.
        trash1 = trash1Num;
    }

    //Trash 2
    public void Trash2(int trash2Num)
    {
        trash2 = trash2Num;
    }

    //Trash 3
    public void Trash3(int trash3Num)
    {
        trash3 = trash3Num;
    }

    //Trash 4
    public void Trash4(int trash4Num)
    {
        trash4 = trash4Num;
    }

    //Diary
    public void Diary(int diaryNum)
    {
        diary = diaryNum;
    }

    //Guitar
    public void Guitar(int guitarNum)
    {
        guitar = guitarNum;
    }

    //Drum
    public void Drum(int drumNum)
    {
        drum = drumNum;
    }

    //Robot
    public void Robot(int robotNum)
    {
        robot = robotNum;
    }

    //Telescope
    public void Telescope(int telescopeNum)
    {
        telescope = telescopeNum;
    }

    //BSOD
    public void BSOD(int bSODNum)
    {
        bSOD = bSODNum;
    }

    //Binders
    public void Binders(int bindersNum)
    {
        binders = bindersNum;
    }

    //CorkBoard
    public void CorkBoard(int corkBoardNum)
    {
        corkBoard = corkBoardNum;
    }

    //Trophies
    public void Trophies(int trophiesNum)
    {
        trophies = trophiesNum;
    }

    //Glasses
    public void Glasses(int glassesNum)
    {
        glasses = glassesNum;
    }

    //Stereo
    public void Stereo(int stereoNum)
    {
        stereo = stereoNum;
    }

    //Slippers
    public void Slippers(int slippersNum)
    {
        slippers = slippersNum;
    }

    //Shoes
    public void Shoes(int shoesNum)
    {
        shoes = shoesNum;
    }

    //Moon
    public void Moon(int moonNum)
    {
        moon = moonNum;
    }

    //Helmet
    public void Helmet(int helmetNum)
    {
        helmet = helmetNum;
    }

    //View Master
    public void ViewMaster(int viewMasterNum)
    {
        viewMaster = viewMasterNum;
    }

    //Elephant
    public void Elephant(int elephantNum)
    {
        elephant = elephantNum;
    }

    //Monkey
    public void Monkey(int monkeyNum)
    {
        monkey = monkeyNum;
    }

    //Foam Gun
    public void FoamGun(int foamGunNum)
    {
        foamGun = foamGunNum;
    }

    //Toy Car 1
    public void ToyCar1(int toyCar1Num)
    {
        toyCar1 = toyCar1Num;
    }

    //Toy Car 2
    public void ToyCar2(int toyCar2Num)
    {
        toyCar2 = toyCar2Num;
    }

    //toy Car 3
    public void ToyCar3(int toyCar3Num)
    {
        toyCar3 = toyCar3Num;
    }

    //soccer
    public void Soccer(int soccerNum)
    {
        soccer = soccerNum;
    }

    //gamma
    public void Gamma(int gammaNum)
    {
        gamma = gammaNum;
    }

    //glider
    public void Glider(int gliderNum)
    {
        glider = gliderNum;
    }

    //squirt
    public void Squirt(int squirtNum)
    {
        squirt = squirtNum;
    }

    //Frog
    public void Frog(int frogNum)
    {
        frog = frogNum;
    }

    //Ants
    public void Ants(int antsNum)
    {
        ants = antsNum;
    }

    //cowboy
    public void Cowboy(int cowboyNum)
    {
        cowboy = cowboyNum;
    }

    //sunglasses
    public void Sunglasses(int sunglassesNum)
    {
        sunglasses = sunglassesNum;
    }

    //loafers
    public void Loafers(int loafersNum)
    {
        loafers = loafersNum;
    }

    //ring
    public void Ring(int ringNum)
    {
        ring = ringNum;
    }

    //pluto
    public void Pluto(int plutoNum)
    {
        pluto = plutoNum;
    }

    //baseball
    public void Baseball(int baseballNum)
    {
        baseball = baseballNum;
    }

    //bat
    public void Bat(int batNum)
    {
        bat = batNum;
    }

    //clock
    public void Clock(int clockNum)
    {
        clock = clockNum;
    }

    //soap
    public void Soap(int soapNum)
    {
        soap = soapNum;
    }

    //soggy
    public void Soggy(int soggyNum)
    {
        soggy = soggyNum;
    }

    //mat
    public void Mat(int matNum)
    {
        mat = matNum;
    }

    //pizza
    public void Pizza(int pizzaNum)
    {
        pizza = pizzaNum;
    }

    //duck
    public void Duck(int duckNum)
    {
        duck = duckNum;
    }

    //boat
    public void Boat(int boatNum)
    {
        boat = boatNum;
    }

    //toothbrush
    public void Toothbrush(int toothbrushNum)
    {
        toothbrush = toothbrushNum;
    }

    //calendar
    public void Calender(int calenderNum)
    {
        // Calender writes the calendar field, which the BH_060_Calendar case reads.
        calendar = calenderNum;
    }

    //laundry
    public void Laundry(int laundryNum)
    {
        laundry = laundryNum;
    }

    //cake
    public void Cake(int cakeNum)
    {
        cake = cakeNum;
    }

    //carrot
    public void Carrot(int carrotNum)
    {
        carrot = carrotNum;
    }

    //babyfood
    public void Babyfood(int babyfoodNum)
    {
        babyfood = babyfoodNum;
    }

    //dishes
    public void Dishes(int dishesNum)
    {
        dishes = dishesNum;
    }

    //call
    public void Call(int callNum)
    {
        call = callNum;
    }

    //cups
    public void Cups(int cupsNum)
    {
        cups = cupsNum;
    }

    //cat
    public void Cat(int catNum)
    {
        cat = catNum;
    }

    //scratch
    public void Scratch(int scratchNum)
    {
        scratch = scratchNum;
    }

    //pots
    public void Pots(int potsNum)
    {
        pots = potsNum;
    }

    //pbj
    public void PBJ(int pbjNum)
    {
        pbj = pbjNum;
    }

    //Cheese
    public void Cheese(int cheeseNum)
    {
        cheese = cheeseNum;
    }

    //Nightlight
    public void Nightlight(int nightlightNum)
    {
        // Nightlight writes nightLight, which the BH_073_NightLight case reads.
        nightLight = nightlightNum;
    }

    // Unlock this achievement
    public void UnlockAchievement(Achievement_t achievement)
    {
        // Setting the local flag stops later frames from calling SetAchievement again for this
        // entry, until a reload from Steam replaces the flag.
        achievement.m_bAchieved = true;

        // The enum member's name is sent as the API name. Renaming a member therefore changes
        // which Steam achievement is set. This call changes only the local state; StoreStats in
        // Update uploads it.
        SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());
        // When called from the Update loop, the store runs in the same frame after the loop. When
        // called from elsewhere, it runs in the next Update once stats are valid.
        m_bStoreStats = true;
    }

    /// <summary>
    /// Members get implicit values 0, 1, 2 and so on in declaration order, but nothing here uses
    /// those numbers. The switch matches members directly and Steam receives ToString() names, so
    /// each member name must match an API name registered for the app, or GetAchievement logs a
    /// warning.
    /// </summary>
    public enum Achievement : int {
        BH_001_Freedom,
        BH_002_Top,
        BH_003_Fuel,
        BH_004_Boss,
        BH_005_Driver,
        BH_006_3ddimension,
        BH_007_Pacifier,
        BH_008_Piano,
        BH_009_Books,
        BH_010_Unicorn,
        BH_011_VCR,
        BH_012_Trash1,
        BH_013_Trash2,
        BH_014_Trash3,
        BH_015_Trash4,
        BH_016_Diary,
        BH_017_Guitar,
        BH_018_Drum,
        BH_019_Robot,
        BH_020_Telescope,
        BH_021_BSOD,
        BH_022_Binders,
        BH_023_CorkBoard,
        BH_024_Trophies,
        BH_025_Glasses,
        BH_026_Stereo,
        /// <summary>
        /// Shoes is declared before Slippers, so BH_028_Shoes has value 26 and BH_027_Slippers has
        /// 27. Only names reach Steam, so this order has no effect there.
        /// </summary>
        BH_028_Shoes,
        BH_027_Slippers,
        BH_029_Moon,
        BH_030_Helmet,
        BH_031_ViewMaster,
        BH_032_Elephant,
        BH_033_Monkey,
        BH_034_FoamGun,
        BH_035_ToyCar1,
        BH_036_ToyCar2,
        BH_037_ToyCar3,
        BH_038_Soccer,
        BH_039_Gamma,
        BH_040_Glider,
        BH_041_Squirt,
        BH_042_Frog,
        BH_043_Ants,
        BH_044_Cowboy,
        BH_045_Sunglasses,
        BH_046_Loafers,
        BH_047_Ring,
        BH_048_Pluto,
        BH_049_Baseball,
        BH_050_Bat,
        BH_051_Clock,
        BH_052_Soap,
        BH_053_Soggy,
        BH_054_Mat,
        /// <summary>
        /// This member has no suffix, so Steam receives "BH_055" as its API name.
        /// </summary>
        BH_055,
        BH_056_Pizza,
        BH_057_Duck,
        BH_058_Boat,
        BH_059_Toothbrush,
        BH_060_Calendar,
        BH_061_Laundry,
        BH_062_Cake,
        BH_063_Carrot,
        BH_064_Babyfood,
        BH_065_Dishes,
        BH_066_Call,
        BH_067_Cups,
        BH_068_Cat,
        BH_069_Scratch,
        BH_070_Pots,
        BH_071_Pbj,
        BH_072_Cheese,
        BH_073_NightLight,
        ACH_WIN_ONE_GAME,
        ACH_WIN_100_GAMES,
        ACH_HEAVY_FIRE,
        ACH_TRAVEL_FAR_ACCUM,
        ACH_TRAVEL_FAR_SINGLE,
    };

    // Achievement tracking class
    public class Achievement_t
    {
        /// <summary>
        /// Identifies the achievement both for the switch in Update and, through its name, for
        /// every Steam call.
        /// </summary>
        public Achievement m_eAchievementID;
        /// <summary>
        /// Starts as the table's text and is replaced by Steam's "name" display attribute after a
        /// successful GetAchievement.
        /// </summary>
        public string m_strName;
        public string m_strDescription;
        /// <summary>
        /// Public and mutable. OnUserStatsReceived writes it as an out argument and
        /// UnlockAchievement sets it. Because Achievement_t is a class, both writes change the
        /// entry held in m_Achievements itself.
        /// </summary>
        public bool m_bAchieved;

        /// <summary>
        /// Creates an Achievement. You must also mirror the data provided here in https://partner.steamgames.com/apps/achievements/yourappid
        /// </summary>
        /// <param name="achievementID">The "API Name Progress Stat" used to uniquely identify the achievement.</param>
        /// <param name="name">The "Display Name" that will be shown to players in game and on the Steam Community.</param>
        /// <param name="desc">The "Description" that will be shown to players in game and on the Steam Community.</param>
        public Achievement_t(Achievement achievementID, string name, string desc)
        {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            // New entries start as not achieved. Update evaluates nothing before
            // OnUserStatsReceived fills in Steam's state, so this default is never acted on.
            m_bAchieved = false;
        }
    }

    #region Callbacks
    /// <summary>
    /// Handles Steam's answer to RequestCurrentStats. OnUserStatsStored also calls it directly with
    /// a built callback to reload values after a rejected store.
    /// </summary>
    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        // Without Steam none of the SteamUserStats calls below can be made.
        if (!SteamManager.Initialized)
            return;
        
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // A failed result leaves m_bStatsValid unchanged and m_bRequestedStats true, so Update
            // neither evaluates nor sends another request.
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debug.Log("Received stats and achievements from Steam\n");

                // From here on Update evaluates achievements and may store stats every frame.
                m_bStatsValid = true;

                // load achievements
                foreach (Achievement_t ach in m_Achievements)
                {
                    // Writes Steam's achieved state for this API name straight into the entry's
                    // flag, so achievements already earned are skipped in Update. The bool result
                    // tells whether Steam knows the name.
                    bool ret = SteamUserStats.GetAchievement(ach.m_eAchievementID.ToString(), out ach.m_bAchieved);
                    if (ret)
                    {
                        // Display texts are taken from Steam only when the lookup succeeded.
                        // Otherwise the table's name and empty description remain.
                        ach.m_strName = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "name");
                        ach.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "desc");
                    }
                    else
                    {
                        // The entry keeps whatever flag value GetAchievement left in it and is
                        // still evaluated by Update.
                        Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.m_eAchievementID + "\nIs it registered in the Steam Partner site?");
                    }
                }

                // load stats
                SteamUserStats.GetStat("Freedom", out freedom);
                // These fill the totals used by the win and distance checks and by the upload in
                // Update. Of the item counters, only freedom, loaded just above, comes from Steam.
                SteamUserStats.GetStat("NumGames", out m_nTotalGamesPlayed);
                SteamUserStats.GetStat("NumWins", out m_nTotalNumWins);
                SteamUserStats.GetStat("NumLosses", out m_nTotalNumLosses);
                SteamUserStats.GetStat("FeetTraveled", out m_flTotalFeetTraveled);
                SteamUserStats.GetStat("MaxFeetTraveled", out m_flMaxFeetTraveled);
                SteamUserStats.GetStat("AverageSpeed", out m_flAverageSpeed);
                
            }
            else
            {
                // Only logged; no retry is scheduled.
                Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    /// <summary>
    /// Reports the result of the StoreStats call made in Update.
    /// </summary>
    private void OnUserStatsStored(UserStatsStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // Only a result for this game's ID is handled; others are ignored.
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debug.Log("StoreStats - success");
            }
            else if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
            {
                // One or more stats we set broke a constraint. They've been reverted,
                // and we should re-iterate the values now to keep in sync.
                Debug.Log("StoreStats - some failed to validate");
                // Fake up a callback here so that we re-load the values.
                UserStatsReceived_t callback = new UserStatsReceived_t();
                // Marking the built callback OK with this game's ID lets it pass both checks in
                // OnUserStatsReceived. The reload then runs the success path, and Steam's current
                // values replace the local flags, totals and freedom.
                callback.m_eResult = EResult.k_EResultOK;
                callback.m_nGameID = (ulong)m_GameID;
                OnUserStatsReceived(callback);
            }
            else
            {
                // Other failures are only logged. m_bStoreStats was already cleared when
                // StoreStats returned true, so the upload is not retried.
                Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    /// <summary>
    /// Only logs; it changes no state of this component.
    /// </summary>
    private void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // A zero maximum marks a plain unlock. A nonzero maximum is a progress notification,
            // logged as current and maximum, for example (3,10).
            if (0 == pCallback.m_nMaxProgress)
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
            }
            else
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }
    #endregion
}
