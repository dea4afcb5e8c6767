using UnityEngine;

public class ParticleHandler : MonoBehaviour
{
    public static ParticleHandler Instance;

    public enum PS { SmallExplosion, Sparks, BigExplosion, GroundExplosion }
    // One effect object for each PS value, in the enum's order.
    public GameObject[] Effects;

    void Awake()
    {
        Instance = this;
    }

    public void SpawnParticles(PS Particles, Vector3 Pos)
    {
        // Moves the effect to the point and restarts it.
        GameObject Effect = Effects[(int)Particles];
        Effect.transform.position = Pos;
        Effect.SetActive(false);
        Effect.SetActive(true);
    }
}
