/*
 * Serializable record for one weapon: icons, first- and third-person models, type, and ammo, with
 * AmmoIn the loaded magazine and AmmoHas the reserve.
 */
using UnityEngine;
using System;

[Serializable]
public class WeaponClass
{
    public string Name;
    public string AmmoName;
    public Sprite Texture;
    public Sprite Texture2D;
    public Sprite AmmoTexture2D;
    public bool NeedAmmoShow;
    public bool NeedReloading;
    public WeaponType Type;
    public GameObject AllFirst;
    public GameObject AllThird;
    public GameObject SpawnPrefab;
    public int MaxAmmo = 30;
    public int AmmoHas = 120;
    public int AmmoIn = 30;
    public int MaxHasAmmo = 120;
}
