/*
 * Moves a projectile forward each frame at a speed tied to the player's forward velocity, and
 * disables it after 30 seconds or on hitting a wall, AI car or traffic car.
 */
using UnityEngine;

public class Rocket : MonoBehaviour
{
    Transform Tr;
    float LifeTimer;
    public int Damage=1;
    // Use this for initialization

    TCS_PlayerHandler tcsp;
    public void Start ()
    {
        Tr = transform;
        tcsp = FindObjectOfType<TCS_PlayerHandler>();
    }
    void Update ()
    {
        if(tcsp==null)
        {
            tcsp = FindObjectOfType<TCS_PlayerHandler>();
        }
        // Only the 1 is scaled by deltaTime, so velocity.z of 20 moves it 5 units per frame plus
        // deltaTime.
        Tr.Translate(0.0f,0.0f,(tcsp.rigid.velocity.z/4)+1*Time.deltaTime);
        LifeTimer += Time.deltaTime;

        if(LifeTimer > 30)
        {
            // Timer resets first, so a reactivated rocket gets a full 30 seconds.
            LifeTimer = 0;
            Deactivate();
        }
	}
    public void Deactivate()
    {
        gameObject.SetActive(false);
    }
    private void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("TrafficCar"))
        {
            col.GetComponent<CG_TrafficVehicle>().DoDamage(Damage);
           ParticleHandler.Instance.SpawnParticles(ParticleHandler.PS.SmallExplosion, Tr.position);
            AudioManager.Instance.playSingleShot(AudioManager.Instance.Audio_SmallgExplosion);
        }
        // Traffic cars match both checks: they are damaged above, then the rocket deactivates.
        if (col.CompareTag("Wall") || col.CompareTag("AiCar") || col.CompareTag("TrafficCar")){
            Deactivate();
         }

    }
}
