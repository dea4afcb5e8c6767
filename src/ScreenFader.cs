/*
 * StartFadeIn clears FadingInDone and sets it again FadeTime seconds later, so callers can poll it
 * for the fade-in's end.
 */
using UnityEngine;
using System.Collections;

public class ScreenFader : MonoBehaviour
{
    public float FadeTime = 0.5f;
    public bool FadingInDone;

    public void StartFadeIn()
    {
        StartCoroutine(FadeIn());
    }

    IEnumerator FadeIn()
    {
        FadingInDone = false;
        yield return new WaitForSeconds(FadeTime);
        FadingInDone = true;
    }
}
