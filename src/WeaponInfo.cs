/// <summary>
/// Serializable record of a weapon name with its Ammo and HasAmmo counts.
/// </summary>
[System.Serializable]
public class WeaponInfo
{
    public string Name;
    public int Ammo;
    public int HasAmmo;
}
