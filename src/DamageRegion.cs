/*
 * Forwards flamethrower damage to the linked MainHealth, always passing true.
 */
using UnityEngine;

public class DamageRegion : MonoBehaviour
{
    public MainHealth Health;

    public void FlamethrowerDMG(float damage)
    {
        Health.ApplyDamage(damage, true);
    }
}
