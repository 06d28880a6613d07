using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Holds the video and audio clips that the VCR snap zone reads from an inserted tape.
/// </summary>
public class VCRTape : MonoBehaviour
{
    public VideoClip videoClip;
    public AudioClip audioClip;
}
