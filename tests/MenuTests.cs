/*
 * Exercises the menu scene, its shop and customize screens, and the translators by loading scenes,
 * calling menu and shop methods, and reading back coins, save data, UI state and files. Open loads
 * the starting scene and caches the shop and menu, and Game swaps in the mission scene so the same
 * shop checks run during play. Row, Buy and Rows read the cached shop, so one of these must run
 * first. Buy presses a named row's ShopBuy, and results are checked through G and S, which re-read
 * the current save on every use. InLang, Log and Pay replace the culture, the console output or
 * the store callback for one call.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : World
{
    Shop shop;
    MenuController menu;
    /// <summary>
    /// Both go through Virtual.Save on every use, so after Engine.Reset and Open they read the
    /// reloaded save rather than an old object.
    /// </summary>
    static GarantedSave G => Virtual.Save.GarantedSave;
    static SaveInfo S => Virtual.Save.Save;
    static int Coins => G.Coins.GetValue();
    /// <summary>
    /// Save files sit under the per-test persistent folder set by World, with a .ks extension.
    /// </summary>
    static string F(string f) => Path.Combine(Application.persistentDataPath, f + ".ks");

    /// <summary>
    /// Rebinds shop and menu after a scene start; tests that reset the engine must call Open again
    /// before using Buy or menu.
    /// </summary>
    void Open()
    {
        Scenes.Start();
        Engine.Frame();
        shop = Find<Shop>();
        menu = Find<MenuController>();
    }

    /// <summary>
    /// Only the shop is refreshed here; menu still refers to the menu scene's controller.
    /// </summary>
    void Game()
    {
        Engine.LoadScene("Mission1");
        Engine.Frame();
        shop = Find<Shop>();
    }

    GameObject Row(string name) => Program.Row(shop, name);

    /// <summary>
    /// Takes the first ShopBuy found on the row or its children.
    /// </summary>
    void Buy(string name) => Row(name).GetComponentsInChildren<ShopBuy>()[0].TryBuy();

    /// <summary>
    /// Rows come back in ChildHere child order, which is the order the layout checks compare with
    /// positions.
    /// </summary>
    GameObject[] Rows() => Enumerable.Range(0, shop.ChildHere.childCount).Select(i => shop.ChildHere.GetChild(i).gameObject).ToArray();

    string[] Names() => Rows().Select(r => Program.Label(r, "Name")).ToArray();

    /// <summary>
    /// Inactive children are included so hidden parts can still be inspected; First throws when no
    /// part has that name.
    /// </summary>
    static T Part<T>(GameObject row, string name) => row.GetComponentsInChildren<T>(true).First(c => (c as Component).name == name);

    static bool On(GameObject row, string name) => Part<Transform>(row, name).gameObject.activeSelf;

    static string[] Options(Dropdown d) => d.options.Select(o => o.text).ToArray();

    /// <summary>
    /// The old culture is restored in finally, so a failing assertion does not carry a language
    /// into later tests.
    /// </summary>
    static void InLang(string c, Action a)
    {
        CultureInfo old = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo(c);
        try { a(); }
        finally { CultureInfo.CurrentUICulture = old; }
    }

    /// <summary>
    /// Output is captured only while the action runs; carriage returns are stripped so expected
    /// strings can use \n alone.
    /// </summary>
    static string Log(Action a)
    {
        TextWriter old = Console.Out;
        StringWriter w = new StringWriter();
        Console.SetOut(w);
        try { a(); }
        finally { Console.SetOut(old); }
        return w.ToString().Replace("\r", "");
    }

    /// <summary>
    /// Invokes the private static purchase delegate directly, with code 0 and an OK message, as the
    /// store callback would, so purchases can be granted without the billing flow.
    /// </summary>
    static void Pay(string sku, string payload)
    {
        FieldInfo f = typeof(AndroidInAppPurchaseManager).GetField("ActionProductPurchased", BindingFlags.NonPublic | BindingFlags.Static);
        ((Action<BillingResult>)f.GetValue(null))(new BillingResult(0, "OK", new GooglePurchaseTemplate { SKU = sku, developerPayload = payload }));
    }

    [Fact]
    public void SaveAndLoad()
    {
        // From no save files and 300 coins, Cap (100) and Pistol ammo (20) leave 180, which must
        // survive an engine reset once SaveGaranted writes it.
        Open();
        Assert.False(File.Exists(F("Save")) || File.Exists(F("GarantedSave")));
        Assert.Equal(300, Coins);
        Buy("Cap");
        Buy("Pistol ammo");
        menu.ShowWeaponDropDown(0);
        menu.SaveChange(1);
        Virtual.Save.SaveGaranted();
        Engine.Reset();
        Open();
        Assert.Equal(180, Coins);
        // Bought cloths, bought weapons and equipped weapons are compared as one flattened
        // sequence, so a length change in any list shifts the rest.
        Assert.Equal(new[] { "None", "Cap", "Pistol", "Axe", "Axe", "Axe" }, G.ClothBuyed.Concat(G.WeaponBuyed).Concat(G.Weapons));
        Assert.Equal(36, S.Weapons[0].HasAmmo);
        menu.ChangeMenu("Customize");
        menu.ChangeHair(1);
        Engine.Frame();
        // The hair change must be on disk after Application.Quit alone, with no SaveGaranted call.
        Application.Quit();
        Engine.Reset();
        Scenes.Start();
        Assert.Equal("Hair2", G.Cloths[0]);
    }

    [Fact]
    public void DeleteSave()
    {
        Open();
        Buy("Pistol ammo");
        // Coins stay at 280 (300 minus 20) after the delete and a restart, so they live in
        // GarantedSave, while ammo returns to the starting 24.
        menu.DeleteSave();
        Assert.False(File.Exists(F("Save")));
        Assert.Empty(S.Weapons);
        Engine.Reset();
        Scenes.Start();
        Assert.Equal(24, S.Weapons[0].HasAmmo);
        Assert.Equal(280, Coins);
    }

    [Fact]
    public void Listing()
    {
        Open();
        // Only items without HideInShop are listed, in Scenes.Items order.
        Assert.Equal(Scenes.Items().Where(i => !i.HideInShop).Select(i => i.Name), Names());
        GameObject[] rows = Rows();
        for (int i = 0; i < rows.Length; i++)
        {
            // Rows are 100 apart starting at -50; for example, the third row (i = 2) sits at -250.
            Assert.Equal(-50 - 100 * i, rows[i].GetComponent<RectTransform>().anchoredPosition3D.y);
            // Each row's ShopBuy id indexes shop.Items and must name the same item as the row's
            // label.
            Assert.Equal(shop.Items[rows[i].GetComponentsInChildren<ShopBuy>()[0].id].Name, Names()[i]);
        }
        Assert.Equal(1200, shop.ChildHere.sizeDelta.y);
    }

    [Fact]
    public void ListingRows()
    {
        Open();
        string Sum(string name)
        {
            GameObject r = Row(name);
            // Sum packs price, coin icon, currency text, buy-key visibility and owned ammo (or -
            // when the ammo panel is hidden) into one string.
            return string.Join(" ", Program.Label(r, "Price"), Part<Image>(r, "CoinIcon").enabled, Part<Text>(r, "Currency").enabled, On(r, "BuyKey"), On(r, "AmmoAll") ? Program.Label(r, "AmmoHas") : "-");
        }
        Assert.Equal("100 True False True -", Sum("Cap"));
        Assert.Equal(shop.FreeText.LastText + " False False False -", Sum("Watch a video"));
        // Real-money items show the currency text instead of the coin icon, and the expected price
        // is formatted through the current culture by concatenation.
        Assert.Equal(0.99f + " False True True -", Sum("1000 coins"));
        Assert.Equal("20 True False True 24", Sum("Pistol ammo"));
        Assert.Equal("250 True False True 60", Sum("Rifle"));
        Assert.Equal("50 True False True -", Sum("Medkit"));
        Assert.Same(shop.Items[0].Icon, Part<Image>(Row("Cap"), "Icon").sprite);
        string[] ammo = { "Pistol ammo", "Medkit", "Armor" };
        // Category 3 keeps three consumables: the content height is 300 and the second row sits at
        // -150 (-50 - 100).
        shop.SetCategory(3);
        Assert.Equal(ammo, Names());
        Assert.Equal(-150, Rows()[1].GetComponent<RectTransform>().anchoredPosition3D.y);
        Assert.Equal(300, shop.ChildHere.sizeDelta.y);
        // In the mission scene the same filter applies, but the asserted layout becomes -77 and
        // 99, and the ammo column follows the live Pistol.
        Game();
        Assert.Equal(ammo, Names());
        Virtual.Weapons.GetWeapon("Pistol").AmmoHas = 7;
        shop.SetCategory(3);
        Assert.Equal("20 True False True 7", Sum("Pistol ammo"));
        Assert.Equal(-77, Rows()[1].GetComponent<RectTransform>().anchoredPosition3D.y);
        Assert.Equal(99, shop.ChildHere.sizeDelta.y);
    }

    [Fact]
    public void BuyRules()
    {
        Open();
        // Axe leaves coins at 300, so it is not charged; one ammo purchase raises ammo from 24 to
        // 36.
        Buy("Axe");
        Assert.Equal(300, Coins);
        Buy("Pistol ammo");
        Assert.Equal(36, S.Weapons[0].HasAmmo);
        S.Health = 10;
        // Medkit and Armor together raise health plus armor from 10 health to 200.
        Buy("Medkit");
        Buy("Armor");
        Assert.Equal(200, S.Health + S.Armor);
        // Coins are now 300 - 20 - 50 - armor; the asserted 155 means armor costs 75, and Rifle at
        // 250 is refused, leaving two bought weapons.
        Buy("Rifle");
        Assert.Equal(155, Coins);
        Assert.Equal(2, G.WeaponBuyed.Length);
        G.Coins += 100;
        // With 255 coins the Rifle goes through and leaves 5, and that value is already written to
        // the GarantedSave file.
        Buy("Rifle");
        Assert.Equal("Rifle", G.WeaponBuyed[2]);
        Assert.Equal(5, JsonUtility.FromJson<GarantedSave>(File.ReadAllText(F("GarantedSave"))).Coins.GetValue());
        Game();
        // In the mission, 5 + 200 = 205 coins pay for ammo 20, medkit 50 and armor 75, leaving 60.
        // The changes go to the live MainHealth and Weapons rather than SaveInfo.
        G.Coins += 200;
        MainHealth h = Find<MainHealth>();
        h.Health = 10;
        int ammo = Virtual.Weapons.GetWeapon("Pistol").AmmoHas;
        Buy("Pistol ammo");
        Buy("Medkit");
        Buy("Armor");
        Assert.Equal(ammo + 12, Virtual.Weapons.GetWeapon("Pistol").AmmoHas);
        Assert.Equal(200, h.Health + h.Armor);
        Assert.Equal(60, Coins);
    }

    [Fact]
    public void GooglePlay()
    {
        Open();
        string asked = null;
        // The recorder sees each Buy as a purchase event carrying the SKU and the payload qwerty,
        // yet coins and DisableAds stay unchanged until Pay is called.
        AndroidInAppPurchaseManager.ActionProductPurchased += r => asked += r.purchase.SKU + r.purchase.developerPayload;
        Buy("1000 coins");
        Buy("No ads");
        Assert.Equal("coins_1000qwertydelete_adsqwerty", asked);
        Assert.Equal(300, Coins);
        Assert.False(G.DisableAds);
        Pay("coins_1000", "qwerty");
        Pay("delete_ads", "qwerty");
        // The payload other is ignored, so only one coin pack is credited: 300 + 1000 = 1300.
        Pay("coins_1000", "other");
        Assert.Equal(1300, Coins);
        Assert.True(G.DisableAds);
        Game();
        // Purchases are still credited after switching to the mission scene: 1300 + 1000 = 2300.
        Pay("coins_1000", "qwerty");
        Assert.Equal(2300, Coins);
    }

    [Fact]
    public void AdsForCoins()
    {
        Open();
        string[] ads = { "Watch a video", "AdBuddiz ad", "AdMob ad" };
        Buy(ads[0]);
        Buy(ads[1]);
        // The first two ad items together add 75 coins (300 to 375).
        Assert.Equal(375, Coins);
        Buy(ads[2]);
        Assert.Equal("YOUR_ADMOB_INTERSTITIAL_UNIT_ID", SA_Singleton<AndroidAdMobController>.Instance.InterstisialUnitId);
        // The two AdMob presses together add 200 (375 to 575).
        Buy(ads[2]);
        Assert.Equal(575, Coins);
        // With the Shop component disabled, no ad item pays.
        shop.enabled = false;
        Array.ForEach(ads, Buy);
        Assert.Equal(575, Coins);
    }

    [Fact]
    public void CoinsLabel()
    {
        Open();
        Assert.Equal("300", shop.Coins.text);
        Buy("Cap");
        // The label updates on the next frame, not at purchase time.
        Engine.Frame();
        Assert.Equal("200", shop.Coins.text);
    }

    [Fact]
    public void ItemKeys()
    {
        Open();
        // FindItem matches GetKey only, so the pack's GetNoneKey value coins_pack finds nothing.
        ItemInShop pack = shop.Items[7], ads = shop.Items[8], cap = shop.Items[0];
        Assert.Equal(new[] { "coins_1000", "coins_pack", "delete_ads", "Cap" }, new[] { pack.GetKey(), pack.GetNoneKey(), ads.GetNoneKey(), cap.GetKey() });
        Assert.Same(pack, shop.FindItem("coins_1000"));
        Assert.Same(cap, shop.FindItem("Cap"));
        Assert.Null(shop.FindItem("coins_pack"));
    }

    [Fact]
    public void MenuStart()
    {
        Open();
        // The loading picture must be one of the textures named 1 to 7.
        Assert.Contains(menu.LoadingImage.sprite.texture.name, "1234567".Select(c => c.ToString()));
        Assert.Equal(1.5f, menu.Sensetivity.value);
        // The default sensitivity is 1.5, and the new value must survive a reload of the Menu
        // scene.
        menu.ChangeSensetivity(3);
        Engine.LoadScene("Menu");
        Engine.Frame();
        Assert.Equal(3f, Find<MenuController>().Sensetivity.value);
    }

    [Fact]
    public void ChangeMenu()
    {
        Open();
        // Each target screen must hide PlayerReady, which Customize shows, and set the animator
        // flag To plus the screen name.
        foreach (string m in new[] { "Options", "Multiplayer", "Menu", "Shop" })
        {
            menu.ChangeMenu("Customize");
            Assert.True(menu.PlayerReady.activeSelf);
            menu.ChangeMenu(m);
            Assert.True(menu.animator.GetBool("To" + m));
            Assert.False(menu.PlayerReady.activeSelf);
        }
        // Top and Achivement only print these lines to the console here.
        Assert.Equal("Leaderboards shown\nAchievements shown: \n", Log(() => { menu.ChangeMenu("Top"); menu.ChangeMenu("Achivement"); }));
        menu.ChangeMenu("Loading");
        Assert.True(menu.Loading.activeSelf);
        // An unknown name throws ArgumentException, and Exit stops the engine.
        Assert.Throws<ArgumentException>(() => menu.ChangeMenu("Nothing"));
        menu.ChangeMenu("Exit");
        Assert.False(Engine.Playing);
    }

    [Fact]
    public void Singleplayer()
    {
        Open();
        SaveLoader save = Virtual.Save;
        Image state = menu.LoadingState;
        string fill = "";
        menu.ChangeMenu("Singleplayer");
        Assert.True(menu.Loading.activeSelf);
        // The loop ends once the scene change destroys the menu controller. A destroyed Image
        // tests false, so only frames with a live loading bar add 25, 50 and 75.
        for (int i = 0; i < 9 && menu; i++)
        {
            Engine.Frame();
            fill += state ? state.fillAmount * 100 + " " : "";
        }
        Assert.Equal("25 50 75 ", fill);
        Assert.Equal("Mission1", Application.loadedLevelName);
        // The SaveLoader from the menu carries over into Mission1 as the same object.
        Assert.True(Find<Weapons>() && Find<NativeController>() && Find<SaveLoader>() == save);
    }

    [Fact]
    public void HairAndFace()
    {
        // Cloth slots 0 and 1 hold hair and face; setting them before the first frame makes the
        // menu start at Hair3 and Face2.
        Scenes.Start();
        G.Cloths[0] = "Hair3";
        G.Cloths[1] = "Face2";
        Engine.Frame();
        menu = Find<MenuController>();
        menu.ChangeMenu("Customize");
        string Step(int hair, int face)
        {
            menu.ChangeHair(hair);
            menu.ChangeFace(face);
            Engine.Frame();
            return menu.CurHair.text + menu.CurFace.text + G.Cloths[0] + G.Cloths[1];
        }
        // Step(0, 0) keeps the choice. +1 wraps Hair3 to Hair1 and Face2 to Face1, and -1 wraps
        // back, so three hairs and two faces are expected.
        Assert.Equal("32Hair3Face2", Step(0, 0));
        Assert.Equal("11Hair1Face1", Step(1, 1));
        Assert.Equal("32Hair3Face2", Step(-1, -1));
        Assert.Equal("21Hair2Face1", Step(-1, -1));
    }

    [Fact]
    public void ClothSlot()
    {
        Open();
        Buy("Cap");
        Buy("Jacket");
        menu.ChangeMenu("Customize");
        Dropdown d = menu.DropDown.Dropdown;
        // Dropdown slot 1 stores into G.Cloths[3], lists None plus the matching bought cloth, and
        // is placed at y -60.
        menu.ShowDropDown(1);
        Assert.Equal(-60, menu.DropDown.rect.anchoredPosition3D.y);
        Assert.Equal(new[] { "None", "Jacket" }, Options(d));
        Assert.Equal(0, d.value);
        menu.SaveChange(1);
        Engine.Frame();
        Assert.Equal("Jacket", G.Cloths[3]);
        Assert.True(d.gameObject.activeSelf);
        Assert.Same(menu.ClothSyncer.GetClothBase("Jacket").Icon, menu.Changer[1].Image.sprite);
        // ShowDropDown on the slot already open hides it; the next call reopens it with the
        // current choice selected.
        menu.ShowDropDown(1);
        Engine.Frame();
        Assert.False(d.gameObject.activeSelf);
        menu.ShowDropDown(1);
        Assert.Equal(1, d.value);
        // Choosing None clears the slot icon.
        menu.SaveChange(0);
        Engine.Frame();
        Assert.Null(menu.Changer[1].Image.sprite);
        menu.ShowDropDown(0);
        Assert.Equal(new[] { "None", "Cap" }, Options(d));
    }

    [Fact]
    public void WeaponSlot()
    {
        Open();
        Buy("Rifle");
        menu.ChangeMenu("Customize");
        // Weapon slot 1 offers every bought weapon and starts on Axe. Index 2 equips Rifle and
        // shows its 30/60 ammo, while Axe hides the ammo text.
        menu.ShowWeaponDropDown(1);
        Assert.Equal(new[] { "Pistol", "Axe", "Rifle" }, Options(menu.DropDown.Dropdown));
        Assert.Equal(1, menu.DropDown.Dropdown.value);
        ClothChanger w = menu.WeaponChangers[1];
        menu.SaveChange(2);
        Engine.Frame();
        Assert.Equal(new[] { "Pistol", "Rifle" }, G.Weapons);
        Assert.Equal("Rifle30/60True", w.Image.sprite.texture.name + w.AmmoInfo.text + w.AmmoInfo.enabled);
        menu.SaveChange(1);
        Engine.Frame();
        Assert.Equal("AxeFalse", w.Image.sprite.texture.name + w.AmmoInfo.enabled);
    }

    [Fact]
    public void Preview()
    {
        Open();
        // Rotation starts at 180; the asserted values show AddRotation(2) adding 1, then
        // AddRotation(-1) taking 1 away after 0.1 s.
        menu.AddRotation(2);
        Assert.Equal(181, menu.Rotate, 3);
        Engine.Frame(0.1f);
        menu.AddRotation(-1);
        Assert.Equal(180, menu.Rotate, 3);
        Assert.Equal(Quaternion.Euler(0, menu.Rotate, 0), menu.PlayerRotator.rotation);
        // Camera moves ease in over frames; after one second, three forward steps and one back
        // leave the camera at z -2.
        menu.ChangeCamera(1);
        Engine.Frame();
        Assert.Equal(1.5f, menu.CameraPosition.position.x, 3);
        menu.ChangeCamera(1);
        menu.ChangeCamera(1);
        menu.ChangeCamera(-1);
        Engine.Run(1);
        Assert.Equal(-2, menu.CameraPosition.position.z, 2);
    }

    [Fact]
    public void Quality()
    {
        Open();
        // Only the chosen quality entry uses the Seted color.
        menu.ChangeQuality(2);
        Engine.Frame();
        Assert.Equal(new[] { menu.Normal, menu.Normal, menu.Seted }, menu.qualitySettings.Select(i => i.color));
    }

    [Fact]
    public void TranslatorInMenu()
    {
        // Under ru-RU, the menu's translated label, the free price label and the quality options
        // must all be Russian.
        InLang("ru-RU", () =>
        {
            Open();
            Assert.Equal("Играть", Find<Translator>().GetComponent<Text>().text);
            Assert.Equal("Бесплатно", Program.Label(Row("Watch a video"), "Price"));
            Assert.Equal(new[] { "Низко", "Средне", "Высоко" }, Options(Find<TranslatorDropdown>().GetComponent<Dropdown>()));
        });
    }

    [Fact]
    public void TranslationRules()
    {
        InLang("ru-RU", () =>
        {
            TextMesh mesh = Scenes.Add<TextMesh>("Mesh");
            Translator[] t = new Translator[3];
            for (int i = 0; i < 3; i++)
            {
                (t[i] = Scenes.Add<Translator>("T")).Text = new[] { "Play", "Играть" };
                t[i].gameObject.AddComponent<Text>();
            }
            // t[0] writes into the TextMesh; t[1] has Show off, so its Text stays empty while
            // LastText is still set; t[2] stops auto-updating.
            t[0].HereText = mesh.gameObject;
            t[1].Show = false;
            t[2].UseAutoUpdate = false;
            // The dropdown with Show off gets no options.
            Dropdown[] d = new[] { true, false }.Select(show =>
            {
                TranslatorDropdown x = Scenes.Add<TranslatorDropdown>("D");
                x.Text = new[] { new Translator2X("ru", new[] { "Низко" }) };
                x.Show = show;
                return x.gameObject.AddComponent<Dropdown>();
            }).ToArray();
            Engine.Frame();
            Assert.Equal("Играть Играть", mesh.text + t[1].GetComponent<Text>().text + " " + t[1].LastText);
            Assert.Equal(new[] { "Низко" }, Options(d[0]));
            Assert.Empty(d[1].options);
            // After switching to a culture with no entry and running 3.2 s, auto-updating
            // translators fall back to the first text, t[2] keeps Russian and the dropdown
            // empties.
            CultureInfo.CurrentUICulture = new CultureInfo("sq-AL");
            Engine.Run(3.2f);
            Assert.Equal("Play Играть", mesh.text + " " + t[2].GetComponent<Text>().text);
            Assert.Empty(d[0].options);
        });
    }

    [Fact]
    public void Profile()
    {
        Scenes.Start();
        ProfileControl p = Find<ProfileControl>();
        GooglePlayManager gp = SA_Singleton<GooglePlayManager>.Instance;
        // Neither a missing player nor a set player shows the profile panel before a connection.
        foreach (GooglePlayerTemplate player in new[] { null, new GooglePlayerTemplate { name = "x" } })
        {
            gp.player = player;
            Engine.Frame();
            Assert.False(p.All.activeSelf);
        }
        gp.player = null;
        // Connect fills the player, and the profile then shows its icon as a 64-wide sprite next
        // to the OS user name.
        SA_Singleton<GooglePlayConnection>.Instance.Connect();
        Engine.Frame();
        Assert.True(p.All.activeSelf);
        Assert.Same(gp.player.icon, p.PlayerImg.sprite.texture);
        Assert.Equal(64, p.PlayerImg.sprite.rect.width);
        Assert.Equal(Environment.UserName, p.Username.text);
    }
}
