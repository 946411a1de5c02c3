/// <summary>
/// Serializable lasting data: worn and bought cloths and weapons, masked coins, DisableAds.
/// </summary>
[System.Serializable]
public class GarantedSave
{
    public string[] Cloths;
    public string[] ClothBuyed;
    public string[] Weapons;
    public string[] WeaponBuyed;
    public SafeInt Coins;
    public bool DisableAds;
}
