using UnityEngine;

/// <summary>
/// Holds the game camera material that the Nontendo snap zone reads.
/// </summary>
public class NontendoCartridge : MonoBehaviour
{
    public Material gameCamera;
}
