/*
 * Keeps the player's owned weapons, switches the active one, tracks its ammo and drives the HUD
 * for ammo, hit marker and countdown. ChangeWeapon starts the setWeapon coroutine, which swaps
 * models, records curWeaponBaseId for the ammo methods and broadcasts the choice so other clients
 * show the matching third-person model and animator state. Only the local or owning copy registers
 * as Virtual.Weapons and runs input, switching and the ammo pickup scan.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Weapons : MonoBehaviour
{
    public WeaponClass[] WeaponBase;
    public string[] WeaponHas;
    public string curWeapon;
    public WeaponClass CurWeaponBase;
    public int curWeaponId;
    int curWeaponBaseId;
    public Mobile mobile;
    public Transform SpawnPoint;
    public Animation UpDown;
    bool NawEditWeapon;
    public Text AmmoInfo;
    public Image WeaponImage;
    public Animator Character;
    public PhotonView View;
    bool inNetwork;
    public Image Hited;
    public int HasBombs;
    public Image Bomb;
    public GameObject TimerAll;
    public Text TimerText;
    float Timer;


    public bool CheckWeapon(string Name)
    {
        foreach (string s in WeaponHas)
        {
            if (s == Name)
            {
                return true;
            }
        }
        return false;
    }

    void Start()
    {
        tr = transform;
        Hited.enabled = false;
        inNetwork = Virtual.inNetwork;
        // Replaces the 0.8 s field initializer, so each half of the switch animation waits 0.4 s.
        waitUpDown = new WaitForSeconds(0.4f);
        foreach (WeaponClass w in WeaponBase)
        {
            w.AllFirst.SetActive(false);
            w.AllThird.SetActive(false);
        }
        if (!inNetwork || (inNetwork && View.isMine))
        {
            Virtual.Weapons = this;
        }
        if (!inNetwork)
        {
            // Offline the owned list comes from the save; in a room WeaponHas keeps its serialized
            // value. The first entry becomes the starting weapon, so the list must not be empty.
            WeaponHas = Virtual.Save.GarantedSave.Weapons;
        }
        curWeapon = WeaponHas[0];
        // Remote copies stop here, so their models and animator change only through the sync RPCs.
        if (!View.isMine && inNetwork)
        {
            enabled = false;
            return;
        }
        StartCoroutine(setWeapon());
        AutoScanAmmo();
    }

    /// <summary>
    /// Both timers share one deadline; ReadyExplosion differs only in showing the Bomb image during
    /// the countdown.
    /// </summary>
    public void ReadyTimer(float time)
    {
        ShowExplosion = false;
        Timer = Time.time + time;
    }
    public void ReadyExplosion(float time)
    {
        ShowExplosion = true;
        Timer = Time.time + time;
    }

    void Update()
    {
        if (Timer > Time.time)
        {
            Bomb.enabled = ShowExplosion;
            TimerAll.SetActive(true);
            // Example: 125.3 s left gives Sec = 5 and Min = 125 / 60 = 2, shown as 2:5 with no
            // zero padding.
            int Sec = (int)((Timer-Time.time) % 60);
            int Min = (int)(Timer - Time.time) / 60;
            TimerText.text = Min + ":" + Sec;
        }
        else
        {
            TimerAll.SetActive(false);
        }

        // Keys are ignored while a switch is running; Alpha0 steps back and Alpha1 forward through
        // WeaponHas.
        if (!NawEditWeapon)
        {
            if (mobile.GetKeyDown(KeyCode.Alpha0))
            {
                ChangeWeapon(-1);
            }
            else if (mobile.GetKeyDown(KeyCode.Alpha1))
            {
                ChangeWeapon(1);
            }
        }
    }

    public void WasHited()
    {
        Hited.enabled = true;
        Invoke("DisableHited", 1.5f);
    }

    void DisableHited()
    {
        Hited.enabled = false;
    }

    public void ChangeWeapon(int id)
    {
        NawEditWeapon = true;
        // Steps wrap: with three owned weapons, forward from index 2 goes to 0 and back from 0
        // goes to 2; an id of 0 keeps the index and replays the switch.
        if(id > 0)
        {
            if(curWeaponId < WeaponHas.Length-1)
            {
                curWeaponId++;
            }
            else
            {
                curWeaponId = 0;
            }
        }else if(id < 0)
        {
            if(curWeaponId > 0)
            {
                curWeaponId--;
            }
            else
            {
                curWeaponId = WeaponHas.Length - 1;
            }
        }

        curWeapon = WeaponHas[curWeaponId];
        StartCoroutine(setWeapon());
    }

    WaitForSeconds waitUpDown = new WaitForSeconds(0.8f);


    IEnumerator setWeapon()
    {
        UpDown.Play("Down");
        yield return waitUpDown;

        if (CurWeaponBase.AllFirst != null)
        {
            CurWeaponBase.AllFirst.SetActive(false);
            CurWeaponBase.AllThird.SetActive(false);
        }
        // SetCurWeapon also stores curWeaponBaseId, so the ammo methods act on the previous weapon
        // until this line runs; curWeapon must name an entry in WeaponBase.
        CurWeaponBase = SetCurWeapon(curWeapon);
        WeaponImage.sprite = CurWeaponBase.Texture;
        CurWeaponBase.AllFirst.SetActive(true);
        CurWeaponBase.AllThird.SetActive(true);
        if (View.isMine)
        {
            // AllBufferedViaServer sends the index to every client, this one included, and keeps
            // each call for players who join later; SyncNewWeapon ignores it on the owner's copy.
            View.RPC("SyncNewWeapon", PhotonTargets.AllBufferedViaServer, curWeaponBaseId);
        }

        UpDown.Play("Up");
        yield return waitUpDown;
        // DontRequireReceiver lets this call pass silently when nothing on the third-person model
        // defines End.
        CurWeaponBase.AllThird.SendMessage("End", SendMessageOptions.DontRequireReceiver);
        AmmoInfo.enabled = CurWeaponBase.NeedAmmoShow;

        // Exactly one animator flag is set: Gun and Axe get their own, and any other type counts
        // as Grenade.
        if (CurWeaponBase.Type == WeaponType.Gun)
        {
            Character.SetBool("Weapon", true);
            Character.SetBool("Axe", false);
            Character.SetBool("Grenade", false);
        }
        else if (CurWeaponBase.Type == WeaponType.Axe)
        {
            Character.SetBool("Weapon", false);
            Character.SetBool("Axe", true);
            Character.SetBool("Grenade", false);
        }
        else 
        {
            Character.SetBool("Weapon", false);
            Character.SetBool("Axe", false);
            Character.SetBool("Grenade", true);
        }

        // Input resumes only after both waits, about 0.8 s after the key press.
        NawEditWeapon = false;
    }

    [PunRPC]
    void SyncNewWeapon(int id)
    {
        // Remote copies only: shows just the synced weapon's third-person model and moves it and
        // every renderer object under it to layer 0.
        if (!View.isMine)
        {
            foreach (WeaponClass w in WeaponBase)
            {
                w.AllThird.SetActive(false);
            }
            WeaponBase[id].AllThird.SetActive(true);
            foreach (Renderer r in WeaponBase[id].AllThird.GetComponentsInChildren<Renderer>())
            {
                r.gameObject.layer = 0;
            }
            WeaponBase[id].AllThird.layer = 0;

            if (WeaponBase[id].Type == WeaponType.Gun)
            {
                Character.SetBool("Weapon", true);
                Character.SetBool("Axe", false);
                Character.SetBool("Grenade", false);
            }
            else if (WeaponBase[id].Type == WeaponType.Axe)
            {
                Character.SetBool("Weapon", false);
                Character.SetBool("Axe", true);
                Character.SetBool("Grenade", false);
            }
            else
            {
                Character.SetBool("Weapon", false);
                Character.SetBool("Axe", false);
                Character.SetBool("Grenade", true);
            }
        }
    }

    public WeaponClass GetWeapon(string Name)
    {
        foreach (WeaponClass w in WeaponBase)
        {
            if (w.Name == Name)
            {
                return w;
            }
        }
        return null;
    }

    WeaponClass SetCurWeapon(string Name)
    {
        for (int i = 0; i < WeaponBase.Length; i++)
        {
            if (WeaponBase[i].Name == Name)
            {
                curWeaponBaseId = i;
                return WeaponBase[i];
            }
        }
        return null;
    }

    void AddWeaponHasAmmo(string Name, int ammo)
    {
        for (int i = 0; i < WeaponBase.Length; i++)
        {
            if (WeaponBase[i].Name == Name)
            {
                WeaponBase[i].AmmoHas += ammo;
                break;
            }
        }
    }

    /// <summary>
    /// These four methods change the entry at curWeaponBaseId, so they assume setWeapon has already
    /// picked a weapon, and none clamps the result.
    /// </summary>
    public void MinusCurWeaponAmmo(int howMuch)
    {
        WeaponBase[curWeaponBaseId].AmmoIn -= howMuch;
    }

    public void MinusCurWeaponHasAmmo(int howMuch)
    {
        WeaponBase[curWeaponBaseId].AmmoHas -= howMuch;
    }

    public void SetCurWeaponAmmo(int howMuch)
    {
        WeaponBase[curWeaponBaseId].AmmoIn = howMuch;
    }
    public void SetCurWeaponHasAmmo(int howMuch)
    {
        WeaponBase[curWeaponBaseId].AmmoHas = howMuch;
    }

    /// <summary>
    /// Fills the magazine first, then the reserve, capped at MaxHasAmmo. Example: MaxAmmo 30,
    /// AmmoIn 10, AmmoHas 100, howMuch 50 puts 20 in the magazine and 30 in the reserve, and 130 is
    /// cut to 120. If howMuch is below the gap, it all goes to the reserve.
    /// </summary>
    public void AddWeaponAmmo(int howMuch, string Name)
    {
        foreach (WeaponClass s in WeaponBase)
        {
            if (s.Name == Name)
            {
                int MaxAmmo = s.MaxHasAmmo;
                int InAmmo = s.MaxAmmo;
                int Differ = InAmmo - s.AmmoIn;
                if (howMuch >= Differ)
                {
                    howMuch -= Differ;
                    s.AmmoIn = InAmmo;
                }
                s.AmmoHas += howMuch;
                if (s.AmmoHas > MaxAmmo)
                {
                    s.AmmoHas = MaxAmmo;
                }
                break;
            }
        }
    }

    [PunRPC]
    void SyncWeapon(int id)
    {
        foreach (WeaponClass w in WeaponBase)
        {
            w.AllThird.SetActive(false);
        }
        WeaponBase[id].AllThird.SetActive(true);
        foreach (Renderer r in WeaponBase[id].AllThird.GetComponentsInChildren<Renderer>())
        {
            r.gameObject.layer = 0;
        }
        WeaponBase[id].AllThird.layer = 0;

        if (WeaponBase[id].Type == WeaponType.Gun)
        {
            Character.SetBool("Weapon", true);
            Character.SetBool("Axe", false);
            Character.SetBool("Grenade", false);
        }
        else if (WeaponBase[id].Type == WeaponType.Axe)
        {
            Character.SetBool("Weapon", false);
            Character.SetBool("Axe", true);
            Character.SetBool("Grenade", false);
        }
        else
        {
            Character.SetBool("Weapon", false);
            Character.SetBool("Axe", false);
            Character.SetBool("Grenade", true);
        }
    }

    GameObject[] Items;
    Transform tr;
    bool ShowExplosion;
    /// <summary>
    /// Tops up the reserve of owned weapons from nearby objects tagged Item whose ItemInfer name
    /// matches the weapon.
    /// </summary>
    void AutoScanAmmo()
    {
        Items = GameObject.FindGameObjectsWithTag("Item");
        Vector3 position = tr.position;
        ItemInfer item = null;
        if(Items.Length > 0)
        {
            foreach(GameObject go in Items)
            {
                // Distance is measured on the horizontal plane; a squared value under 4 means
                // within 2 units.
                if(go != null && SqrDistance(go.transform.position - position) < 4)
                {
                    item = go.GetComponent<ItemInfer>();
                    for(int i = 0; i < WeaponHas.Length; i++)
                    {
                        if(item.Name == WeaponHas[i])
                        {
                            WeaponClass W = GetWeapon(WeaponHas[i]);
                            if(item.Ammo > 0 && W.AmmoHas < W.MaxHasAmmo)
                            {
                                // Takes only what fits: with MaxHasAmmo 120 and AmmoHas 100, d is
                                // 20, so an item holding 50 keeps 30 and one holding 10 gives all
                                // 10.
                                int d = W.MaxHasAmmo - W.AmmoHas;
                                if(d <= item.Ammo)
                                {
                                    AddWeaponHasAmmo(item.Name, d);
                                    if (!inNetwork)
                                    {
                                        item.Ammo -= d;
                                    }
                                    else
                                    {
                                        // In a room the item's count drops through a buffered RPC
                                        // to all clients, so late joiners see the reduced amount
                                        // too.
                                        item.GetComponent<PhotonView>().RPC("MinusAmmo",
                                            PhotonTargets.AllBuffered, d);
                                    }
                                }
                                else
                                {
                                    AddWeaponHasAmmo(item.Name, item.Ammo);
                                    if (!inNetwork)
                                    {
                                        item.Ammo = 0;
                                    }
                                    else
                                    {
                                        item.GetComponent<PhotonView>().RPC("MinusAmmo",
                                            PhotonTargets.AllBuffered, item.Ammo);
                                    }
                                }
                            }
                            break;
                        }
                    }
                }
            }
        }
        // Reschedules the scan three seconds after each run.
        Invoke("AutoScanAmmo", 3.0f);
    }

    float SqrDistance(Vector3 v)
    {
        return v.x * v.x + v.z * v.z;
    }
}
