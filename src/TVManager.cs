/*
 * Drives a TV screen held in material slot 1 of rend. PlayTape shows the on material and plays the
 * video and audio clips held by the VCR drop zone. The game methods show the cartridge's material
 * and silence the audio, and each stop method puts back the off material. Only StopPlayingTape
 * also stops and clears the players; the game stop methods change the screen alone.
 */
using UnityEngine;
using UnityEngine.Video;
using VRTK;
using VRTK.Examples;

public class TVManager : MonoBehaviour
{

    public MeshRenderer rend;
    public Material tvOnMat;
    public Material tvOffMat;
    public VideoPlayer videoPlayer;
    public AudioSource audioSource;
    public BabyVRTK_VCRInteractive vcrInteractive;
    public BabyVRTK_VCRSnapDropZone vcrSnapDropZone;
    public BabyVRTK_NotariGameInteractive notariGameInteractive;
    public BabyVRTK_NotariGameSnapDropZone notariGameSnapDropZone;
    public BabyVRTK_NontendoGameInteractive nontendoGameInteractive;
    public BabyVRTK_NontendoGameSnapDropZone nontendoGameSnapDropZone;
    bool tvOn;
    Material[] tempMats;
    Camera tempCamera;

    private void Start()
    {
        // materials returns a copy, so the array is edited and then assigned back; rend needs at
        // least two materials.
        tempMats = rend.materials;
        tempMats[1] = tvOffMat;
        rend.materials = tempMats;
    }
    public void PlayTape()
    {
        tempMats = rend.materials;
        tempMats[1] = tvOnMat;
        rend.materials = tempMats;
        tvOn = true;
        videoPlayer.clip = null;
        audioSource.clip = null;
        videoPlayer.clip = vcrSnapDropZone.tempVideoClip;
        audioSource.clip = vcrSnapDropZone.tempAudioClip;
        videoPlayer.Play();
        audioSource.Play();
    }

    public void PlayNotariGame()
    {
        tempMats = rend.materials;
        // The game's screen is whatever material the cartridge drop zone exposes.
        tempMats[1] = notariGameSnapDropZone.cartrigeCamera;
        rend.materials = tempMats;
        // Stops audio only; the video player is left as it was.
        audioSource.Stop();
        tvOn = true;

    }

    public void PlayNontendoGame()
    {
        tempMats = rend.materials;
        tempMats[1] = nontendoGameSnapDropZone.cartrigeCamera;
        rend.materials = tempMats;
        audioSource.Stop();
        tvOn = true;

    }

    public void StopPlayingNontendoGame()
    {
        tvOn = false;
        tempMats = rend.materials;
        tempMats[1] = tvOffMat;
        rend.materials = tempMats;
    }

    public void StopPlayingNotariGame()
    {
        tvOn = false;
        tempMats = rend.materials;
        tempMats[1] = tvOffMat;
        rend.materials = tempMats;
    }

    public void StopPlayingTape()
    {
        tvOn = false;
        tempMats = rend.materials;
        tempMats[1] = tvOffMat;
        rend.materials = tempMats;
        videoPlayer.Stop();
        audioSource.Stop();
        videoPlayer.clip = null;
        audioSource.clip = null;

    }
}
