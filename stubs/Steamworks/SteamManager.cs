// Stand-in of the Steam client: the scene component that starts the client and delivers its callbacks each frame.
using Steamworks;
using UnityEngine;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    private static SteamManager instance;

    // True while a SteamManager in the scene has started the client (a cleared scene stops it).
    public static bool Initialized => instance != null && SteamAPI.running;

    private void Awake()
    {
        if (!Initialized)
        {
            instance = this;
            SteamAPI.Init();
        }
    }

    private void Update()
    {
        if (instance == this && SteamAPI.running)
        {
            SteamAPI.RunCallbacks();
        }
    }
}
