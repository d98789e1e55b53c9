/*
 * Copies one player's values into the row's labels and keeps the user id on the component; the
 * position is shown as a plain number.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One leaderboard row.
/// </summary>
public class ScoreItem : MonoBehaviour
{
    public string userID;
    public Text textName;
    public Text textScore;
    public Text textPosition;
    public Text textCountry;

    public void Init(string pUserID, string name, string scoreText, int position, string country)
    {
        userID = pUserID;
        textName.text = name;
        textScore.text = scoreText;
        textPosition.text = position.ToString();
        textCountry.text = country;
    }
}
