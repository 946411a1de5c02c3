/*
 * Tracks a player's health and armor, takes damage from hits, falls and burning, and each frame
 * draws the health and armor bars and a blood overlay. Update works only while alive, and only on
 * the owning client or offline. All damage goes through ApplyDamage, where armor absorbs it first.
 * MPApplyDamage records the attacker and weapon and credits score before forwarding. On death, Die
 * removes Main and spawns a ragdoll; in network play it also updates the kill and death counters.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MainHealth : MonoBehaviour
{

    public float Health = 100f;
    public float Armor;

    public bool InFireNaw;
    /// <summary>
    /// Previous frame's InFireNaw, so the fire effect toggles and its RPC is sent only when the
    /// burning state changes.
    /// </summary>
    bool LastInFire;
    /// <summary>
    /// Level time at which burning ends.
    /// </summary>
    public float TimeInFire;
    public GameObject FireActive;
    public GameObject Ragdoll;

    private bool Dead;
    public GameObject AllObject;
    Transform tr;
    public float DamageSeconds = 1.5f;
    /// <summary>
    /// Seconds spent airborne, reset on every grounded frame.
    /// </summary>
    float DMGSeconds;
    bool LastGround;
    public CharacterController CC;
    public GameObject Main;

    //For Network
    bool InNetwork;
    public PhotonView View;
    public ClothSync ClothSyncer;

    //Screen blood
    public Image BloodIMG;
    /// <summary>
    /// Blood overlay alpha, raised by damage and lowered by one per second.
    /// </summary>
    float CurBlood;
    Color bloodColor = Color.white;

    // Attacker name
    PhotonPlayer LastAttacker;
    /// <summary>
    /// Filled by MPApplyDamage and read in Die; LastAttacker stays null until a networked hit
    /// arrives.
    /// </summary>
    string AttackerWeapon;

    //Images Health
    public Image HealthHas;
    public Image ArmorHas;
    public GameObject ArmorAll;

    void Start()
    {
        tr = transform;
        // Read once, so the network mode is fixed for this object's lifetime.
        InNetwork = Virtual.inNetwork;
    }

    // Update is called once per frame
    void Update()
    {
        if (!Dead)
        {
            // Remote copies skip all of this and only change through RPCs.
            if (!InNetwork || View.isMine)
            {
                if(Armor > 0)
                {
                    ArmorAll.SetActive(true);
                    // Both bars treat 100 as full.
                    ArmorHas.fillAmount = Armor / 100f;
                }
                else
                {
                    ArmorAll.SetActive(false);
                }
                HealthHas.fillAmount = Health / 100f;
                //Coloring on this health
                bloodColor.a = CurBlood;
                if (CurBlood > 0)
                {
                    CurBlood -= Time.deltaTime;
                }
                else
                {
                    CurBlood = 0;
                }
                // Health is capped here, so on a remote copy or after death a value above 100 is
                // not corrected.
                if (Health > 100) { Health = 100; }
                BloodIMG.color = bloodColor;
                if (!CC.isGrounded)
                {
                    DMGSeconds += Time.deltaTime;
                }
                else
                {
                    // Hurts only on the landing frame: for example, 2 seconds airborne exceeds
                    // 1.5, so 20 * 2 = 40 damage before armor.
                    if (!LastGround && DMGSeconds > DamageSeconds)
                    {
                        ApplyDamage(20f * DMGSeconds, false);
                    }

                    DMGSeconds = 0;
                }
                LastGround = CC.isGrounded;
                //Fire update
                if (InFireNaw && TimeInFire < Time.timeSinceLevelLoad)
                {
                    InFireNaw = false;
                }
                else if (InFireNaw)
                {
                    // While burning, health drops by one point per second.
                    ApplyDamage(1f * Time.deltaTime, false);
                }

                //Update fire effect
                if (LastInFire != InFireNaw)
                {
                    FireActive.SetActive(InFireNaw);
                    LastInFire = InFireNaw;
                    if (InNetwork)
                    {
                        // Other clients show or hide their copy's fire effect through
                        // UpdateSyncSick.
                        View.RPC("UpdateSyncSick", PhotonTargets.Others, InFireNaw);
                    }
                }
            }
        }
    }

    [PunRPC]
    void UpdateSyncSick(bool inFire)
    {
        FireActive.SetActive(inFire);
    }

    //Damage apply
    [PunRPC]
    public void ApplyDamage(float DMG, bool flamethrower)
    {
        // Decrase armor
        if (Armor > 0)
        {
            // Armor absorbs first: 30 armor against 50 damage leaves 0 armor and 20 for health.
            if (Armor >= DMG)
            {
                Armor -= DMG;
                DMG = 0;
            }
            else if (Armor < DMG)
            {
                DMG -= Armor;
                Armor = 0;
            }
        }
        CurBlood += DMG / 5f;
        if (flamethrower)
        {
            // Each flamethrower hit restarts the 16-second burn.
            TimeInFire = Time.timeSinceLevelLoad + 16;
            InFireNaw = true;
        }
        Health -= DMG;
        if (Health <= 0)
        {
            // Only the owner or an offline player runs Die, and Dead makes it run once.
            if (View.isMine || !InNetwork)
            {
                if (!Dead)
                {
                    Dead = true;
                    Die();
                }
            }
        }
    }

    [PunRPC]
    public void MPApplyDamage(float DMG, bool flamethrower, PhotonPlayer owner, string WeaponName)
    {
        // Decrase armor
        if (Armor > 0)
        {
            if (Armor >= DMG)
            {
                Armor -= DMG;
                DMG = 0;
            }
            else if (Armor < DMG)
            {
                DMG -= Armor;
                Armor = 0;
            }
        }
        // Score is the post-armor damage, truncated to int.
        owner.AddScore((int)DMG);
        LastAttacker = owner;
        AttackerWeapon = WeaponName;
        // Armor is already deducted here, so ApplyDamage gets either zero damage or zero armor and
        // does not absorb twice.
        ApplyDamage(DMG, flamethrower);
    }

    //Die.
    void Die()
    {
        Virtual.Native.OpenAchivement("ACHIEVEMENT_ID_PLACEHOLDER");

        Virtual.Destroy(Main);
        if (InNetwork)
        {
            GameObject TempRagd = PhotonNetwork.Instantiate(Ragdoll.name, tr.position, tr.rotation, 0);
            // Sends the cloth state so other clients dress the ragdoll to match.
            TempRagd.GetComponent<PhotonView>().RPC("UpdateCloth", PhotonTargets.Others, (object)ClothSyncer.Cloths);
            Virtual.DeadSyncer.View.RPC("AddPlayer", PhotonTargets.All, View.owner, LastAttacker, AttackerWeapon);
            // Add score
            object score = 0;
            ExitGames.Client.Photon.Hashtable custom;
            if (LastAttacker != null)
            {
                // The attacker's Kill counter is read and written back plus one; the victim's Dead
                // counter follows the same way.
                LastAttacker.customProperties.TryGetValue("Kill", out score);
                custom = new ExitGames.Client.Photon.Hashtable();
                custom.Add("Kill", ((int)score + 1));
                LastAttacker.SetCustomProperties(custom);
            }
            // Add dead
            View.owner.customProperties.TryGetValue("Dead", out score);
            custom = new ExitGames.Client.Photon.Hashtable();
            custom.Add("Dead", ((int)score + 1));
            View.owner.SetCustomProperties(custom);
        }
        else
        {
            // Offline play only spawns a local ragdoll and keeps no counters.
            Instantiate(Ragdoll, tr.position, tr.rotation);
        }
    }
}
