/*
 * Serializable shop catalogue entry that describes an item, how it is paid for and the keys that
 * identify it. GetKey and GetNoneKey each pick one key from Keys, and the shop matches items by
 * that chosen key.
 */
using UnityEngine;
using System;


[System.Serializable]
public class ItemInShop : ICloneable
{
    public string Name;
    public Category Category;
    public BuyItemType BuyType;
    public float Price;
    public Sprite Icon;
    public int AddCoins;
    public int howMuch = 1;
    public ItemKey[] Keys;
    public ShopBuyKeyType BuyKey;
    public bool HideInPay;
    public bool HideInShop;
    public bool HideInNone;
    #region ICloneable implementation

    /// <summary>
    /// MemberwiseClone is shallow, so the copy shares the Keys array and the Icon with the
    /// original.
    /// </summary>
    public object Clone()
    {
        return base.MemberwiseClone();
    }

    #endregion
    /// <summary>
    /// The loop does not stop early, so this returns the last Free key with no store. Without one
    /// it falls back to Keys[0], so Keys needs at least one entry.
    /// </summary>
    public string GetNoneKey()
    {
        string NgameKey = string.Empty;
        foreach (ItemKey Key in Keys)
        {
            if (Key.GameType == GameType.Free && Key.StoreType == StoreType.None)
            {
                NgameKey = Key.Key;
            }
        }
        if (string.Empty == NgameKey)
        {
            NgameKey = Keys[0].Key;
        }
        return NgameKey;
    }
    /// <summary>
    /// Returns the first Free GooglePlay key, or Keys[0] if there is none, so Keys needs at least
    /// one entry.
    /// </summary>
    public string GetKey()
    {
        string NgameKey = string.Empty;
        foreach (ItemKey Key in Keys)
        {
            if (Key.StoreType == StoreType.GooglePlay && Key.GameType == GameType.Free)
            {
                NgameKey = Key.Key;
                break;
            }
        }
        if (NgameKey == string.Empty)
        {
            NgameKey = Keys[0].Key;
        }
        return NgameKey;
    }
}
