/*
 * Writes each message into Label, replacing the text shown before.
 */
using UnityEngine;
using UnityEngine.UI;

public class HitText : MonoBehaviour
{
    public Text Label;

    public void ShowText(string Message)
    {
        Label.text = Message;
    }
}
