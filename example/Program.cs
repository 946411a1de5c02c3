/*
 * Main points Application's data folders under Run, deletes the save files and builds the scenes
 * through Scenes.Start. It then plays one scripted session: a shop purchase, menu customisation,
 * loading Mission1, an ammo pickup, an axe swing at the zombie, a screenshot, a fatal fall and the
 * respawn. Between steps it advances Engine by frames or seconds and prints what the objects show.
 * Label, Rows and Row find shop lines by their Text children named Name and Price.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays the game's scenes on the engine stand-in, clicks a few buttons and prints what the objects show.
/// Its save goes to Run/Persistent and its screenshots to Run/Data under the working folder.
/// </summary>
public static class Program
{
    public static int Main()
    {
        Application.persistentDataPath = Path.Combine("Run", "Persistent");
        Application.dataPath = Path.Combine("Run", "Data");
        // SaveLoader reads these two files in Awake and writes them on quit, so deleting them
        // keeps a save left by an earlier run out of this one.
        File.Delete(Path.Combine(Application.persistentDataPath, "Save.ks"));
        File.Delete(Path.Combine(Application.persistentDataPath, "GarantedSave.ks"));

        Scenes.Start();
        Engine.Frame();
        Shop shop = UnityEngine.Object.FindObjectOfType<Shop>();
        MenuController menu = UnityEngine.Object.FindObjectOfType<MenuController>();
        Console.WriteLine("Menu opened: scene " + Application.loadedLevelName + ", menu " + menu.Menu + ", sensitivity " + menu.Sensetivity.value);
        Console.WriteLine("Shop lists " + shop.ChildHere.childCount + " items: " + string.Join(", ", Rows(shop)));
        Console.WriteLine("Coins: " + shop.Coins.text);

        // Cap costs 100 in Scenes.Items and the save starts with 300 coins; [0] takes the first
        // ShopBuy found in the Cap row.
        Row(shop, "Cap").GetComponentsInChildren<ShopBuy>()[0].TryBuy();
        Engine.Frame();
        Console.WriteLine("Bought the Cap: coins " + shop.Coins.text + ", cloths owned " + string.Join(", ", Virtual.Save.GarantedSave.ClothBuyed));

        menu.ChangeMenu("Customize");
        menu.ChangeHair(1);
        menu.ShowDropDown(0);
        menu.SaveChange(1);
        Engine.Frame();
        Console.WriteLine("Customised: hair " + menu.CurHair.text + ", worn " + string.Join(", ", Virtual.Save.GarantedSave.Cloths) + ", preview shown " + menu.PlayerReady.activeSelf);

        menu.ChangeMenu("Singleplayer");
        // Runs one frame per pass until Mission1 is the loaded scene; the loop has no other exit.
        while (Application.loadedLevelName != "Mission1")
        {
            Engine.Frame();
            // Unity's bool conversion makes this false once the scene change has destroyed the
            // menu object.
            if (menu)
            {
                Console.WriteLine("Loading: " + menu.LoadingState.fillAmount);
            }
        }
        Console.WriteLine("Single player: scene " + Application.loadedLevelName + " loaded");

        Engine.Frame();
        Weapons weapons = Virtual.Weapons;
        ItemInfer box = UnityEngine.Object.FindObjectOfType<ItemInfer>();
        Console.WriteLine("Ammo picked up: Pistol has " + weapons.GetWeapon("Pistol").AmmoHas + ", box left " + box.Ammo);

        Engine.Run(1);
        weapons.ChangeWeapon(1);
        Engine.Run(1);
        ToAI zombie = UnityEngine.Object.FindObjectOfType<ToAI>();
        // The zombie starts with 50 health and stands 1.2 units in front of the first-person
        // camera; the axe does 25 per hit.
        Console.WriteLine("Weapon: " + weapons.curWeapon + "; the Zombie has " + zombie.Health + " health");
        Engine.Press(KeyCode.Mouse0);
        Engine.Frame();
        Engine.Release(KeyCode.Mouse0);
        Engine.Run(1);
        Console.WriteLine("Axe swung: the Zombie has " + zombie.Health + " health, hit marker shown " + weapons.Hited.enabled);

        Engine.Press(KeyCode.Tab);
        Engine.Frame();
        Engine.Release(KeyCode.Tab);
        // Single throws unless exactly one .png exists under Run/Data, so the Tab press must write
        // one screenshot and no more.
        string shot = Directory.GetFiles(Application.dataPath, "*.png", SearchOption.AllDirectories).Single();
        Console.WriteLine("Screenshot written: " + shot + " (" + new FileInfo(shot).Length + " bytes)");

        MainHealth health = UnityEngine.Object.FindObjectOfType<MainHealth>();
        // Clearing isGrounded on the CharacterController makes the player not grounded for the
        // next six seconds.
        health.CC.isGrounded = false;
        Engine.Run(6);
        Console.WriteLine("Fell for 6 s: health " + health.Health);
        health.CC.isGrounded = true;
        Engine.Run(0.1f);
        Respawner respawner = UnityEngine.Object.FindObjectOfType<Respawner>();
        // health.Main == null uses Unity's equality, which is also true for a destroyed object.
        Console.WriteLine("Landed: health " + health.Health + ", player destroyed " + (health.Main == null) + ", ragdoll " + respawner.name);
        for (int i = 0; i < 3; i++)
        {
            Console.WriteLine("Respawn in " + respawner.Timer.text);
            Engine.Run(1);
        }
        Engine.Run(8);
        Console.WriteLine("Respawned: scene " + Application.loadedLevelName + " loaded again, player " + UnityEngine.Object.FindObjectOfType<MainHealth>().Health + " health");

        // SaveLoader writes GarantedSave.ks from OnApplicationQuit, and the next line checks for
        // that file.
        Application.Quit();
        Console.WriteLine("Quit: save written " + File.Exists(Path.Combine(Application.persistentDataPath, "GarantedSave.ks")) + ", playing " + Engine.Playing);
        return 0;
    }

    /// <summary>The text of a shop row's label of that name.</summary>
    public static string Label(GameObject row, string label)
    {
        // GetComponentsInChildren also checks the row itself; First throws
        // InvalidOperationException when no Text has that name.
        return row.GetComponentsInChildren<Text>().First(t => t.name == label).text;
    }

    static string[] Rows(Shop shop)
    {
        return Enumerable.Range(0, shop.ChildHere.childCount).Select(i => Label(shop.ChildHere.GetChild(i).gameObject, "Name") + " " + Label(shop.ChildHere.GetChild(i).gameObject, "Price")).ToArray();
    }

    public static GameObject Row(Shop shop, string name)
    {
        // Returns the first row whose Name label matches exactly; First throws when none does.
        return Enumerable.Range(0, shop.ChildHere.childCount).Select(i => shop.ChildHere.GetChild(i).gameObject).First(r => Label(r, "Name") == name);
    }
}
