using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Swaps the wall hint for the book hint while one of the listed pages is inside this trigger.
/// </summary>
public class ColorToggle : MonoBehaviour
{
    public List<GameObject> validPages = new List<GameObject>();
    public GameObject wallTip;
    public GameObject bookTip;

    void Start()
    {
        wallTip.SetActive(true);
        bookTip.SetActive(false);
    }
    private void OnTriggerEnter(Collider other)
    {
        if (validPages.Contains(other.gameObject))
        {
            wallTip.SetActive(false);
            bookTip.SetActive(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Only listed pages restore the wall hint; other colliders leaving have no effect.
        if (validPages.Contains(other.gameObject))
        {
            wallTip.SetActive(true);
            bookTip.SetActive(false);
        }
    }
}
