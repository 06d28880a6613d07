/*
 * Checks Steam through Steamworks.NET. When SteamManager reports initialization, Start logs the
 * player's persona name. OnEnable registers handlers that log the current-player-count result and
 * the overlay opening or closing.
 */
using Steamworks;
using UnityEngine;

public class SteamTester : MonoBehaviour
{
    /// <summary>
    /// Held in fields so the registrations stay alive after OnEnable returns.
    /// </summary>
    private CallResult<NumberOfCurrentPlayers_t> m_NumberOfCurrentPlayers;
    protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;

    void Start()
    {
        if (SteamManager.Initialized)
        {
            string name = SteamFriends.GetPersonaName();
            Debug.Log(name);
        }
    }

    void OnEnable()
    {
        if (SteamManager.Initialized)
        {
            m_NumberOfCurrentPlayers = CallResult<NumberOfCurrentPlayers_t>.Create(OnNumberOfCurrentPlayers);
            m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
        }
    }

    void OnNumberOfCurrentPlayers(NumberOfCurrentPlayers_t pCallback, bool bIOFailure)
    {
        // Fails on either a success flag other than 1 or an IO failure.
        if (pCallback.m_bSuccess != 1 || bIOFailure)
        {
            Debug.Log("There was an error retrieving the NumberOfCurrentPlayers");
        }
        else
        {
            Debug.Log("The number of players playing your game: " + pCallback.m_cPlayers);
        }
    }

    void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
    {
        // Any non-zero value means the overlay is open.
        if (pCallback.m_bActive != 0)
        {
            Debug.Log("Steam Overlay has been activated");
        }
        else
        {
            Debug.Log("Steam Overlay has been closed");
        }
    }
}
