/*
 * Serializable record pairing a cloth name with its ClothType slot and icon.
 */
using UnityEngine;

[System.Serializable]
public class ClothBase
{
    public string Name;
    public ClothType Type;
    public Sprite Icon;
}
