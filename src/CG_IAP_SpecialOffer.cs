using UnityEngine;

public class CG_IAP_SpecialOffer : MonoBehaviour
{
    public GameObject OfferPopup;
    public int ShowEvery = 3;

    public void CheckSpecialOffer()
    {
        // Counter raised by CG_MainMenu on each garage visit and shop close.
        if (PlayerPrefs.GetInt("CG_IAP_SpecialOffer") % ShowEvery == 0)
        {
            OfferPopup.SetActive(true);
        }
    }
}
