/*
 * Serializable key string tagged with the game type and store it belongs to.
 */
using UnityEngine;

[System.Serializable]
public class ItemKey
{
    public string Key;
    public GameType GameType;
    public StoreType StoreType;
    public ItemKey(GameType g, StoreType s, string Key)
    {
        GameType = g;
        StoreType = s;
        this.Key = Key;
    }
}
