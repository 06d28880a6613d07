/*
 * Reacts to its particles hitting objects. Hits on objects listed as electric call
 * ElectricObject.PlayEffect, and hits on listed achievement objects call WaterTrigger.PlayEffect.
 */
using System.Collections.Generic;
using UnityEngine;
public class SquirtGunParticles : MonoBehaviour
{
    public List<GameObject> electricObjects;
    private ElectricObject electricObj;

    public List<GameObject> achievmentObj;
    private WaterTrigger waterObj;

    void OnParticleCollision(GameObject other)
    {
        if (electricObjects.Contains(other.gameObject))
        {
            electricObj = other.GetComponent<ElectricObject>();
            electricObj.PlayEffect(true); 
        }

        // Checked separately, so an object in both lists gets both effects.
        if (achievmentObj.Contains(other.gameObject))
        {
            waterObj = other.GetComponent<WaterTrigger>();
            waterObj.PlayEffect(true);
        }
    }
}
