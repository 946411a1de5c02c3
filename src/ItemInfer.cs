/*
 * Holds a pickup's weapon name and ammo count, which the MinusAmmo RPC reduces.
 */
using UnityEngine;

public class ItemInfer : MonoBehaviour
{
    public string Name;
    public int Ammo;

    [PunRPC]
    void MinusAmmo(int howMuch)
    {
        Ammo -= howMuch;
    }
}
