/*
 * Only holds references to one room's widgets; RoomController toggles and fills them, and its
 * HideHandTap turns off the hand hint.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>A room's labels and buttons; RoomController fills them every frame.</summary>
public class RoomUI : MonoBehaviour
{
    public Text textCoinValue;
    public Text textUpgradeProcess;
    public Text textPrice;
    public Text textUnlockPrice;
    public Text textManager;
    public Image processUpgrade;
    public Image processCoin;
    public GameObject lockView;
    public GameObject btUpgrade;
    public Transform btUnlock;
    public GameObject btBoost;
    public GameObject btLevelUp;
    public GameObject avatar;
    public GameObject handTap;
}
