/*
 * Serializable pairing of a UI Text label with a Category value.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CategoryButton
{
    public Text Categoty;
    public Category category;
}
