/*
 * Holds one public integer and one public float and has no behaviour of its own.
 */
using UnityEngine;

public class Counter : MonoBehaviour
{
    public int intCounter;
    public float floatCounter;
}
