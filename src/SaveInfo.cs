/// <summary>
/// Serializable per-run save: weapon ammo list, health starting at 100, armor.
/// </summary>
[System.Serializable]
public class SaveInfo
{
    public WeaponInfo[] Weapons = new WeaponInfo[0];
    public float Health = 100;
    public float Armor;
}
