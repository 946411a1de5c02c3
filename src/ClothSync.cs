/*
 * Holds the worn cloth names, taken from the guaranteed save on Awake or replaced by the
 * UpdateCloth RPC, and finds cloth data by name.
 */
using UnityEngine;

public class ClothSync : MonoBehaviour
{
    public string[] Cloths;
    public ClothBase[] Base;

    void Awake()
    {
        Cloths = Virtual.Save.GarantedSave.Cloths;
    }

    public ClothBase GetClothBase(string Name)
    {
        foreach (ClothBase item in Base)
        {
            if (item.Name == Name)
            {
                return item;
            }
        }
        // Null when no Base entry has that name.
        return null;
    }

    [PunRPC]
    void UpdateCloth(string[] cloths)
    {
        Cloths = cloths;
    }
}
