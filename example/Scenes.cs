/*
 * Registers three scene builders with Engine and loads Boot, then Menu. Boot makes the objects
 * kept across loads: SaveLoader with first-run save data, and NativeController. Menu builds the
 * title, a shop, the clothing preview and MenuController's widgets. Mission1 registers prefabs,
 * then builds the player with weapons, axe and health, plus a zombie, an ammo box, spawn points, a
 * mission, a kill feed, an in-game shop, screenshots and a map camera. Add, Obj and Icon are the
 * small builders all three use.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: the game's scenes built in code, as the Unity editor's scene files would hold them,
/// with the project's own components and scene data of this example's choosing.
/// </summary>
public static class Scenes
{
    /// <summary>Registers the scenes, builds the objects kept through loads once, then opens the menu.</summary>
    public static void Start()
    {
        // Each name is paired with the method that fills that scene; LoadScene and
        // Application.loadedLevelName use the same strings.
        Engine.Scene("Boot", Boot);
        Engine.Scene("Menu", Menu);
        Engine.Scene("Mission1", Mission1);
        // Boot must load first, because ClothSync.Awake in Menu and Mission1 reads Virtual.Save,
        // which SaveLoader sets only in its own Awake.
        Engine.LoadScene("Boot");
        Engine.LoadScene("Menu");
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component, new()
    {
        // Creates the object under parent, or at the root when parent is null, and returns the
        // added component.
        return Obj(name, parent).AddComponent<T>();
    }

    public static GameObject Obj(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    public static Sprite Icon(string name)
    {
        // Makes an 8 by 8 texture named after the item, covered whole by the sprite, with the
        // pivot at its corner (0, 0).
        return Sprite.Create(new Texture2D(8, 8) { name = name }, new Rect(0, 0, 8, 8), Vector2.zero);
    }

    /// <summary>Objects kept through scene loads: the first-run save and the native plug-in's controller.</summary>
    static void Boot()
    {
        SaveLoader save = Add<SaveLoader>("SaveLoader");
        // First-run ammo pairs match WeaponBase: Pistol 12 and 24, Rifle 30 and 60, Axe 0 and 0.
        save.Save = new SaveInfo
        {
            Weapons = new[]
            {
                new WeaponInfo { Name = "Pistol", Ammo = 12, HasAmmo = 24 },
                new WeaponInfo { Name = "Rifle", Ammo = 30, HasAmmo = 60 },
                new WeaponInfo { Name = "Axe" },
            },
        };
        save.GarantedSave = new GarantedSave
        {
            Cloths = new[] { "Hair1", "Face1", "None", "None", "None", "None" },
            ClothBuyed = new[] { "None" },
            Weapons = new[] { "Pistol", "Axe" },
            WeaponBuyed = new[] { "Pistol", "Axe" },
            Coins = new SafeInt(300),
        };
        Add<NativeController>("NativeController").Sprite = new Texture2D(64, 64);
    }

    /// <summary>One text per language of the label's Langs: Russian for "ru", English for the others.</summary>
    static string[] Texts(Translator label, string english, string russian)
    {
        // The result follows label.Langs index for index, so Langs sets both the length and each
        // entry's language.
        string[] texts = new string[label.Langs.Length];
        for (int i = 0; i < texts.Length; i++)
        {
            // Only the exact string "ru" gets the Russian text.
            texts[i] = label.Langs[i] == "ru" ? russian : english;
        }
        return texts;
    }

    static ItemKey[] Key(string key)
    {
        return new[] { new ItemKey(GameType.Free, StoreType.None, key) };
    }

    static ItemInShop Item(string name, Category category, BuyItemType type, float price, ItemKey[] keys)
    {
        // Only coin items get the Buy key; Google and ad items get Take, so "No ads" shows Take.
        return new ItemInShop { Name = name, Category = category, BuyType = type, Price = price, Keys = keys, Icon = Icon(name), BuyKey = type == BuyItemType.Coins ? ShopBuyKeyType.Buy : ShopBuyKeyType.Take };
    }

    public static ItemInShop[] Items()
    {
        // Returns thirteen entries in this order. The coin pack carries a store-less key and a
        // Google Play key, and Secret is flagged HideInShop with no icon given.
        return new[]
        {
            Item("Cap", Category.Cloth, BuyItemType.Coins, 100, Key("Cap")),
            Item("Jacket", Category.Cloth, BuyItemType.Coins, 150, Key("Jacket")),
            Item("Rifle", Category.Weapon, BuyItemType.Coins, 250, Key("Rifle")),
            Item("Axe", Category.Melee, BuyItemType.Coins, 80, Key("Axe")),
            Item("Pistol ammo", Category.Ammo, BuyItemType.Coins, 20, Key("PistolAmmo")),
            Item("Medkit", Category.Ammo, BuyItemType.Coins, 50, Key("Aptechka")),
            Item("Armor", Category.Ammo, BuyItemType.Coins, 75, Key("Armor")),
            new ItemInShop { Name = "1000 coins", Category = Category.Coins, BuyType = BuyItemType.Google, Price = 0.99f, AddCoins = 1000, Icon = Icon("coins"),
                Keys = new[] { new ItemKey(GameType.Free, StoreType.None, "coins_pack"), new ItemKey(GameType.Free, StoreType.GooglePlay, "coins_1000") } },
            Item("No ads", Category.Coins, BuyItemType.Google, 1.99f, new[] { new ItemKey(GameType.Free, StoreType.GooglePlay, "delete_ads") }),
            Item("Watch a video", Category.Coins, BuyItemType.AdBudizVideo, 0, Key("video")),
            Item("AdBuddiz ad", Category.Coins, BuyItemType.AdBudizInferstial, 0, Key("adbuddiz")),
            Item("AdMob ad", Category.Coins, BuyItemType.AdMobInferstial, 0, Key("admob")),
            new ItemInShop { Name = "Secret", Category = Category.Cloth, BuyType = BuyItemType.Coins, Price = 10, Keys = Key("Secret"), HideInShop = true },
        };
    }

    /// <summary>The weapons' data; in Mission1 each one also gets its first- and third-person objects.</summary>
    public static WeaponClass[] WeaponBase(Transform holder = null)
    {
        // Pistol holds 12 of 12 loaded and 24 of 60 spare; Rifle holds 30 of 30 and 60 of 120; Axe
        // is all zero with AmmoName None. Each call makes new objects, so callers never share
        // them.
        WeaponClass[] weapons =
        {
            new WeaponClass { Name = "Pistol", AmmoName = "PistolAmmo", Type = WeaponType.Gun, NeedAmmoShow = true, MaxAmmo = 12, AmmoIn = 12, AmmoHas = 24, MaxHasAmmo = 60 },
            new WeaponClass { Name = "Rifle", AmmoName = "RifleAmmo", Type = WeaponType.Gun, NeedAmmoShow = true, MaxAmmo = 30, AmmoIn = 30, AmmoHas = 60, MaxHasAmmo = 120 },
            new WeaponClass { Name = "Axe", AmmoName = "None", Type = WeaponType.Axe, MaxAmmo = 0, AmmoIn = 0, AmmoHas = 0, MaxHasAmmo = 0 },
        };
        foreach (WeaponClass w in weapons)
        {
            w.Texture = w.Texture2D = Icon(w.Name);
            // Only Mission1 passes a holder, the first-person camera; the shop and menu get data
            // without scene objects.
            if (holder != null)
            {
                w.AllFirst = Obj(w.Name + " (first person)", holder);
                w.AllThird = Obj(w.Name + " (third person)", holder);
                // The third-person object and its mesh go on layer 8, while the first-person
                // object keeps its layer.
                w.AllThird.layer = 8;
                Add<MeshRenderer>(w.Name + " mesh", w.AllThird.transform).gameObject.layer = 8;
            }
        }
        return weapons;
    }

    /// <summary>
    /// Builds one shop: a translated Free label, a row template, the Shop with its items and two
    /// ShopBuy keys, the list container and the coin label. Menu passes null weapons and health.
    /// </summary>
    static Shop MakeShop(bool inGame, Weapons weapons, MainHealth health)
    {
        Translator free = Add<Translator>("FreeText");
        free.gameObject.AddComponent<Text>();
        free.Text = Texts(free, "Free", "Бесплатно");

        GameObject row = Obj("Row");
        row.AddComponent<RectTransform>();
        GameObject ammo = Obj("AmmoAll", row.transform);
        // All the parts sit under one Row object, with AmmoHas nested in AmmoAll; Program.Label
        // later finds Name and Price by these object names.
        ItemShopReady ready = new ItemShopReady
        {
            All = row,
            Name = Add<Text>("Name", row.transform),
            Icon = Add<Image>("Icon", row.transform),
            Price = Add<Text>("Price", row.transform),
            button = Add<Button>("Button", row.transform),
            Coins = Add<Image>("CoinIcon", row.transform),
            Other = Add<Text>("Currency", row.transform),
            AmmoAll = ammo,
            AmmoHas = Add<Text>("AmmoHas", ammo.transform),
            BuyKey = Obj("BuyKey", row.transform),
            TakeKey = Obj("TakeKey", row.transform),
        };
        Engine.Asset(row);

        Shop shop = Add<Shop>(inGame ? "GameShop" : "Shop");
        shop.InGame = inGame;
        shop.Items = Items();
        shop.ItemReady = ready;
        // BuyKey and TakeKey each get a ShopBuy, matching the Buy and Take values that Item()
        // picks; both point back at this shop.
        shop.ReadyBuyKey = ready.BuyKey.AddComponent<ShopBuy>();
        shop.ReadyBuyKey2 = ready.TakeKey.AddComponent<ShopBuy>();
        shop.ReadyBuyKey.Shop = shop.ReadyBuyKey2.Shop = shop;
        shop.ChildHere = Add<RectTransform>("ShopList", shop.transform);
        shop.Coins = Add<Text>("CoinsLabel", shop.transform);
        shop.WeaponInBase = WeaponBase();
        shop.Weapon = weapons;
        shop.Health = health;
        shop.FreeText = free;
        return shop;
    }

    static void Menu()
    {
        Translator title = Add<Translator>("Title");
        title.gameObject.AddComponent<Text>();
        title.Text = Texts(title, "Play", "Играть");
        // The menu shop gets null Weapons and MainHealth.
        Shop shop = MakeShop(false, null, null);

        GameObject preview = Obj("PlayerPreview");
        ClothSync cloths = preview.AddComponent<ClothSync>();
        // Cap, Jacket and Secret match shop item names and sit on the Hat, Torso and Legs slots.
        cloths.Base = new[]
        {
            new ClothBase { Name = "Cap", Type = ClothType.Hat, Icon = Icon("Cap") },
            new ClothBase { Name = "Jacket", Type = ClothType.Torso, Icon = Icon("Jacket") },
            new ClothBase { Name = "Secret", Type = ClothType.Legs, Icon = Icon("Secret") },
        };

        MenuController menu = Add<MenuController>("MenuController");
        menu.animator = menu.gameObject.AddComponent<Animator>();
        menu.Loading = Obj("Loading");
        menu.LoadingState = Add<Image>("LoadingState", menu.Loading.transform);
        menu.LoadingImage = Add<Image>("LoadingImage", menu.Loading.transform);
        menu.Loading.SetActive(false);
        menu.PlayerReady = preview;
        menu.Hairs = new[] { "Hair1", "Hair2", "Hair3" };
        menu.Faces = new[] { "Face1", "Face2" };
        menu.CurHair = Add<Text>("HairNumber");
        menu.CurFace = Add<Text>("FaceNumber");
        menu.CameraPosition = Obj("MenuCamera").transform;
        // Three camera spots: front at the origin, side at (2, 1, 0) and back at (0, 1, -2).
        menu.CameraPositions = new[] { Obj("CameraFront").transform, Obj("CameraSide").transform, Obj("CameraBack").transform };
        menu.CameraPositions[1].position = new Vector3(2, 1, 0);
        menu.CameraPositions[2].position = new Vector3(0, 1, -2);
        menu.shop = shop;
        Dropdown dropdown = Add<Dropdown>("ChoiceDropdown");
        dropdown.gameObject.AddComponent<RectTransform>();
        menu.DropDown = new Droper { gameObject = dropdown.gameObject, transform = dropdown.transform, rect = dropdown.GetComponent<RectTransform>(), Dropdown = dropdown };
        menu.ClothSyncer = cloths;
        menu.PlayerRotator = preview.transform;
        menu.Changer = new ClothChanger[4];
        // One slot per ClothType. The cast maps 0 to 3 onto Hat, Torso, Legs and Feet, and slots
        // step 60 down, so Legs sits at y -120.
        for (int i = 0; i < 4; i++)
        {
            RectTransform slot = Add<RectTransform>("ClothSlot" + i);
            slot.anchoredPosition3D = new Vector3(0, -60 * i, 0);
            menu.Changer[i] = new ClothChanger { position = slot, Image = Add<Image>("Icon", slot), ClothType = (ClothType)i };
        }
        menu.WeaponsInBase = WeaponBase();
        // Two weapon slots at x 200 and y 0 and -60, one for each of the two weapons the save
        // starts with.
        menu.WeaponChangers = new ClothChanger[2];
        for (int i = 0; i < 2; i++)
        {
            RectTransform slot = Add<RectTransform>("WeaponSlot" + i);
            slot.anchoredPosition3D = new Vector3(200, -60 * i, 0);
            menu.WeaponChangers[i] = new ClothChanger { position = slot, Image = Add<Image>("Picture", slot), AmmoInfo = Add<Text>("Ammo", slot) };
        }
        menu.qualitySettings = new[] { Add<Image>("QualityLow"), Add<Image>("QualityMedium"), Add<Image>("QualityHigh") };
        menu.Seted = new Color(1, 0.8f, 0);
        menu.Normal = Color.white;
        menu.Sensetivity = Add<Slider>("Sensetivity");

        TranslatorDropdown graphics = Add<TranslatorDropdown>("GraphicsNames");
        graphics.gameObject.AddComponent<Dropdown>();
        // One Translator2X per language, each listing the three quality names in the order of
        // qualitySettings.
        graphics.Text = new[] { new Translator2X("en", new[] { "Low", "Medium", "High" }), new Translator2X("ru", new[] { "Низко", "Средне", "Высоко" }) };

        ProfileControl profile = Add<ProfileControl>("Profile");
        profile.All = Obj("ProfilePanel", profile.transform);
        profile.PlayerImg = Add<Image>("Avatar", profile.All.transform);
        profile.Username = Add<Text>("Username", profile.All.transform);
    }

    static void Mission1()
    {
        // Blood, HitEffect and PlayerMP are registered as assets, each with a PhotonView.
        GameObject blood = Engine.Asset(Obj("Blood"));
        GameObject hit = Engine.Asset(Obj("HitEffect"));
        blood.AddComponent<PhotonView>();
        hit.AddComponent<PhotonView>();
        GameObject playerMP = Engine.Asset(Obj("PlayerMP"));
        playerMP.AddComponent<PhotonView>();

        // The ragdoll carries a Respawner tied to its own PhotonView, a timer label and the
        // PlayerMP prefab, and it is registered as an asset too.
        GameObject ragdoll = Obj("Ragdoll");
        ragdoll.AddComponent<PhotonView>();
        ragdoll.AddComponent<ClothSync>();
        Respawner respawner = ragdoll.AddComponent<Respawner>();
        respawner.View = ragdoll.GetComponent<PhotonView>();
        respawner.Timer = Add<Text>("RespawnTimer", ragdoll.transform);
        respawner.PlayerMP = playerMP;
        Engine.Asset(ragdoll);
        // PUN looks up prefabs by name in PrefabCache when instantiating, so these keys are the
        // names its calls must use.
        PhotonNetwork.PrefabCache["Ragdoll"] = ragdoll;
        PhotonNetwork.PrefabCache["PlayerMP"] = playerMP;
        PhotonNetwork.PrefabCache["Blood"] = blood;
        PhotonNetwork.PrefabCache["HitEffect"] = hit;

        GameObject player = Obj("Player");
        player.tag = "Player";
        respawner.Player = player;
        Mobile mobile = player.AddComponent<Mobile>();
        PhotonView view = player.AddComponent<PhotonView>();
        ClothSync cloths = player.AddComponent<ClothSync>();
        // The first-person camera sits 1.6 up, the zombie's height, so the zombie lies straight
        // ahead along +z.
        Transform firstCam = Obj("FirstCam", player.transform).transform;
        firstCam.localPosition = new Vector3(0, 1.6f, 0);

        Weapons weapons = player.AddComponent<Weapons>();
        weapons.WeaponBase = WeaponBase(firstCam);
        weapons.WeaponHas = new[] { "Pistol", "Axe" };
        weapons.mobile = mobile;
        weapons.View = view;
        weapons.UpDown = player.AddComponent<Animation>();
        weapons.Character = player.AddComponent<Animator>();
        weapons.AmmoInfo = Add<Text>("AmmoInfo");
        weapons.WeaponImage = Add<Image>("WeaponImage");
        weapons.Hited = Add<Image>("HitMarker");
        weapons.TimerAll = Obj("TimerPanel");
        weapons.TimerText = Add<Text>("TimerText", weapons.TimerAll.transform);
        weapons.Bomb = Add<Image>("BombIcon", weapons.TimerAll.transform);

        // Index 2 is the Axe in WeaponBase's Pistol, Rifle, Axe order.
        GameObject axeObject = weapons.WeaponBase[2].AllFirst;
        axeObject.AddComponent<PhotonView>();
        Axe axe = axeObject.AddComponent<Axe>();
        axe.anim = weapons.Character;
        axe.firstAnim = axeObject.AddComponent<Animator>();
        axe.mobile = mobile;
        // A 0.6 s swing; Program waits one second after it before reading the zombie's health.
        axe.fire = new AnimationClip { name = "AxeFire", length = 0.6f };
        // 25 per hit against the zombie's 50: the first hit leaves 25, and the second brings it to
        // 0, which makes ToAI.ApplyDamage destroy it.
        axe.Damage = 25;
        axe.AttackClips = new[] { new AudioClip { name = "Swing" } };
        axe.HitedClips = new[] { new AudioClip { name = "Hit" } };
        axe.Source = axeObject.AddComponent<AudioSource>();
        axe.weapons = weapons;
        axe.FirstCam = firstCam;
        axe.Blood = new[] { blood };
        axe.Default = hit;

        MainHealth health = player.AddComponent<MainHealth>();
        health.Main = player;
        health.AllObject = player;
        health.Ragdoll = ragdoll;
        health.View = view;
        health.ClothSyncer = cloths;
        // Program toggles isGrounded on this controller to make the player fall and then land.
        health.CC = player.AddComponent<CharacterController>();
        health.FireActive = Obj("FireEffect", player.transform);
        health.FireActive.SetActive(false);
        health.BloodIMG = Add<Image>("BloodOverlay");
        health.HealthHas = Add<Image>("HealthBar");
        health.ArmorAll = Obj("ArmorPanel");
        health.ArmorHas = Add<Image>("ArmorBar", health.ArmorAll.transform);

        ToAI ai = Add<ToAI>("Zombie");
        ai.Health = 50;
        // Placed 1.2 ahead of the first-person camera at the same height, with a sphere collider
        // to be hit.
        ai.transform.position = new Vector3(0, 1.6f, 1.2f);
        ai.gameObject.AddComponent<SphereCollider>();

        ItemInfer pickup = Add<ItemInfer>("PistolAmmoBox");
        pickup.tag = "Item";
        // Name matches the weapon's Name, Pistol, and not its AmmoName; the box holds 30.
        pickup.Name = "Pistol";
        pickup.Ammo = 30;
        pickup.transform.position = new Vector3(1, 0, 1);
        pickup.gameObject.AddComponent<PhotonView>();

        // Two spawn points: the first at the origin, the second at (10, 0, 10).
        Obj("SpawnPoint1").tag = "SpawnPoint";
        GameObject spawn2 = Obj("SpawnPoint2");
        spawn2.tag = "SpawnPoint";
        spawn2.transform.position = new Vector3(10, 0, 10);

        MissionController missions = Add<MissionController>("Missions");
        missions.Missions = new[] { new MissionBase { Name = "Open the gate", DoType = MissionDoType.Use } };
        UsingButton button = Add<UsingButton>("GateButton");
        // MissionId 0 indexes Missions, and DoUseMission ends that Use mission once.
        button.MissionId = 0;
        button.Animation = button.gameObject.AddComponent<Animation>();

        DeadSyncer feed = Add<DeadSyncer>("KillFeed");
        feed.View = feed.gameObject.AddComponent<PhotonView>();
        feed.Text = feed.gameObject.AddComponent<Text>();

        // Unlike the menu's shop, this in-game shop is wired to the player's Weapons and
        // MainHealth.
        MakeShop(true, weapons, health);

        SaveTOPNG shots = Add<SaveTOPNG>("Screenshots");
        shots.Name = "shot";
        shots.AddcurId = true;

        MapCamera map = Add<MapCamera>("MapCamera");
        map.Player = player.transform;
        // A 90-degree turn about X points the camera's forward straight down.
        map.transform.rotation = Quaternion.Euler(90, 0, 0);
    }
}
