/*
 * A target whose health drops with each hit; at zero or below, Virtual.Destroy removes it.
 */
using UnityEngine;

public class ToAI : MonoBehaviour
{
    public float Health = 100;

    public void ApplyDamage(float damage)
    {
        Health -= damage;
        if (Health <= 0)
        {
            Virtual.Destroy(gameObject);
        }
    }
}
