/*
 * Shows the in-app review dialog and writes its boolean result to InfoText.
 */
using UnityEngine;
using UnityEngine.UI;


public class RateTest : MonoBehaviour
{
    public Text InfoText;

    public void RateButtonClicked()
    {
        bool resultCode = RabaGames.RateInsideAppiOS.DisplayReviewDialog();
        InfoText.text = "Result: " + resultCode;
    }
}
