/*
 * Holds a score and the revive menu, reached through Instance after Awake.
 */
using UnityEngine;

public class CG_EndlessManager : MonoBehaviour
{
    public static CG_EndlessManager Instance;

    public int GameScore;
    public GameObject MENU_Revive;

    void Awake()
    {
        Instance = this;
    }
}
