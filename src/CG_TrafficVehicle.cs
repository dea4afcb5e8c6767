/*
 * A pooled traffic car that drives forward at a random cruise speed until it is destroyed or falls
 * below the road. CG_PoolManager places it with SpawnVehicle, which restores its health and
 * colliders. DisableVehicle turns off its colliders, physics and updates, and the destroy path
 * also plays a random destroy animation.
 */
using UnityEngine;

public class CG_TrafficVehicle : MonoBehaviour
{
    public bool CanSwitchLanes;
    public bool Destroyed;
    public Animator Ani;
    Transform Tr;
    Rigidbody Rb;
    public int Health = 10;
    public float MaxSpeed = 10;
    public float UsedSpeed = 1;
    int OriginalHealth = 1;

    void Awake()
    {
        OriginalHealth = Health;
        // The speed is drawn once, between 5/6 and 7/6 of MaxSpeed; with MaxSpeed 12 that is 10 to
        // 14.
        UsedSpeed = Random.Range(MaxSpeed / 6 * 5, MaxSpeed / 6 + MaxSpeed);
        Rb = GetComponent<Rigidbody>();
        Tr = transform;
    }

    void Update()
    {
        if (Tr.position.y < -1)
        {
            DisableVehicle();
            gameObject.SetActive(false);
        }
    }

    void FixedUpdate()
    {
        // Lerping by fixedDeltaTime eases the velocity toward forward times UsedSpeed, so the car
        // reaches cruise speed gradually.
        Rb.velocity = Vector3.Lerp(Rb.velocity, Tr.forward * UsedSpeed, Time.fixedDeltaTime);
    }

    public void DoDamage(int Amount)
    {
        // While double damage is active, Amount is subtracted twice.
        if (WeaponsAndPowerUps.Instance.Power_DoubleDamage)
        {
            Health -= Amount;
        }
        Health -= Amount;

        if (Health <= 0)
        {
            DestroyVehicle();
        }
    }

    public void DestroyVehicle()
    {
        Destroyed = true;
        DisableVehicle();
        // The integer Range excludes its upper bound, so the trigger is Destroy_1 or Destroy_2.
        Ani.SetTrigger("Destroy_" + Random.Range(1, 3));
    }

    public void SpawnVehicle(Vector3 Pos, Vector3 Eul)
    {
        Reset();
        Tr.position = Pos;
        Tr.eulerAngles = Eul;
        Rb.isKinematic = false;

        // Cars spawned on the negative-x side face 180 degrees about y and all others face zero,
        // which replaces the Eul just applied.
        if (Pos.x < 0)
        {
            Tr.eulerAngles = new Vector3(0, -180, 0);
        }
        else
        {
            Tr.eulerAngles = Vector3.zero;
        }

        enabled = true;
        gameObject.SetActive(true);
    }

    public void DisableVehicle()
    {
        Collider[] Colliders = GetComponentsInChildren<Collider>();
        for (int i = 0; i < Colliders.Length; i++)
        {
            Colliders[i].enabled = false;
        }
        GetComponent<Collider>().enabled = false;
        Rb.isKinematic = true;
        enabled = false;
    }

    public void Reset()
    {
        Health = OriginalHealth;
        Destroyed = false;
        Ani.SetTrigger("Reset");

        Collider[] Colliders = GetComponentsInChildren<Collider>();
        for (int i = 0; i < Colliders.Length; i++)
        {
            Colliders[i].enabled = true;
        }
        GetComponent<Collider>().enabled = true;
    }
}
