using UnityEngine;

public class TCS_ButtonSlideAnimation : MonoBehaviour
{
    public Vector3 Offset = new Vector3(-600, 0, 0);
    public float Speed = 4;
    // Set to slide the button out to its offset; AnimateNow clears it.
    public bool Reverse;

    Vector3 Place;
    float Progress = 1;

    void Awake()
    {
        Place = transform.localPosition;
    }

    public void AnimateNow()
    {
        Reverse = false;
        Progress = 0;
    }

    void Update()
    {
        Progress = Mathf.Clamp(Progress + (Reverse ? -Speed : Speed) * Time.deltaTime, 0, 1);
        transform.localPosition = Place + Offset * (1 - Progress);
    }
}
