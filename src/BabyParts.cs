/*
 * Collects the baby rig's scene references (the VR root, movement components, hand modules, turn
 * actions, headset fader and height adjuster) behind static properties, so other scripts can reach
 * them without holding references of their own. Every static accessor goes through Instance.
 * Instance returns the object that ran Awake, or before that the first BabyParts found in the
 * scene. Each eat-particle enum value maps to an object assigned in the inspector, which is shown
 * or hidden by toggling it active. Eat sounds play through one shared AudioSource.
 */
using UnityEngine;
using UnityEngine.AI;

//Use this script to tie together all the scripts
//and component references so the members can
//talk to each other.

public class BabyParts : MonoBehaviour
{
	/// <summary>
	/// Backing field for Instance; Awake sets it, or the getter fills it on demand when something
	/// asks before Awake has run.
	/// </summary>
	static private BabyParts _inst;
    [SerializeField]
    private Transform _VRTKRoot;
    [SerializeField]
    private Crawling _CrawlComponent;
    [SerializeField]
    private StandUp _StandComponent;
    [SerializeField]
    private DashBack _DashBackComponent;
    [SerializeField]
    private HandModule _LeftHandModule;
    [SerializeField]
    private HandModule _RightHandModule;
    [SerializeField]
    private VRTK.Examples.BabyVRTK_TurnAction _LeftHandTurn;
    [SerializeField]
    private VRTK.Examples.BabyVRTK_TurnAction _RightHandTurn;
    [SerializeField]
    private NewFadeHeadset _HeadsetFader;
    [SerializeField]
    private HeightAdjust _HeightAdjustComponent;

    /// <summary>
    /// GetParticleObjectByType maps each value by name to one EP_ field, so adding a value needs
    /// both a new serialized field and a new case; a value with no case falls to default and yields
    /// null.
    /// </summary>
    public enum EatParticleType
    {
        Test,
        Test02,
        BrownPurple,
        Orange,
        BrownBlack,
        YellowPale,
        Green,
        Red,
        White,
        Bubble,
        Unnamed1,
        Unnamed2,
        Unnamed3,
        Unnamed4,
        Unnamed5,
        Unnamed6,
        Unnamed7,
        Unnamed8,
        Unnamed9
    }

    public enum EatSoundType
    {
        Munch,
        Hiccup,
        Unnamed1,
        Unnamed2,
        Unnamed3
    }

    static public BabyParts Instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed BabyParts as null, so a
            // destroyed instance is replaced by whatever FindObjectOfType returns next.
            if (_inst == null)
            {
                _inst = FindObjectOfType<BabyParts>();
            }
            return _inst;
        }
        private set { _inst = value; }
    }

    /// <summary>
    /// This and every accessor below read through Instance, so a call made before Awake still
    /// resolves by searching the scene.
    /// </summary>
    static public Transform VRTKRoot
    {
        get { return Instance._VRTKRoot; }
    }

    static public Crawling CrawlComponent
    {
        get { return Instance._CrawlComponent; }
    }

    static public StandUp StandComponent
    {
        get { return Instance._StandComponent; }
    }

    static public DashBack DashBackComponent
    {
        get { return Instance._DashBackComponent; }
    }

    static public HandModule LeftHandModule
    {
        get { return Instance._LeftHandModule; }
    }

    static public HandModule RightHandModule
    {
        get { return Instance._RightHandModule; }
    }

    static public VRTK.Examples.BabyVRTK_TurnAction LeftHandTurn
    {
        get { return Instance._LeftHandTurn; }
    }

    static public VRTK.Examples.BabyVRTK_TurnAction RightHandTurn
    {
        get { return Instance._RightHandTurn; }
    }

    static public NewFadeHeadset HeadsetFader
    {
        get { return Instance._HeadsetFader; }
    }

    static public HeightAdjust HeightAdjustComponent
    {
        get { return Instance._HeightAdjustComponent; }
    }

    // Eat Particles - make sure these match the useful enumerator and if statements in the next functions!
    [Header("Eat Particles")]
    [SerializeField]
    private GameObject EP_test;
    [SerializeField]
    private GameObject EP_test02;
    [SerializeField]
    private GameObject EP_brownPurple;
    [SerializeField]
    private GameObject EP_orange;
    [SerializeField]
    private GameObject EP_brownBlack;
    [SerializeField]
    private GameObject EP_yellowPale;
    [SerializeField]
    private GameObject EP_green;
    [SerializeField]
    private GameObject EP_red;
    [SerializeField]
    private GameObject EP_white;
    [SerializeField]
    private GameObject EP_bubble;
    [SerializeField]
    private GameObject EP_extra1;
    [SerializeField]
    private GameObject EP_extra2;
    [SerializeField]
    private GameObject EP_extra3;
    [SerializeField]
    private GameObject EP_extra4;
    [SerializeField]
    private GameObject EP_extra5;
    [SerializeField]
    private GameObject EP_extra6;
    [SerializeField]
    private GameObject EP_extra7;
    [SerializeField]
    private GameObject EP_extra8;
    [SerializeField]
    private GameObject EP_extra9;

    [SerializeField]
    private AudioSource eatSoundSource;

    private void Awake()
    {
        // Overwrites any instance the getter found earlier with this object.
        Instance = this;
    }

    static public void PlayEatParticle(EatParticleType type, bool forceStop = true)
    {
        // Deactivating first makes an already active effect go through a disable and re-enable
        // instead of being left running; with forceStop false, an active object stays as it is
        // because SetActive(true) does nothing on it.
        if (forceStop)
        {
            StopEatParticle(type);
        }
        
        GetParticleObjectByType(type).SetActive(true);
    }

    static public void StopEatParticle(EatParticleType type)
    {
        GetParticleObjectByType(type).SetActive(false);
    }

    static public GameObject GetParticleObjectByType(EatParticleType type)
    {
        // The result is only a lookup; callers decide whether to activate or deactivate the
        // returned object.
        switch (type)
        {
            case EatParticleType.Test:
                return Instance.EP_test;
            case EatParticleType.Test02:
                return Instance.EP_test02;
            case EatParticleType.BrownPurple:
                return Instance.EP_brownPurple;
            case EatParticleType.Orange:
                return Instance.EP_orange;
            case EatParticleType.BrownBlack:
                return Instance.EP_brownBlack;
            case EatParticleType.YellowPale:
                return Instance.EP_yellowPale;
            case EatParticleType.Green:
                return Instance.EP_green;
            case EatParticleType.Red:
                return Instance.EP_red;
            case EatParticleType.White:
                return Instance.EP_white;
            case EatParticleType.Bubble:
                return Instance.EP_bubble;
            case EatParticleType.Unnamed1:
                return Instance.EP_extra1;
            case EatParticleType.Unnamed2:
                return Instance.EP_extra2;
            case EatParticleType.Unnamed3:
                return Instance.EP_extra3;
            case EatParticleType.Unnamed4:
                return Instance.EP_extra4;
            case EatParticleType.Unnamed5:
                return Instance.EP_extra5;
            case EatParticleType.Unnamed6:
                return Instance.EP_extra6;
            case EatParticleType.Unnamed7:
                return Instance.EP_extra7;
            case EatParticleType.Unnamed8:
                return Instance.EP_extra8;
            case EatParticleType.Unnamed9:
                return Instance.EP_extra9;
            default:
                return null;
        }
    }

    static public void PlayEatSoundEffect(AudioClip clip, float minPitch = 1f, float maxPitch = 1f, float volume = 1f)
    {
        // Stopping first cuts off any clip still playing on the one shared source, so eat sounds
        // never layer over each other.
        Instance.eatSoundSource.Stop();
        // Random.Range on floats picks a value between both bounds inclusive; the defaults of 1
        // and 1 give exactly pitch 1, while 0.9 and 1.1 give any pitch from 0.9 to 1.1.
        Instance.eatSoundSource.pitch = Random.Range(minPitch, maxPitch);
        Instance.eatSoundSource.clip = clip;
        Instance.eatSoundSource.volume = volume;
        Instance.eatSoundSource.Play();
    }
}
