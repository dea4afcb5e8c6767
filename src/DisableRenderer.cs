/*
 * Hides this object's MeshRenderer on Awake while leaving the object active.
 */
using UnityEngine;

public class DisableRenderer : MonoBehaviour
{
    void Awake()
    {
        GetComponent<MeshRenderer>().enabled = false;
    }
}
