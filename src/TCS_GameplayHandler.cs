/*
 * Holds the round's mode, level and running flag: Start sets gameStarted, and GameOver clears it
 * and, when ShowPanel is set, opens the win or game-over panel by State.
 */
using UnityEngine;

public class TCS_GameplayHandler : MonoBehaviour
{
    public static TCS_GameplayHandler Instance;

    public enum GameType { freeRoamMode, highwayMode, arenaMode }
    public GameType _gameType;
    public enum GameOverState { GameOver, Win }

    public bool gameStarted;
    public int CurrentLevel;
    public GameObject GameOverPanel;
    public GameObject WinPanel;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        gameStarted = true;
    }

    public void GameOver(GameOverState State, bool ShowPanel)
    {
        gameStarted = false;
        if (ShowPanel)
        {
            (State == GameOverState.Win ? WinPanel : GameOverPanel).SetActive(true);
        }
    }
}
