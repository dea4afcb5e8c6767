/*
 * Keeps the player's gold as a persistent singleton. On Awake it folds any "PlayerCoins" balance
 * into the saved "Gold" PlayerPrefs value and loads that total. Each later change is written back
 * and shown on the UI Text tagged GoldTextField.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.MoreGames;
using WelbeVel.Common;

public class CG_GameManager : MonoBehaviour
{
    public static CG_GameManager Instance;
    public int Gold;
    [HideInInspector]
    public int LastAddedGoldAmount;

    void Awake()
    {
        if (Instance != null)
            Destroy(this);

        Instance = this;
        DontDestroyOnLoad(this);

        GetIapPreviousGame();

        Gold = PlayerPrefs.GetInt("Gold");
        // AddGold(0) leaves the total unchanged and only saves it and pushes it to the gold text
        // field.
        AddGold(0);
    }
    void GetIapPreviousGame()
    {
        // The coins banked by runs are added to the "Gold" already saved.
        if (PlayerPrefs.GetInt("PlayerCoins") > 0)
        {
            PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") + PlayerPrefs.GetInt("PlayerCoins"));
            PlayerPrefs.SetInt("PlayerCoins", 0);
        }
    }

    public void AddGold(int Amount)
    {
        LastAddedGoldAmount = Amount;
        Gold += Amount;
        PlayerPrefs.SetInt("Gold", Gold);

        // The tagged text is looked up on every call, so in a scene without it the display step is
        // simply skipped.
        var _goldtext = GameObject.FindGameObjectWithTag("GoldTextField");
        if (_goldtext != null)
        {
            _goldtext.GetComponent<Text>().text = Gold.ToString();
        }
    }

    public void MoreGames()
    {
        Singleton<MoreGamesManager>.Instance.Show();
    }
}
