/*
 * Runs the player car's gameplay state. Each frame, Update converts rigidbody speed to km/h.
 * Depending on game type, it then drains energy, accrues and banks over-speed coins, scores near
 * misses with a decaying combo, or aims arrow pointers at arena AI cars. Trigger and collision
 * callbacks handle pickups, power-ups, dead zones, traffic hits and AI-car hits, which feed
 * health, coins and score. Health is measured against StartingHealth, captured in Awake, and shown
 * on a tagged slider through SetHealthbarLength. In PlayerPrefs GameMode 2, health also drains
 * every physics step, and once it reaches zero FixedUpdate sends the car through Die.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Firebase.Analytics;

public class TCS_PlayerHandler : MonoBehaviour
{
    public float PlayerHealth = 50f;
    public float totalEnergy = 100f;
    public float energyConsumption = 2.0f;

    [HideInInspector]public Rigidbody rigid;
    public float speed;
    public int totalCoins;
    public int overSpeedCoins;
    /// <summary>
    /// Unrounded over-speed accumulator; overSpeedCoins is its ceiling, and both are zeroed
    /// together whenever the pending coins are banked.
    /// </summary>
    float overSpeedCoinsFloat;
    /// <summary>
    /// Copied from PlayerHealth in Awake; it serves as the health maximum, the heal unit for
    /// PU_Health and the denominator of the health bar.
    /// </summary>
    public float StartingHealth;

    /// <summary>
    /// Set while the left or right side ray touches a traffic car. It is only ever tested against
    /// null, so it works as a flag that a car is alongside.
    /// </summary>
    string currentTrafficCarNameLeft;
    string currentTrafficCarNameRight;

    internal int nearMisses;
    /// <summary>
    /// Consecutive near misses; Update resets it to zero once comboTime reaches 2 seconds without a
    /// new one, while maxCombo keeps the highest value reached.
    /// </summary>
    internal int combo;
    internal int maxCombo;
    /// <summary>
    /// Seconds since the last near miss, reset to zero in CheckNearMiss.
    /// </summary>
    float comboTime = 0f;

    public Transform RocketSpawn;
    public Transform[] ArrowPointers;
    public GameObject Healthbar;
    public Slider HealthbarSlider;
    float LaserTimer = 0f;
    [HideInInspector]public RCC_CarControllerV3 cc;
    WeaponsAndPowerUps WPU;
    /// <summary>
    /// Set by FixedUpdate when drained health reaches zero and consumed in the same step.
    /// </summary>
    bool isDead = false;

    public GameObject TrainHitCounter;
    /// <summary>
    /// Counts every collision of any kind, shown in CounterText.
    /// </summary>
    int HitCounter;
    public Text CounterText;

    public GameObject Clock;

    /// <summary>
    /// Caches components and the scene's WeaponsAndPowerUps, hides every arrow pointer until arena
    /// mode shows them, and records the inspector health as StartingHealth before any damage can
    /// change it.
    /// </summary>
    void Awake()
    {
        rigid = GetComponent<Rigidbody>();

        foreach (var item in ArrowPointers) item.gameObject.SetActive(false);

        cc = GetComponent<RCC_CarControllerV3>();
        WPU = FindObjectOfType<WeaponsAndPowerUps>();

        Healthbar = GameObject.FindGameObjectWithTag("Healthbar");
        if(Healthbar != null)
        {
            HealthbarSlider = Healthbar.GetComponent<Slider>();
        }

        StartingHealth = PlayerHealth;
    }

    void Start()
    {
        // GameMode 2 shows the hit counter and clock; the same setting drives the health drain in
        // FixedUpdate and the score branch in OnCollisionEnter.
        if(PlayerPrefs.GetInt("GameMode")==2)
        {
            TrainHitCounter.SetActive(true);
            Clock.SetActive(true);
        }
    }

    /// <summary>
    /// Runs before Start and again on each re-enable, so the car is set onto the ground every time
    /// it is turned on.
    /// </summary>
    private void OnEnable()
    {
        CheckGroundGap();
    }

    void FixedUpdate()
    {
        if(PlayerPrefs.GetInt("GameMode") == 2)
        {
            // Fixed drain per physics step: at a 0.02 s step that is 2.25 health per second, so
            // the default 50 lasts about 22 seconds.
            PlayerHealth -= 0.045f;
            SetHealthbarLength();
            if(PlayerHealth <= 0)
            {
                isDead = true;
            }
        }
        // Die runs on the step the flag is set and the flag is cleared. While health stays at or
        // below zero in GameMode 2, the flag is set again on every following step, so Die's
        // canControl check decides whether anything happens.
        if(isDead)
        {
            Die();
            isDead = false;
        }
        
    }

    void Update()
    {
        // Nothing is updated until the gameplay handler exists and reports that the game has
        // started.
        if (!TCS_GameplayHandler.Instance) return;

        if (!TCS_GameplayHandler.Instance.gameStarted) return;

        // Rigidbody velocity is in metres per second; multiplying by 3.6 gives km/h, the value
        // compared with minimumSpeedForOverSpeed.
        speed = rigid.velocity.magnitude * 3.6f;

        switch (TCS_GameplayHandler.Instance._gameType)
        {
            case TCS_GameplayHandler.GameType.freeRoamMode:
                EnergyConsumption();
                // Above the threshold, coins accrue at 10 per second, rounded up: after 2.31 s
                // overSpeedCoinsFloat is 23.1 and overSpeedCoins is 24. Dropping below the
                // threshold banks the pending coins into totalCoins, shows them and restarts the
                // count.
                if (speed >= TCS_Properties.Instance.minimumSpeedForOverSpeed)
                {
                    overSpeedCoinsFloat += Time.deltaTime * 10f;
                    overSpeedCoins = Mathf.CeilToInt(overSpeedCoinsFloat);
                }
                else
                {
                    if (overSpeedCoins != 0)
                    {
                        totalCoins += overSpeedCoins;
                        TCS_Viewport.Instance.ShowPoints(overSpeedCoins);
                        overSpeedCoins = 0;
                        overSpeedCoinsFloat = 0f;
                    }
                }
                
                break;

            case TCS_GameplayHandler.GameType.highwayMode:
                EnergyConsumption();
                CheckNearMiss();
                // Same over-speed accrual and banking as in free roam.
                if (speed >= TCS_Properties.Instance.minimumSpeedForOverSpeed)
                {
                    overSpeedCoinsFloat += Time.deltaTime * 10f;
                    overSpeedCoins = Mathf.CeilToInt(overSpeedCoinsFloat);
                }
                else
                {
                    if (overSpeedCoins != 0)
                    {
                        totalCoins += overSpeedCoins;
                        TCS_Viewport.Instance.ShowPoints(overSpeedCoins);
                        overSpeedCoins = 0;
                        overSpeedCoinsFloat = 0f;
                    }
                }

                // Each near miss resets comboTime in CheckNearMiss, so two seconds without one
                // clears the combo.
                comboTime += Time.deltaTime;
                if (comboTime >= 2f)
                    combo = 0;

                break;

            case TCS_GameplayHandler.GameType.arenaMode:
                // Arrow i points at AI car i. Arrows beyond the number of AI cars are hidden, and
                // an arrow is re-shown each frame, then hidden again if its car is inactive.
                for (int i = 0; i < ArrowPointers.Length; i++)
                {
                    if (i >= TCS_ArenaHandler.Instance.allAiCars.Count)
                    {
                        ArrowPointers[i].gameObject.SetActive(false);
                        continue;
                    }

                    if (!ArrowPointers[i].gameObject.activeSelf) ArrowPointers[i].gameObject.SetActive(true);

                    if (!TCS_ArenaHandler.Instance.allAiCars[i].activeSelf) ArrowPointers[i].gameObject.SetActive(false);

                    if (ArrowPointers[i].gameObject.activeSelf)
                    {
                        ArrowPointers[i].transform.LookAt(TCS_ArenaHandler.Instance.allAiCars[i].transform);
                        // After LookAt, pitch is forced to 90 and roll to 0, so only the yaw
                        // toward the car is kept.
                        ArrowPointers[i].transform.localEulerAngles = new Vector3(90f, ArrowPointers[i].transform.localEulerAngles.y, 0f);
                    }
                }
                break;
        }

        // While double speed is active, boost input is held at 2 and NoS rises by 2 every frame,
        // capped at 100, so how fast it fills depends on frame rate.
        if(WPU.Power_DoubleSpeed == true)
        {
            cc._boostInput = 2f;
            cc.NoS += 2f;
            if(cc.NoS > 100f)
            {
                cc.NoS = 100f;
            }
        }
    }

    void EnergyConsumption()
    {
        // Drains energyConsumption units per second and clamps at zero; with the defaults, 100
        // energy lasts 50 seconds.
        totalEnergy -= energyConsumption * Time.deltaTime;
        if (totalEnergy < 0f)
        {
            totalEnergy = 0f;
        }
    }

    /// <summary>
    /// Tags are checked independently, but a collider has a single tag, so at most one branch runs
    /// per contact. Collected pickups are deactivated rather than destroyed.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("SpawnNewRoad"))
        {
            CG_PoolManager.Instance.SpawnNewPiece(false);
            
        }

        if (col.CompareTag("PU_Speed")) // Power-up - Speed
        {
            WPU.ActivatePowerUp_DoubleSpeed();
            AudioManager.Instance.playSingleShot(AudioManager.Instance.Audio_GetDiamonds);
            col.gameObject.SetActive(false);
            HitText hit = FindObjectOfType<HitText>();
            hit.ShowText("Double speed!");
        } 
        if (col.CompareTag("PU_Health"))//Power-up healthbar
        { 
            // Heals a quarter of StartingHealth, capped at StartingHealth: with 50, health 40
            // becomes 50 rather than 52.5.
            PlayerHealth += StartingHealth/4;
            if (PlayerHealth > StartingHealth)
            {
                PlayerHealth = StartingHealth;
            }
            SetHealthbarLength();
            AudioManager.Instance.playSingleShot(AudioManager.Instance.Audio_GetDiamonds);
            col.gameObject.SetActive(false);
            HitText hit = FindObjectOfType<HitText>();
            hit.ShowText("Health boost!");
        }
        if(col.CompareTag("PU_Damage"))//Powerup-damage
        {
            WPU.ActivatePowerUp_DoubleDamage();
            AudioManager.Instance.playSingleShot(AudioManager.Instance.Audio_GetDiamonds);
            col.gameObject.SetActive(false);
            HitText hit = FindObjectOfType<HitText>();
            hit.ShowText("Double damage!");
        }
        if(col.CompareTag("PU_Coin"))//Powerup score
        {
            CG_EndlessManager.Instance.GameScore += 3;
            AudioManager.Instance.PlayCoinSound(3);
            col.gameObject.SetActive(false);
            HitText hit = FindObjectOfType<HitText>();
            hit.ShowText("Extra score!");
        }

        if (col.CompareTag("TwentyFiveCoins"))
        {
            totalCoins += 25;
            TCS_Viewport.Instance.ShowPoints(25);
            col.gameObject.SetActive(false);
            RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.earnedCoin.ToString(), 0f, 0f, .3f, TCS_Properties.Instance.earnedCoin, false, true, true);
        }

        if (col.CompareTag("FiftyCoins"))
        {
            totalCoins += 50;
            TCS_Viewport.Instance.ShowPoints(50);
            col.gameObject.SetActive(false);
            RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.earnedCoin.ToString(), 0f, 0f, .3f, TCS_Properties.Instance.earnedCoin, false, true, true);
        }

        if (col.CompareTag("HundredCoins"))
        {
            totalCoins += 100;
            TCS_Viewport.Instance.ShowPoints(100);
            col.gameObject.SetActive(false);
            RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.earnedCoin.ToString(), 0f, 0f, .3f, TCS_Properties.Instance.earnedCoin, false, true, true);
        }

        if (col.CompareTag("FiveHundredCoins"))
        {
            totalCoins += 500;
            TCS_Viewport.Instance.ShowPoints(500);
            col.gameObject.SetActive(false);
            RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.earnedCoin.ToString(), 0f, 0f, .3f, TCS_Properties.Instance.earnedCoin, false, true, true);
        }

        if (col.CompareTag("Battery"))
        {
            totalEnergy += 33;
            col.gameObject.SetActive(false);
            RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.energyBuzz.ToString(), 0f, 0f, 1f, TCS_Properties.Instance.energyBuzz, false, true, true);
        }

        if (col.CompareTag("DeadZone"))
        {
            // SendMessage with DontRequireReceiver raises no error when no component on the car
            // handles DisableController.
            gameObject.SendMessage("DisableController", SendMessageOptions.DontRequireReceiver);
            TCS_GameplayHandler.Instance.GameOver(TCS_GameplayHandler.GameOverState.GameOver, true);
        }

        if (col.CompareTag("MagicBox"))
        {
            // The magic box pays 500 gold through the game manager rather than totalCoins, and
            // ends the run as a win.
            CG_GameManager.Instance.AddGold(500);
            col.gameObject.SetActive(false);
            RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.earnedCoin.ToString(), 0f, 0f, .3f, TCS_Properties.Instance.earnedCoin, false, true, true);
            gameObject.SendMessage("DisableController", SendMessageOptions.DontRequireReceiver);
            TCS_GameplayHandler.Instance.GameOver(TCS_GameplayHandler.GameOverState.Win, true);
        }
    }

    /// <summary>
    /// Casts 1.25-unit rays left and right from the world-space centre of mass. While a ray touches
    /// a non-trigger collider on the traffic layer, that side is marked. On the first frame the ray
    /// no longer hits, a marked side counts as a near miss if speed is above the over-speed
    /// threshold. A ray that hits something off the traffic layer leaves the mark unchanged.
    /// </summary>
    void CheckNearMiss()
    {
        Debug.DrawRay(transform.TransformPoint(rigid.centerOfMass), -transform.right * 1.25f, Color.white);
        Debug.DrawRay(transform.TransformPoint(rigid.centerOfMass), transform.right * 1.25f, Color.white);

        RaycastHit hit;
        if (Physics.Raycast(transform.TransformPoint(rigid.centerOfMass), -transform.right, out hit, 1.25f) && !hit.collider.isTrigger)
        {
            if (hit.transform.gameObject.layer == LayerMask.NameToLayer(TCS_Properties.Instance.trafficCarsLayer))
            {
                currentTrafficCarNameLeft = hit.transform.name;
            }
        }
        else
        {
            // The reward is 100 × combo/1.5, clamped to 1–20: combo 1 gives 100, combo 3 gives
            // 200, and combo 30 or more gives 2000. The mark is cleared either way, so one pass
            // counts once.
            if (currentTrafficCarNameLeft != null && speed > TCS_Properties.Instance.minimumSpeedForOverSpeed)
            {
                nearMisses++;
                combo++;
                comboTime = 0f;
                if (maxCombo <= combo)
                    maxCombo = combo;
                RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.nearMissAudioClip.name, 0f, 0f, .25f, TCS_Properties.Instance.nearMissAudioClip, false, true, true);
                TCS_Viewport.Instance.ShowPoints((int)(100 * Mathf.Clamp(combo / 1.5f, 1, 20)));
                totalCoins += (int)(100 * Mathf.Clamp(combo / 1.5f, 1, 20));

                currentTrafficCarNameLeft = null;
            }
            else
            {
                currentTrafficCarNameLeft = null;
            }
        }

        if (Physics.Raycast(transform.TransformPoint(rigid.centerOfMass), transform.right, out hit, 1.25f) && !hit.collider.isTrigger)
        {
            if (hit.transform.gameObject.layer == LayerMask.NameToLayer(TCS_Properties.Instance.trafficCarsLayer))
            {
                currentTrafficCarNameRight = hit.transform.name;
            }
        }
        else
        {
            // Mirror of the left-side check for the right ray.
            if (currentTrafficCarNameRight != null && speed > TCS_Properties.Instance.minimumSpeedForOverSpeed)
            {
                nearMisses++;
                combo++;
                comboTime = 0f;
                if (maxCombo <= combo)
                    maxCombo = combo;
                RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.nearMissAudioClip.name, 0f, 0f, .25f, TCS_Properties.Instance.nearMissAudioClip, false, true, true);
                TCS_Viewport.Instance.ShowPoints((int)(100 * Mathf.Clamp(combo / 1.5f, 1, 20)));
                totalCoins += (int)(100 * Mathf.Clamp(combo / 1.5f, 1, 20));

                currentTrafficCarNameRight = null;
            }
            else
            {
                currentTrafficCarNameRight = null;
            }
        }
    }

    /// <summary>
    /// Adds this run's coins to the saved total, once: a re-enabled car starts counting from zero.
    /// </summary>
    void OnDisable()
    {
        // GetInt returns 0 for a missing key, so the first save stores this run's coins alone.
        int savedCoins = PlayerPrefs.GetInt("PlayerCoins");
        PlayerPrefs.SetInt("PlayerCoins", savedCoins + totalCoins);
        totalCoins = 0;
    }

    /// <summary>
    /// Every collision bumps the hit counter, sparks need a relative speed above 2, and anything
    /// below 5 stops here.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        HitCounter++;
        CounterText.text = HitCounter.ToString();

        if (col.relativeVelocity.magnitude > 2f)
        {
            ParticleHandler.Instance.SpawnParticles(ParticleHandler.PS.Sparks, col.contacts[0].point);
            AudioManager.Instance.playSingleShot(AudioManager.Instance.Audio_SmallCollision);
        }

        if (col.relativeVelocity.magnitude < 5) return;

        if (col.transform.CompareTag("TrafficCar") && (col.transform.GetComponent<CG_TrafficVehicle>().Destroyed == false))
        {
            if(PlayerPrefs.GetInt("GameMode") == 1)//freeroam mode
            {
                // Damage is the relative speed truncated to an int: a 7.8 impact costs 7 health.
                PlayerHealth -= (int)col.relativeVelocity.magnitude;
                SetHealthbarLength();
                if (PlayerHealth <= 0 && transform.GetComponent<RCC_CarControllerV3>().canControl)
                {
                    ParticleHandler.Instance.SpawnParticles(ParticleHandler.PS.BigExplosion, transform.position);
                    AudioManager.Instance.playSingleShot(AudioManager.Instance.Audio_BigExplosion);

                    //Free Roam endless mode - Game over
                    Debug.Log("Game over! you lost!");
                    gameObject.SendMessage("DisableController", SendMessageOptions.DontRequireReceiver);
                    CG_EndlessManager.Instance.MENU_Revive.SetActive(true);
                    FirebaseAnalytics.LogEvent("Gameplay", new Parameter("Endless", "Game over"));
                }
            }
            else if(PlayerPrefs.GetInt("GameMode") == 2) //Highway mode
            {
                // In GameMode 2 a traffic hit pays 5 score instead of costing health.
                CG_EndlessManager.Instance.GameScore += 5;
                AudioManager.Instance.PlayCoinSound(3);
                HitText hit = FindObjectOfType<HitText>();
                hit.ShowText("Extra score!");
            }
            // In every mode, a traffic car that reaches this point is destroyed with an explosion.
            col.transform.GetComponent<CG_TrafficVehicle>().DestroyVehicle();
            ParticleHandler.Instance.SpawnParticles(ParticleHandler.PS.GroundExplosion, col.transform.position);
            AudioManager.Instance.playSingleShot(AudioManager.Instance.Audio_BigTrafficExplosion);
        }

        // Without a gameplay handler this check passes, but every block below also needs one, so
        // nothing more happens.
        if (TCS_GameplayHandler.Instance && !TCS_GameplayHandler.Instance.gameStarted) return;

        if (TCS_GameplayHandler.Instance && TCS_GameplayHandler.Instance._gameType == TCS_GameplayHandler.GameType.arenaMode)
        {
            if (col.transform.CompareTag("AiCar"))
            {
                RCC_AICarController ai = col.transform.GetComponent<RCC_AICarController>();

                DoDamageToAiCar(ai, (int)col.relativeVelocity.magnitude);

                // Collisions under 5 have already returned above, so every AI-car hit that reaches
                // here spawns sparks.
                if (col.relativeVelocity.magnitude >= 5f)
                {
                    TCS_ArenaHandler.Instance.SpawnSparkPS(col.contacts[0].point);
                }
            }
        }

        if (TCS_GameplayHandler.Instance && TCS_GameplayHandler.Instance._gameType == TCS_GameplayHandler.GameType.highwayMode)
        {
            if (col.gameObject.layer == LayerMask.NameToLayer("TrafficCar"))
            {
                // Pending over-speed coins are banked before the game-over call.
                totalCoins += overSpeedCoins;
                overSpeedCoins = 0;
                overSpeedCoinsFloat = 0f;
                gameObject.SendMessage("DisableController", SendMessageOptions.DontRequireReceiver);
                gameObject.SendMessage("DisableEngine", SendMessageOptions.DontRequireReceiver);
                TCS_GameplayHandler.Instance.GameOver(TCS_GameplayHandler.GameOverState.GameOver, true);
            }
        }
    }

    /// <summary>
    /// Damage is applied once, and a second time when double damage is active, so 6 becomes 12.
    /// When health reaches zero the car is killed, and "Cars left" shows the level's AI car count
    /// minus diedAICars minus one: 4 cars with 1 died shows 2. Nothing is shown when that would be
    /// zero or less.
    /// </summary>
    public void DoDamageToAiCar(RCC_AICarController ai, int Dam)
    {
        ai.CarHealth -= Dam;
        if(WPU.Power_DoubleDamage == true)
        {
            ai.CarHealth -= Dam;
        }
        if (ai.CarHealth <= 0)
        {
            ai.KillCar();
            int LeftAICars = TCS_ArenaHandler.Instance.Levels[TCS_GameplayHandler.Instance.CurrentLevel].AiCars.Length - TCS_ArenaHandler.Instance.diedAICars;
            HitText hit = FindObjectOfType<HitText>();
            if(LeftAICars - 1 > 0)
            {
                hit.ShowText("Cars left: " + (LeftAICars - 1).ToString());
            }
        }
    }

    /// <summary>
    /// Moves the car vertically so the first child WheelCollider rests on the ground: ground y plus
    /// the root-to-wheel vertical gap, wheel radius and half the suspension distance. With ground
    /// at 0, a gap of 0.3, radius 0.35 and suspension 0.2, the root goes to 0.75. With no ground
    /// within 10 units below the wheel, the position is left alone.
    /// </summary>
    void CheckGroundGap()
    {
        WheelCollider wheelCollider = GetComponentInChildren<WheelCollider>();

        float startingDistance = Vector3.Distance(new Vector3(0f, transform.position.y, 0f), new Vector3(0f, wheelCollider.transform.position.y, 0f));

        RaycastHit hit;
        if (Physics.Raycast(wheelCollider.transform.position, -Vector3.up, out hit, 10f))
        {
            transform.position = new Vector3(transform.position.x, hit.point.y + startingDistance + wheelCollider.radius + wheelCollider.suspensionDistance / 2f, transform.position.z);
        }
    }

    /// <summary>
    /// Lazily finds the tagged health bar and, only in the scene named Game, its Slider, returning
    /// quietly if either is missing. Writes health as a fraction of StartingHealth, e.g. 25 of 50
    /// gives 0.5.
    /// </summary>
    public void SetHealthbarLength()
    {
        Scene scene = SceneManager.GetActiveScene(); 
        string sceneName = scene.name;

        if(Healthbar == null)
        {
            Healthbar = GameObject.FindGameObjectWithTag("Healthbar");
        }
        if (HealthbarSlider == null && sceneName == "Game")
        {
            HealthbarSlider = Healthbar.GetComponent<Slider>();
        }

        if (Healthbar == null || HealthbarSlider == null) return;

        HealthbarSlider.value = PlayerHealth / StartingHealth;
    }

    /// <summary>
    /// Acts only while the car is controllable. Besides the game-over effects, it counts deaths in
    /// PlayerPrefs "ratenow"; every third counted death resets the count to 0 and shows the rating
    /// prompt.
    /// </summary>
    public void Die()
    {
        if (transform.GetComponent<RCC_CarControllerV3>().canControl)
        {
            ParticleHandler.Instance.SpawnParticles(ParticleHandler.PS.BigExplosion, transform.position);
            AudioManager.Instance.playSingleShot(AudioManager.Instance.Audio_BigExplosion);

            //Free Roam endless mode - Game over
            Debug.Log("Game over! you lost!");
            gameObject.SendMessage("DisableController", SendMessageOptions.DontRequireReceiver);
            CG_EndlessManager.Instance.MENU_Revive.SetActive(true);
            FirebaseAnalytics.LogEvent("Gameplay", new Parameter("Endless", "Game over"));
            PlayerPrefs.SetInt("ratenow", PlayerPrefs.GetInt("ratenow") + 1);
            if (PlayerPrefs.GetInt("ratenow") >= 3)
            {
                PlayerPrefs.SetInt("ratenow", 0);
                WelbeVel.Rateme.RatemeHandler.Instance.SecureShowNow();
            }
        }
    }
}
