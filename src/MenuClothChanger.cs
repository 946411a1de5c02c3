/*
 * Serializable Inspector groups: one ties a UI slot to a cloth type and ammo text, the other
 * bundles a dropdown's objects.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ClothChanger
{
    public RectTransform position;
    public Image Image;
    public ClothType ClothType;
    public Text AmmoInfo;
}

[System.Serializable]
public class Droper
{
    public Transform transform;
    public RectTransform rect;
    public GameObject gameObject;
    public Dropdown Dropdown;
}
