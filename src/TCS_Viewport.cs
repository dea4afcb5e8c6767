/*
 * Shows points gained in PointsText with a plus sign: ShowPoints(50) writes "+50".
 */
using UnityEngine;
using UnityEngine.UI;

public class TCS_Viewport : MonoBehaviour
{
    public static TCS_Viewport Instance;

    public Text PointsText;

    void Awake()
    {
        Instance = this;
    }

    public void ShowPoints(int Points)
    {
        PointsText.text = "+" + Points;
    }
}
