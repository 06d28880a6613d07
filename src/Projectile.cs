/*
 * Caches its Rigidbody on Start and holds a bulletSpeed setting.
 */
using UnityEngine;
using VRTK;

public class Projectile : MonoBehaviour {

    private Rigidbody rb;

    public float bulletSpeed = 1000;

    void Start () {
        rb = GetComponent<Rigidbody>();
    }

}
