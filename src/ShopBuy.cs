/*
 * Forwards a purchase request for its configured id to the assigned Shop.
 */
using UnityEngine;

public class ShopBuy : MonoBehaviour {
    public Shop Shop;
    public int id;

    public void TryBuy()
    {
        Shop.TryBuy(id);
    }
}
