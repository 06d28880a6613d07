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
    private int pagesInside;

    void Start()
    {
        wallTip.SetActive(true);
        bookTip.SetActive(false);
    }
    private void OnTriggerEnter(Collider other)
    {
        if (validPages.Contains(other.gameObject))
        {
            pagesInside++;
            wallTip.SetActive(false);
            bookTip.SetActive(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // The wall hint comes back when the last listed page inside leaves; other colliders
        // leaving have no effect.
        if (validPages.Contains(other.gameObject) && --pagesInside <= 0)
        {
            pagesInside = 0;
            wallTip.SetActive(true);
            bookTip.SetActive(false);
        }
    }
}
