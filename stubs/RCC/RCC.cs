// Stand-in for the RCC car-physics package: the player's car controller, the AI car and the audio
// helper that the scripts call. The car does not drive itself; the host sets its body's velocity.
// A plain replacement; not the package's code.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool canControl = true;
    public bool engineRunning = true;
    public float _boostInput;
    public float NoS;

    void DisableController() => canControl = false;
    void DisableEngine() => engineRunning = false;
}

public class RCC_AICarController : MonoBehaviour
{
    public int CarHealth = 100;

    /// <summary>The car goes down: its object turns inactive.</summary>
    public void KillCar() => gameObject.SetActive(false);
}

public static class RCC_CreateAudioSource
{
    /// <summary>A child object of go with an AudioSource for the clip, playing it at once if asked.</summary>
    public static AudioSource NewAudioSource(GameObject go, string audioName, float minDistance, float maxDistance, float volume, AudioClip audioClip, bool loop, bool playNow, bool destroyAfterFinished)
    {
        var child = new GameObject(audioName);
        child.transform.parent = go.transform;
        var source = child.AddComponent<AudioSource>();
        source.clip = audioClip;
        source.volume = volume;
        source.loop = loop;
        if (playNow) source.Play();
        return source;
    }
}
