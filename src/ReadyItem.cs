/*
 * Record of one spawned shop row: the item name, its keys, and the clone to destroy when the list
 * is rebuilt.
 */
using UnityEngine;

[System.Serializable]
public class ReadyItem
{
    public string Name;
    public GameObject Spawned;
    public ItemKey[] Keys;

    /// <summary>
    /// Unlike ItemInShop.GetNoneKey, this returns the first Free key with no store. It logs an
    /// error before falling back to Keys[0].
    /// </summary>
    public string GetNoneKey()
    {
        foreach (ItemKey Key in Keys)
        {
            if (Key.GameType == GameType.Free && Key.StoreType == StoreType.None)
            {
                return Key.Key;
            }
        }
        Debug.LogError("No keys");
        return Keys[0].Key;
    }

    /// <summary>
    /// Returns the first Free GooglePlay key, or logs an error and returns Keys[0] if there is
    /// none.
    /// </summary>
    public string GetKey()
    {
        string key = string.Empty;
        foreach (ItemKey item in Keys)
        {
            if (item.StoreType == StoreType.GooglePlay && item.GameType == GameType.Free)
            {
                key = item.Key;
                break;
            }
        }
        if (key == string.Empty)
        {
            Debug.LogError("KeyEmpty");
            key = Keys[0].Key;
        }
        return key;
    }
}
