using UnityEngine;

/// <summary>
/// Blacks out the headset view and brings it back. FadeOut turns the view black at once, so what
/// the caller changes next is not seen; FadeIn then clears it over fadeTime seconds. The colour
/// goes to fadeRenderer's material (a quad in front of the camera) when one is set.
/// </summary>
public class NewFadeHeadset : MonoBehaviour
{
    public float fadeTime = 1f;
    public Renderer fadeRenderer;

    private float alpha;
    private bool fadingIn;

    public void FadeOut()
    {
        fadingIn = false;
        alpha = 1f;
        ApplyColour();
    }

    public void FadeIn()
    {
        fadingIn = true;
    }

    void Update()
    {
        if (!fadingIn)
        {
            return;
        }
        alpha = fadeTime > 0f ? Mathf.Clamp(alpha - Time.deltaTime / fadeTime, 0f, 1f) : 0f;
        if (alpha == 0f)
        {
            fadingIn = false;
        }
        ApplyColour();
    }

    private void ApplyColour()
    {
        if (fadeRenderer != null)
        {
            Color colour = Color.black;
            colour.a = alpha;
            fadeRenderer.material.SetColor("_Color", colour);
        }
    }
}
