using UnityEngine;

public class TCS_ProjectorRotation : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Aims straight down and follows only the root's yaw, so the shadow ignores pitch and
        // roll.
        transform.eulerAngles = new Vector3(90f, transform.root.eulerAngles.y, 0f);
    }
}
