/*
 * Handles pickups that attach to whatever touches them, and level markers that move the camera. A
 * non-level item reparents itself under a Character, as its first child, or under a FlyEvil;
 * GameDoor and FlowerDone look for carried items among the carrier's children. restartsetting
 * undoes this with the parent and position captured in Start.
 */
using UnityEngine;

public class CollectableItem : MonoBehaviour
{
    public Transform gameCam;

    private string characterTag;
    public bool isLevel;
    public bool isEnd;
    public bool isKey;
    public bool isSword;
    public Character g;
    public GameObject theBase;
   

    public Vector3 pos;
    public Transform par;
    // Use this for initialization
    void Start()
    {
        pos = transform.position;
        par = transform.parent;
    }

    public void restartsetting()
    {
        transform.parent = par;
        transform.position = pos;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!isLevel)
        {
            if (other.GetComponent<Character>())
            {
                transform.parent = other.transform;
                transform.SetAsFirstSibling();
            }
            if (other.GetComponent<FlyEvil>())
            {
                FlyEvil FE = other.GetComponent<FlyEvil>();

                if (FE.currentchild == this)
                {
                    FE.currentchild.parent = other.transform;
                }
                else
                {
                    transform.parent = other.transform;
                }
            }
        }
        else
        {
            if (other.GetComponent<Character>())
            {
                Character Player = other.GetComponent<Character>();
                Player.level = transform;
                // The camera keeps its own depth and centres on this marker's x and y.
                gameCam.position = new Vector3(transform.position.x, transform.position.y, gameCam.position.z);
            }
        }
    }
}
