/*
 * Holds a material, a ComputerScreen reference and a toggle speed; no behaviour.
 */
using UnityEngine;

public class FloppyDisk : MonoBehaviour
{
    public Material gameCamera;
    public ComputerScreen screenToggle;
    public float screenToggleSpeed;
}
