/*
 * Cycles a fixed set of grabbable objects through one spawn point. Each call to NextGrabbable
 * advances a wrapping index and resets that object's stages, physics and visibility. It then
 * parents the object to the spawn point and flags it as the next grabbable. When a page renderer
 * is assigned, each call also shows the achievement, plays a sound and flips the page material.
 */
using UnityEngine;
public class PooledGrabbables : MonoBehaviour
{
    public GameObject achievment;
    public Transform[] pooledGrabbables;
    public Transform spawnPoint;

    [Header("TornPageMode")]
    public GameObject tornPage;
    public Material page0;
    public Material page1;
    public Renderer pageRenderer;

    [Header("Audio")]
    public AudioSource sfx_AudioSource;
    public AudioClip sfx_AudioClip;
    public float minPitch = 1.0f;
    public float maxPitch = 1.0f;
    /// <summary>
    /// Starts at 0 and is incremented before use, so Start picks index 1 first. With three objects
    /// the order is 1, 2, 0, 1.
    /// </summary>
    private int currentPooled;
    /// <summary>
    /// Toggles between 0 and 1 to choose which page material is shown next.
    /// </summary>
    private int pageCount;
    private Rigidbody rb;
    private MeshRenderer pooledMesh;
    void Start()
    {
        NextGrabbable();
    }
    public void NextGrabbable()
    {
        currentPooled++;
        // Wraps to the start. With a single object, 1 >= 1 gives index 0.
        if (currentPooled >= pooledGrabbables.Length)
        {
            currentPooled = 0;
        }
        MultiStageToggle stageToggle = pooledGrabbables[currentPooled].GetComponent<MultiStageToggle>();
        if (stageToggle != null)
        {
            stageToggle.ResetStages();
        }
        pooledMesh = pooledGrabbables[currentPooled].GetComponent<MeshRenderer>();
        if (pooledMesh == null)
        {
            // Falls back to a child's renderer when the root has none. If neither exists, the hide
            // step below is skipped.
            pooledMesh = pooledGrabbables[currentPooled].GetComponentInChildren<MeshRenderer>();
        }
        rb = pooledGrabbables[currentPooled].GetComponent<Rigidbody>();
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        // Motion is cleared and the body made kinematic, so physics does not move it away from the
        // spawn point.
        rb.isKinematic = true;
        if (pooledMesh != null)
        {
            pooledMesh.enabled = false;
        }
        pooledGrabbables[currentPooled].position = spawnPoint.position;
        pooledGrabbables[currentPooled].rotation = spawnPoint.rotation;
        pooledGrabbables[currentPooled].parent = spawnPoint;
        pooledGrabbables[currentPooled].GetComponent<VRTK.Examples.BabyVRTK_VisibleOnGrab>().isNextGrabbable = true;
        if (pageRenderer != null)
        {
            SwitchPages();
        }
    }
    void SwitchPages()
    {
        if (achievment != null)
        {
            achievment.SetActive(true);
        }
        sfx_AudioSource.clip = sfx_AudioClip;
        // Random.Range on floats includes both ends. With the default 1 and 1, the pitch is always
        // 1.
        sfx_AudioSource.pitch = Random.Range(minPitch, maxPitch);
        sfx_AudioSource.Play();
        if (pageCount == 0)
        {
            // Since pageCount starts at 0, the first switch shows page1, the next page0, and so
            // on.
            pageCount = 1;
            pageRenderer.material = page1;
        }
        else
        {
            pageCount = 0;
            pageRenderer.material = page0;
        }
    }
}
