using UnityEngine;

/// <summary>
/// Holds the game camera material and the game objects that the Notari snap zone reads; the zone
/// switches gameParent on while the cartridge is in and off when it comes out.
/// </summary>
public class NotariCartridge : MonoBehaviour
{
    public Material gameCamera;
    public GameObject gameParent;
}
