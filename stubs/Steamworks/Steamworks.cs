// Stand-in of the Steam client: stats and achievements kept in memory, and the callbacks that report on them.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    /// <summary>
    /// Stats and achievements live in SteamAPI's static collections; the SteamUserStats calls queue
    /// their callbacks, and RunCallbacks hands them to the delegates registered through
    /// Callback.Create.
    /// </summary>
    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultInvalidParam = 8,
    }

    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }
    }

    public struct CGameID
    {
        private readonly ulong id;

        public CGameID(AppId_t nAppID)
        {
            id = nAppID.m_AppId;
        }

        public static explicit operator ulong(CGameID that) => that.id;
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    public struct NumberOfCurrentPlayers_t
    {
        public byte m_bSuccess;
        public int m_cPlayers;
    }

    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        // Stays registered until the scene is cleared.
        public static Callback<T> Create(DispatchDelegate func)
        {
            SteamAPI.handlers.Add(param =>
            {
                if (param is T p)
                {
                    func(p);
                }
            });
            return new Callback<T>();
        }
    }

    // No call here answers through a call result, so its delegate is never called.
    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            return new CallResult<T>();
        }
    }

    public static class SteamAPI
    {
        // The app id of Valve's public test app.
        internal const uint AppId = 480;
        internal static bool running;
        internal static readonly List<Action<object>> handlers = new List<Action<object>>();
        internal static readonly List<object> pending = new List<object>();
        internal static readonly Dictionary<string, object> stats = new Dictionary<string, object>();
        internal static readonly HashSet<string> achieved = new HashSet<string>();
        internal static readonly List<string> unstored = new List<string>();

        static SteamAPI()
        {
            UnityEngine.Host.Cleared += () =>
            {
                running = false;
                handlers.Clear();
                pending.Clear();
                stats.Clear();
                achieved.Clear();
                unstored.Clear();
            };
        }

        /// <summary>
        /// This always succeeds and returns true, whereas the real SteamAPI.Init returns false when
        /// the Steam client is not running.
        /// </summary>
        public static bool Init()
        {
            running = true;
            return true;
        }

        // Delivers the callbacks queued so far to every delegate registered for their type.
        public static void RunCallbacks()
        {
            object[] batch = pending.ToArray();
            pending.Clear();
            foreach (object param in batch)
            {
                foreach (Action<object> handler in handlers.ToArray())
                {
                    handler(param);
                }
            }
        }

        // The player opens or closes the Steam overlay (the client's part).
        public static void SetOverlay(bool active) => pending.Add(new GameOverlayActivated_t { m_bActive = (byte)(active ? 1 : 0) });

        internal static ulong GameID => (ulong)new CGameID(new AppId_t(AppId));

        // Like the real client, every call made before Init fails loudly.
        internal static void Check()
        {
            if (!running)
            {
                throw new InvalidOperationException("Steamworks is not initialized.");
            }
        }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            SteamAPI.Check();
            return new AppId_t(SteamAPI.AppId);
        }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            SteamAPI.Check();
            // This stub gives a fixed name, where Steam gives the signed-in user's persona name.
            return "Player";
        }
    }

    public static class SteamUserStats
    {
        public static bool RequestCurrentStats()
        {
            SteamAPI.Check();
            SteamAPI.pending.Add(new UserStatsReceived_t { m_nGameID = SteamAPI.GameID, m_eResult = EResult.k_EResultOK });
            return true;
        }

        // Keeps what was set: a stored stats callback, then one for each achievement set since the last store.
        public static bool StoreStats()
        {
            SteamAPI.Check();
            SteamAPI.pending.Add(new UserStatsStored_t { m_nGameID = SteamAPI.GameID, m_eResult = EResult.k_EResultOK });
            foreach (string name in SteamAPI.unstored)
            {
                SteamAPI.pending.Add(new UserAchievementStored_t { m_nGameID = SteamAPI.GameID, m_rgchAchievementName = name });
            }
            SteamAPI.unstored.Clear();
            return true;
        }

        public static bool GetStat(string pchName, out int pData) => Get(pchName, out pData);

        public static bool GetStat(string pchName, out float pData) => Get(pchName, out pData);

        public static bool SetStat(string pchName, int nData) => Set(pchName, nData);

        public static bool SetStat(string pchName, float fData) => Set(pchName, fData);

        /// <summary>
        /// This accepts any name and returns true, whereas Steam returns false for an achievement
        /// the app does not define.
        /// </summary>
        public static bool SetAchievement(string pchName)
        {
            SteamAPI.Check();
            if (SteamAPI.achieved.Add(pchName))
            {
                SteamAPI.unstored.Add(pchName);
            }
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            SteamAPI.Check();
            pbAchieved = SteamAPI.achieved.Contains(pchName);
            return true;
        }

        // The display name is the achievement's id; there is no description.
        public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
        {
            SteamAPI.Check();
            return pchKey == "name" ? pchName : "";
        }

        // A stat that was never set, or was set with the other type, is not found.
        private static bool Get<T>(string name, out T value)
        {
            SteamAPI.Check();
            bool found = SteamAPI.stats.TryGetValue(name, out object stat) && stat is T;
            value = found ? (T)stat : default(T);
            return found;
        }

        /// <summary>
        /// This keeps any name with either type, whereas Steam's SetStat returns false for a stat
        /// the app does not define or for one of the other type.
        /// </summary>
        private static bool Set(string name, object value)
        {
            SteamAPI.Check();
            SteamAPI.stats[name] = value;
            return true;
        }
    }
}
