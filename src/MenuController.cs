/*
 * Drives the main menu. It switches screens through animator triggers, eases the camera toward the
 * selected anchor and runs the customize screen, where hair, face, cloth slots and weapon slots
 * are picked. Choices go straight into Virtual.Save.GarantedSave: Cloths holds hair at index 0,
 * face at index 1, and one entry per cloth slot from index 2. One shared dropdown serves both
 * cloth and weapon slots. ShowDropDown or ShowWeaponDropDown fills it and sets dropId and
 * WeaponChange, and SaveChange later reads those to know where the chosen index goes. LateUpdate
 * refreshes customize icons and quality highlights every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class MenuController : MonoBehaviour
{
    [Header("General")]
    public CurMainMenu Menu;
    public Animator animator;
    public GameObject Loading;
    /// <summary>
    /// Scene load started by LoadMission, whose progress feeds the LoadingState fill.
    /// </summary>
    AsyncOperation Async;
    public Image LoadingState;
    public GameObject PlayerReady;
    public Image LoadingImage;

    [Header("Customize Menu")]
    public string[] Hairs;
    public string[] Faces;
    /// <summary>
    /// Indexes into Hairs and Faces. While on the customize screen, LateUpdate copies the names at
    /// these indexes into Cloths[0] and Cloths[1] every frame.
    /// </summary>
    int curHair;
    int curFace;
    public Text CurHair;
    public Text CurFace;
    public Transform CameraPosition;
    public Transform[] CameraPositions;
    int curCamera;
    /// <summary>
    /// Options of the cloth dropdown, in display order, so SaveChange can turn a selected index
    /// back into a cloth name. The weapon dropdown builds its own local list instead.
    /// </summary>
    List<string> Items = new List<string>(0);
    public Shop shop;
    public Droper DropDown;
    /// <summary>
    /// Toggled by the two Show methods and applied to the dropdown's GameObject in LateUpdate.
    /// </summary>
    bool dropDownShowed;
    int dropId;
    public ClothSync ClothSyncer;
    public Transform PlayerRotator;
    public ClothChanger[] Changer;
    public float Rotate = 180;
    public WeaponClass[] WeaponsInBase;
    public ClothChanger[] WeaponChangers;
    /// <summary>
    /// True after ShowWeaponDropDown and false after ShowDropDown. It tells SaveChange whether
    /// dropId is a weapon slot or a cloth slot.
    /// </summary>
    bool WeaponChange;

    /// <summary>
    /// Calling again for the slot already open closes the dropdown. Any other slot, or a closed
    /// dropdown, rebuilds the options and moves the dropdown onto that slot's UI position.
    /// </summary>
    public void ShowDropDown(int id)
    {
        if (id != dropId || !dropDownShowed)
        {
            DropDown.rect.anchoredPosition3D = Changer[id].position.anchoredPosition3D;
            dropId = id;
            DropDown.Dropdown.ClearOptions();
            Items.Clear();
            // Entry 0 is None, so a slot can be emptied.
            Items.Add("None");
            // Cloth slot id maps to Cloths[id + 2] because indexes 0 and 1 hold hair and face; for
            // example, slot 1 reads Cloths[3].
            string CurUsed = Virtual.Save.GarantedSave.Cloths[id + 2];
            for (int i = 0; i < Virtual.Save.GarantedSave.ClothBuyed.Length; i++)
            {
                // Only bought cloths whose base type matches this slot's ClothType are offered.
                if (Virtual.Save.GarantedSave.ClothBuyed[i] != "None" && ClothSyncer.GetClothBase(Virtual.Save.GarantedSave.ClothBuyed[i]).Type == Changer[id].ClothType)
                {
                    Items.Add(Virtual.Save.GarantedSave.ClothBuyed[i]);
                }
            }
            // Finds the option matching the cloth currently worn, so the dropdown opens with it
            // selected.
            int j = 0;
            for (; j < Items.Count; j++)
            {
                if (CurUsed == Items[j])
                {
                    break;
                }
            }
            DropDown.Dropdown.AddOptions(Items);
            DropDown.Dropdown.value = j;
            dropDownShowed = true;
        }
        else
        {
            dropDownShowed = false;
        }
        // Set even when closing, so a later SaveChange targets cloth slots.
        WeaponChange = false;
    }

    /// <summary>
    /// Uses the same toggle as ShowDropDown, but the options are every bought weapon in WeaponBuyed
    /// order, with no None entry. That order lets SaveChange index WeaponBuyed directly.
    /// </summary>
    public void ShowWeaponDropDown(int id)
    {
        if (id != dropId || !dropDownShowed)
        {
            DropDown.rect.anchoredPosition3D = WeaponChangers[id].position.anchoredPosition3D;
            dropId = id;
            DropDown.Dropdown.ClearOptions();
            // Weapon slot id indexes Weapons with no offset.
            string CurUsed = Virtual.Save.GarantedSave.Weapons[id];
            int j = 0;
            List<string> Items = new List<string>(Virtual.Save.GarantedSave.WeaponBuyed);
            for (; j < Items.Count; j++)
            {
                if (CurUsed == Items[j])
                {
                    break;
                }
            }
            DropDown.Dropdown.AddOptions(Items);
            DropDown.Dropdown.value = j;
            dropDownShowed = true;
        }
        else
        {
            dropDownShowed = false;
        }
        WeaponChange = true;
    }

    /// <summary>
    /// Receives the dropdown's selected index and writes the chosen name into the slot last opened,
    /// using dropId and WeaponChange. Cloth picks go through Items, so index 0 stores None.
    /// </summary>
    public void SaveChange(int Id)
    {
        if (!WeaponChange)
        {
            Virtual.Save.GarantedSave.Cloths[dropId + 2] = Items[Id];
        }
        else
        {
            Virtual.Save.GarantedSave.Weapons[dropId] = Virtual.Save.GarantedSave.WeaponBuyed[Id];
        }
    }

    /// <summary>
    /// Turns the preview by how * deltaTime * 10 degrees around Y. With how = 1 at 0.02 s per frame
    /// that is 0.2 degrees per call, so continuous turning needs a call every frame.
    /// </summary>
    public void AddRotation(int how)
    {
        Rotate += how * Time.deltaTime * 10;
        PlayerRotator.rotation = Quaternion.Euler(new Vector3(0, Rotate, 0));
    }

    /// <summary>
    /// Looks up the shop item whose key equals Key and returns its display name.
    /// </summary>
    string GetName(string Key)
    {
        return shop.FindItem(Key).Name;
    }

    /// <summary>
    /// Cached Virtual.Save, set in Start; GetWeaponSave reads weapon records from it.
    /// </summary>
    SaveLoader Save;

    void Start()
    {
        // Picks a random loading image. Random.Range with ints excludes the upper bound, so the
        // resource name is one of 1 to 7.
        Texture2D t = (Texture2D)Resources.Load(string.Empty + UnityEngine.Random.Range(1, 8));
        LoadingImage.sprite = Sprite.Create(t, new Rect(0f, 0f, t.width, t.height), Vector2.zero);
        LoadingImage.color = Color.white;
        Save = Virtual.Save;
        // Resets the time scale to 1 so deltaTime-based easing and rotation run at normal speed in
        // the menu.
        Time.timeScale = 1;
        // Saved hair and face names are turned back into indexes, and an unknown name falls back
        // to index 0.
        curHair = GetHairId(Virtual.Save.GarantedSave.Cloths[0]);
        curFace = GetFaceId(Virtual.Save.GarantedSave.Cloths[1]);
        // Runs on first launch only, where the Started flag records that defaults were written and
        // sets sensitivity to 1.5. The 2 passed to GetFloat applies only if the key is still
        // missing.
        if (PlayerPrefs.GetInt("Started") == 0)
        {
            PlayerPrefs.SetInt("Started", 1);
            PlayerPrefs.SetFloat("Sensetivity", 1.5f);
        }
        Sensetivity.value = PlayerPrefs.GetFloat("Sensetivity", 2f);
    }

    /// <summary>
    /// Removes the save file from persistent storage and replaces the in-memory Save record;
    /// GarantedSave is left as it is.
    /// </summary>
    public void DeleteSave()
    {
        System.IO.File.Delete(Application.persistentDataPath + "/Save.ks");
        Virtual.Save.Save = new SaveInfo();
    }

    /// <summary>
    /// One image per quality level. LateUpdate colors the current level with Seted and the others
    /// with Normal, reading indexes 0 to 2.
    /// </summary>
    public Image[] qualitySettings;

    public Color Seted;
    public Color Normal;

    public Slider Sensetivity;

    /// <summary>
    /// Stores the slider value only; Start reads it back into the slider the next time the menu
    /// loads.
    /// </summary>
    public void ChangeSensetivity(float New)
    {
        PlayerPrefs.SetFloat("Sensetivity", New);
    }

    /// <summary>
    /// Linear search by name that returns 0 when the name is not found, so index 0 doubles as the
    /// default hair.
    /// </summary>
    int GetHairId(string str)
    {
        for (int i = 0; i < Hairs.Length; i++)
        {
            if (Hairs[i] == str)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Same lookup as GetHairId, run over Faces and also defaulting to 0.
    /// </summary>
    int GetFaceId(string str)
    {
        for (int i = 0; i < Faces.Length; i++)
        {
            if (Faces[i] == str)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Finds the menu's weapon definition by name, or null when none matches.
    /// </summary>
    WeaponClass GetWeaponBase(string str)
    {
        foreach (WeaponClass item in WeaponsInBase)
        {
            if (item.Name == str)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the saved weapon record with this name. LateUpdate treats a null result as an empty
    /// weapon slot.
    /// </summary>
    WeaponInfo GetWeaponSave(string Name)
    {
        foreach (WeaponInfo item in Save.Save.Weapons)
        {
            if (item.Name == Name)
            {
                return item;
            }
        }
        return null;
    }

    void LateUpdate()
    {
        // Lerp with factor deltaTime * 15 covers a fraction of the remaining distance each frame,
        // about 0.25 at 60 fps, so the camera eases in and slows near the anchor.
        CameraPosition.position = Vector3.Lerp(CameraPosition.position, CameraPositions[curCamera].position, Time.deltaTime * 15);
        CameraPosition.rotation = Quaternion.Lerp(CameraPosition.rotation, CameraPositions[curCamera].rotation, Time.deltaTime * 15);
        if (Menu == CurMainMenu.Customize)
        {
            // Displayed numbers are one-based, so index 0 shows as 1.
            CurHair.text = string.Empty + (curHair + 1);
            CurFace.text = string.Empty + (curFace + 1);
            DropDown.gameObject.SetActive(dropDownShowed);
            for (int i = 0; i < Changer.Length; i++)
            {
                // Each cloth slot shows the icon of the cloth stored at Cloths[i + 2], or no
                // sprite when the lookup returns null.
                ClothBase BASE = ClothSyncer.GetClothBase(Virtual.Save.GarantedSave.Cloths[i + 2]);
                if (BASE != null)
                {
                    Changer[i].Image.sprite = BASE.Icon;
                }
                else
                {
                    Changer[i].Image.sprite = null;
                }
            }
            for (int i = 0; i < WeaponChangers.Length; i++)
            {
                // Ammo text reads Ammo/HasAmmo from the saved record, and the weapon icon is shown
                // only when such a record exists.
                WeaponInfo Info = GetWeaponSave(Virtual.Save.GarantedSave.Weapons[i]);
                WeaponClass BASE = GetWeaponBase(Virtual.Save.GarantedSave.Weapons[i]);
                WeaponChangers[i].AmmoInfo.enabled = GetWeaponBase(Virtual.Save.GarantedSave.Weapons[i]).NeedAmmoShow;
                WeaponChangers[i].AmmoInfo.text = Info != null ? string.Empty + Info.Ammo + "/" + Info.HasAmmo : string.Empty;
                if (Info != null)
                {
                    WeaponChangers[i].Image.sprite = BASE.Texture2D;
                }
                else
                {
                    WeaponChangers[i].Image.sprite = null;
                }
            }
            // Written every frame, so hair and face changes reach GarantedSave without any confirm
            // step.
            Virtual.Save.GarantedSave.Cloths[0] = Hairs[curHair];
            Virtual.Save.GarantedSave.Cloths[1] = Faces[curFace];
        }

        // Highlights the active quality level, drawing only levels 0, 1 and 2.
        for (int i = 0; i < 3; i++)
        {
            if (i == QualitySettings.GetQualityLevel())
            {
                qualitySettings[i].color = Seted;
            }
            else
            {
                qualitySettings[i].color = Normal;
            }
        }
    }

    /// <summary>
    /// Takes the enum member's name as a string, and Enum.Parse throws if the name is not a
    /// CurMainMenu member. Menu is updated in every case, including Top and Achivement, which only
    /// open native screens.
    /// </summary>
    public void ChangeMenu(string NewMenu)
    {
        CurMainMenu m = (CurMainMenu)Enum.Parse(typeof(CurMainMenu), NewMenu);
        bool ready = false;
        switch (m)
        {
            case CurMainMenu.Options:
                animator.SetTrigger("ToOptions");
                break;
            case CurMainMenu.Multiplayer:
                animator.SetTrigger("ToMultiplayer");
                break;
            case CurMainMenu.Menu:
                animator.SetTrigger("ToMenu");
                break;
            case CurMainMenu.Shop:
                animator.SetTrigger("ToShop");
                break;
            case CurMainMenu.Customize:
                // Only the customize screen shows PlayerReady.
                ready = true;
                animator.SetTrigger("ToCustomize");
                break;
            case CurMainMenu.Top:
                Virtual.Native.ShowAllLeaderboard();
                break;
            case CurMainMenu.Achivement:
                Virtual.Native.ShowAchivement();
                break;
            case CurMainMenu.Singleplayer:
                // The camera is reset to the first anchor before the mission scene loads.
                curCamera = 0;
                Loading.SetActive(true);
                StartCoroutine(LoadMission());
                break;
            case CurMainMenu.Loading:
                Loading.SetActive(true);
                break;
            case CurMainMenu.Exit:
                Application.Quit();
                break;
        }
        Menu = m;
        PlayerReady.SetActive(ready);
    }

    /// <summary>
    /// Steps through CameraPositions with wraparound. Only the sign of how matters, and 0 does
    /// nothing; with three anchors, +1 from 2 gives 0 and -1 from 0 gives 2.
    /// </summary>
    public void ChangeCamera(int how)
    {
        if (how > 0)
        {
            if (curCamera < CameraPositions.Length - 1)
            {
                curCamera++;
            }
            else
            {
                curCamera = 0;
            }
        }
        else if (how < 0)
        {
            if (curCamera > 0)
            {
                curCamera--;
            }
            else
            {
                curCamera = CameraPositions.Length - 1;
            }
        }
    }

    /// <summary>
    /// Same wraparound stepping as ChangeCamera, over Hairs; the new index reaches the save on the
    /// next LateUpdate.
    /// </summary>
    public void ChangeHair(int how)
    {
        if (how > 0)
        {
            if (curHair < Hairs.Length - 1)
            {
                curHair++;
            }
            else
            {
                curHair = 0;
            }
        }
        else if (how < 0)
        {
            if (curHair > 0)
            {
                curHair--;
            }
            else
            {
                curHair = Hairs.Length - 1;
            }
        }
    }

    /// <summary>
    /// Wraps around Faces the same way ChangeHair wraps around Hairs.
    /// </summary>
    public void ChangeFace(int how)
    {
        if (how > 0)
        {
            if (curFace < Faces.Length - 1)
            {
                curFace++;
            }
            else
            {
                curFace = 0;
            }
        }
        else if (how < 0)
        {
            if (curFace > 0)
            {
                curFace--;
            }
            else
            {
                curFace = Faces.Length - 1;
            }
        }
    }

    /// <summary>
    /// Loads the mission scene asynchronously and copies progress (0 to 1) into the loading bar
    /// fill once per frame until the operation reports done.
    /// </summary>
    IEnumerator LoadMission()
    {
        Async = SceneManager.LoadSceneAsync("Mission1");
        while (!Async.isDone)
        {
            LoadingState.fillAmount = Async.progress;
            yield return new WaitForEndOfFrame();
        }
        Async.allowSceneActivation = true;
    }

    /// <summary>
    /// id is a quality level index, and LateUpdate moves the highlight to it on the next frame.
    /// </summary>
    public void ChangeQuality(int id)
    {
        QualitySettings.SetQualityLevel(id);
    }
}
