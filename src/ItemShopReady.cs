/*
 * Groups the UI references for one shop entry in a serializable class so the Unity inspector can
 * assign them together; it holds no logic.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class	ItemShopReady
{
    public GameObject	All;
    public Text			Name;
    public Image		Icon;
    public Text			Price;
    public Button		button;
    public Image		Coins;
    public Text			Other;

    public GameObject	AmmoAll;
    public Text			AmmoHas;

    public GameObject	BuyKey;
    public GameObject	TakeKey;

}
