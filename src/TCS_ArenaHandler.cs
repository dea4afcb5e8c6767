/*
 * Ends an arena round as a win once every AI car of the current level is inactive. Start copies
 * that level's cars from Levels[CurrentLevel], and each Update counts the inactive ones. The win
 * fires only while gameStarted is set, and GameOver clears it, so the win is declared once.
 */
using UnityEngine;
using System.Collections.Generic;

public class TCS_ArenaHandler : MonoBehaviour
{
    public static TCS_ArenaHandler Instance;

    [System.Serializable]
    public class Level
    {
        public GameObject[] AiCars;
    }

    public Level[] Levels;
    public List<GameObject> allAiCars = new List<GameObject>();
    public int diedAICars;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        allAiCars.AddRange(Levels[TCS_GameplayHandler.Instance.CurrentLevel].AiCars);
    }

    void Update()
    {
        // Counted a frame after a kill, so a kill's own "Cars left" sum takes it off itself.
        diedAICars = allAiCars.FindAll(Car => !Car.activeSelf).Count;

        if (diedAICars == allAiCars.Count && TCS_GameplayHandler.Instance.gameStarted)
        {
            TCS_GameplayHandler.Instance.GameOver(TCS_GameplayHandler.GameOverState.Win, true);
        }
    }

    public void SpawnSparkPS(Vector3 Pos)
    {
        ParticleHandler.Instance.SpawnParticles(ParticleHandler.PS.Sparks, Pos);
    }
}
