/*
 * Runs the shop in the menu and in game: builds item rows for the chosen category, takes purchases
 * and grants what was bought. Coin purchases complete at once in TryBuy through AddItem. Store
 * purchases go through the Android billing manager and come back through OnProductPurchased, which
 * calls AddItem on the static shop instance. Ad items only show an ad, and the ad event handlers
 * add the coins. Items are matched by a key chosen from their Keys, GetKey for Google items and
 * GetNoneKey otherwise, so FindItem and AddItem follow the same rule. InGame decides whether
 * changes go to the saved record or to the live Weapons and MainHealth components.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

public class Shop : MonoBehaviour
{
    /// <summary>
    /// Catalogue of sellable items; indexes into this array are the ids passed to TryBuy.
    /// </summary>
    public ItemInShop[] Items;

    /// <summary>
    /// Rows spawned by the last SetCategory, kept so the next call can destroy them.
    /// </summary>
    List<ReadyItem> ReadyItems = new List<ReadyItem>(0);
    Category curCategory;
    public RectTransform ChildHere;
    /// <summary>
    /// Row template. SetCategory writes the current item's values into it and then clones its All
    /// object, so each clone keeps the values set just before.
    /// </summary>
    public ItemShopReady ItemReady;
    Vector3 h;

    NativeController Native;

    /// <summary>
    /// These receive the Items index of each item as it is processed in Awake and SetCategory.
    /// </summary>
    public ShopBuy ReadyBuyKey;
    public ShopBuy ReadyBuyKey2;

    SaveLoader Save;

    /// <summary>
    /// Ad reward handlers are attached only while the shop is enabled, so ad events reach this shop
    /// only then.
    /// </summary>
    void OnDisable()
    {
        AdBuddizRewardedVideoManager.didComplete -= DidComplete;
        AdBuddizRewardedVideoManager.didFail -= DidFail;
        AndroidAdMobController.didComplete -= AdmobInferstialOpened;
        AdBuddizManager.didClick -= AdbudizInferstialOpened;
    }

    /// <summary>
    /// Also removes the purchase handler, which Awake adds and OnDisable leaves in place.
    /// </summary>
    void OnDestroy()
    {
        AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
        AdBuddizRewardedVideoManager.didComplete -= DidComplete;
        AdBuddizRewardedVideoManager.didFail -= DidFail;
        AndroidAdMobController.didComplete -= AdmobInferstialOpened;
        AdBuddizManager.didClick -= AdbudizInferstialOpened;
    }

    void OnEnable()
    {
        AdBuddizRewardedVideoManager.didComplete += DidComplete;
        AdBuddizRewardedVideoManager.didFail += DidFail;
        AndroidAdMobController.didComplete += AdmobInferstialOpened;
        AdBuddizManager.didClick += AdbudizInferstialOpened;
    }

    /// <summary>
    /// A finished rewarded video adds 50 coins to GarantedSave and fetches the next video;
    /// SaveGaranted is not called here.
    /// </summary>
    void DidComplete()
    {
        Save.GarantedSave.Coins += 50;
        AdBuddizBinding.RewardedVideo.Fetch();
        AdBuddizBinding.CacheAds();
    }

    /// <summary>
    /// A failed video grants nothing and requests new ads.
    /// </summary>
    void DidFail(string info)
    {
        AdBuddizBinding.CacheAds();
        AdBuddizBinding.RewardedVideo.Fetch();
        AdBuddizBinding.CacheAds();
    }

    /// <summary>
    /// An ad click grants 25 coins.
    /// </summary>
    void AdbudizInferstialOpened()
    {
        Save.GarantedSave.Coins += 25;
    }

    /// <summary>
    /// A completed AdMob interstitial grants 100 coins.
    /// </summary>
    void AdmobInferstialOpened()
    {
        Save.GarantedSave.Coins += 100;
    }

    /// <summary>
    /// Instance used by the static billing handlers. It is set in Awake, so the last Shop to wake
    /// receives purchases.
    /// </summary>
    public static Shop shop;
    /// <summary>
    /// Order matters here: Save and Native must be found before the product loop, and shop must be
    /// set before OnProductPurchased can grant anything.
    /// </summary>
    void Awake()
    {
        SA_Singleton<GooglePlayConnection>.Instance.Connect();
        shop = this;
        AdBuddizBinding.RewardedVideo.Fetch();
        AdBuddizBinding.CacheAds();
        AdBuddizBinding.SetAndroidPublisherKey("YOUR_ADBUDDIZ_PUBLISHER_KEY");
        Save = FindObjectOfType<SaveLoader>();
        NoSecurity.Init();
        Native = FindObjectOfType<NativeController>();
        SA_Singleton<AndroidInAppPurchaseManager>.Instance.LoadStore();
        // Products are registered only while Native.AllProductsAdded is false, so later Shop
        // instances that find the same NativeController skip this step.
        if (!Native.AllProductsAdded)
        {
            ItemInShop Item;
            string Key = string.Empty;
            for (int i = 0; i < Items.Length; i++)
            {
                Item = Items[i];
                ReadyBuyKey.id = i;
                ReadyBuyKey2.id = i;
                // Only Google items become store products.
                if (Item.BuyType == BuyItemType.Google)
                {
                    if (Item.BuyType == BuyItemType.Google)
                    {
                        Key = Item.GetKey();
                    }
                    else
                    {
                        Key = Item.GetNoneKey();
                    }
                    SA_Singleton<AndroidInAppPurchaseManager>.Instance.AddProduct(Key);
                }
            }
            Native.AllProductsAdded = true;
        }

        // The setup and retrieve handlers remove themselves when they fire, so each runs once per
        // subscription.
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
        SA_Singleton<AndroidInAppPurchaseManager>.Instance.LoadStore();
    }

    public bool InGame;

    /// <summary>
    /// The menu shop opens on the Shop category, which lists every category; in game it opens on
    /// Ammo.
    /// </summary>
    void Start()
    {
        if (!InGame)
        {
            SetCategory((int)Category.Shop);
        }
        else
        {
            SetCategory((int)Category.Ammo);
        }
    }

    /// <summary>
    /// Logs the retrieved product titles and JSON after a successful details request.
    /// </summary>
    private static void OnRetrieveProductsFinised(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;

        if (result.isSuccess)
        {
            Debug.Log("Loaded products names");
            foreach (GoogleProductTemplate e in SA_Singleton<AndroidInAppPurchaseManager>.instance.Inventory.Products)
            {
                Debug.Log(e.Title);
                Debug.Log(e.OriginalJson);
            }
        }

        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
    }

    /// <summary>
    /// After billing setup succeeds, requests product details so SetCategory can show store prices
    /// and currency codes.
    /// </summary>
    private static void OnBillingConnected(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

        if (result.isSuccess)
        {
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.retrieveProducDetails();
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
        }
        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
    }

    /// <summary>
    /// Grants a purchase only when it succeeded and its developer payload equals the value TryBuy
    /// sent; the SKU is then used as the item key. The result is logged either way.
    /// </summary>
    private static void OnProductPurchased(BillingResult result)
    {
        if (result.isSuccess && result.purchase.developerPayload == qwerty)
        {
            OnProcessingPurchasedProduct(result.purchase);
        }
        Debug.Log("Purchased Responce: " + result.response.ToString() + " " + result.message);
        Debug.Log(result.purchase.originalJson);
    }
    const string qwerty = "qwerty";
    /// <summary>
    /// Static, so it reaches the instance through shop.
    /// </summary>
    private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
    {
        shop.AddItem(purchase.SKU);
    }

    /// <summary>
    /// Live weapon lookup by name in the Weapons component, used when InGame.
    /// </summary>
    WeaponClass GetSaveWeaponClass(string Key)
    {
        foreach (WeaponClass item in Weapon.WeaponBase)
        {
            if (item.Name == Key)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Saved weapon lookup by name, used outside the game.
    /// </summary>
    WeaponInfo GetSaveWeaponInfo(string Key)
    {
        foreach (WeaponInfo item in Save.Save.Weapons)
        {
            if (item.Name == Key)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Grants the item whose key is Key. Coin items apply their effect, deduct the price only when
    /// something was actually added, then save and redraw the list. Any other buy type adds
    /// AddCoins and saves.
    /// </summary>
    public void AddItem(string Key)
    {
        ItemInShop item = FindItem(Key);
        string NgameKey = string.Empty;
        if (item.BuyType == BuyItemType.Google)
        {
            NgameKey = item.GetKey();
        }
        else
        {
            NgameKey = item.GetNoneKey();
        }

        // The delete_ads key turns ads off and costs no coins.
        if (Key == "delete_ads")
        {
            Save.GarantedSave.DisableAds = true;
        }
        else
        {
            if (item.BuyType == BuyItemType.Coins)
            {
                bool Added = false;

                // Aptechka and Armor are matched by key and refilled to 100: in the save when in
                // the menu, or in the live MainHealth when in game.
                if (NgameKey == "Aptechka")
                {
                    if (!InGame)
                    {
                        Save.Save.Health = 100;
                    }
                    else
                    {
                        Health.Health = 100;
                    }
                    Added = true;
                    SetCategory((int)curCategory);
                }
                else if (NgameKey == "Armor")
                {
                    if (!InGame)
                    {
                        Save.Save.Armor = 100;
                    }
                    else
                    {
                        Health.Armor = 100;
                    }

                    Added = true;
                    SetCategory((int)curCategory);
                }
                else
                {
                    switch (item.Category)
                    {
                        case Category.Cloth:
                            // A cloth is added to ClothBuyed only once, so buying an owned cloth
                            // adds nothing and charges nothing.
                            List<string> Cloth = new List<string>(Save.GarantedSave.ClothBuyed);
                            if (!Cloth.Contains(NgameKey))
                            {
                                Cloth.Add(NgameKey);
                                Save.GarantedSave.ClothBuyed = Cloth.ToArray();
                                Added = true;
                            }
                            break;
                        case Category.Ammo:
                            if (!InGame)
                            {
                                if (Save.Save != null && Save.Save.Weapons != null && Save.Save.Weapons.Length > 0)
                                {
                                    // The ammo key is matched to its weapon through AmmoName, then
                                    // one full MaxAmmo is added to that weapon's reserve; with
                                    // MaxAmmo 30 and HasAmmo 12 the result is 42.
                                    WeaponClass Base = GetWeaponBaseByAmmo(NgameKey);
                                    foreach (WeaponInfo res in Save.Save.Weapons)
                                    {
                                        if (res.Name == Base.Name)
                                        {
                                            res.HasAmmo += Base.MaxAmmo;
                                            Added = true;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // In game the same top-up goes to the live weapon's AmmoHas.
                                if (Weapon.WeaponBase.Length > 0)
                                {
                                    WeaponClass Base = GetWeaponBaseByAmmo(NgameKey);
                                    foreach (var res in Weapon.WeaponBase)
                                    {
                                        if (res.Name == Base.Name)
                                        {
                                            res.AmmoHas += Base.MaxAmmo;
                                            Added = true;
                                        }
                                    }
                                }
                            }
                            break;
                        case Category.Weapon:
                            // Weapons and melee both use AddNewWeapon, which refuses duplicates.
                            Added = AddNewWeapon(NgameKey);
                            break;
                        case Category.Melee:
                            Added = AddNewWeapon(NgameKey);
                            break;
                    }
                }

                if (Added)
                {
                    // Price is a float truncated to int, so a price of 99.9 deducts 99.
                    Save.GarantedSave.Coins -= (int)item.Price;
                }
                Save.SaveGaranted();
                SetCategory((int)curCategory);
            }
            else
            {
                // Non-coin items such as store packs add their AddCoins value.
                Virtual.Save.GarantedSave.Coins += item.AddCoins;
                Virtual.Save.SaveGaranted();
            }
        }
    }

    /// <summary>
    /// Appends name to WeaponBuyed by rebuilding the array. Returns false if the weapon is already
    /// owned, so no coins are taken.
    /// </summary>
    bool AddNewWeapon(string name)
    {
        List<string> Weapon = new List<string>(Save.GarantedSave.WeaponBuyed);
        if (!Weapon.Contains(name))
        {
            Weapon.Add(name);
            Save.GarantedSave.WeaponBuyed = Weapon.ToArray();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Finds a weapon by Name, in WeaponInBase in the menu or in the live Weapons component in
    /// game; returns null when none matches.
    /// </summary>
    WeaponClass GetWeaponBase(string Name)
    {
        if (!InGame)
        {
            foreach (WeaponClass item in WeaponInBase)
            {
                if (item.Name == Name)
                {
                    return item;
                }
            }
        }
        else
        {
            foreach (WeaponClass item in Weapon.WeaponBase)
            {
                if (item.Name == Name)
                {
                    return item;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Like GetWeaponBase but matches AmmoName, mapping an ammo item key to the weapon that uses
    /// it.
    /// </summary>
    WeaponClass GetWeaponBaseByAmmo(string Name)
    {
        if (!InGame)
        {
            foreach (WeaponClass item in WeaponInBase)
            {
                if (item.AmmoName == Name)
                {
                    return item;
                }
            }
        }
        else
        {
            foreach (WeaponClass item in Weapon.WeaponBase)
            {
                if (item.AmmoName == Name)
                {
                    return item;
                }
            }
        }
        return null;
    }

    public WeaponClass[] WeaponInBase;
    public Weapons Weapon;
    public MainHealth Health;
    public Translator FreeText;

    /// <summary>
    /// Called with the item's index in Items. Google items start a store purchase tagged with the
    /// payload that OnProductPurchased checks. Coin items are granted at once if the balance covers
    /// the price. Ad items only show an ad, and the coins arrive later through the ad event
    /// handlers.
    /// </summary>
    public void TryBuy(int id)
    {
        SA_Singleton<GooglePlayConnection>.Instance.Connect();
        ItemInShop item = Items[id];
        string NgameKey = string.Empty;
        if (item.BuyType == BuyItemType.Google)
        {
            NgameKey = item.GetKey();
        }
        else
        {
            NgameKey = item.GetNoneKey();
        }

        if (item.BuyType == BuyItemType.Google)
        {
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.Purchase(NgameKey, qwerty);
        }
        else
        {
            if (item.BuyType == BuyItemType.Coins)
            {
                // A balance of 150 buys an item priced 150 but not one priced 150.5.
                if (item.Price <= Save.GarantedSave.Coins.GetValue())
                {
                    Save.SaveGaranted();
                    AddItem(NgameKey);
                }
            }
            else if (item.BuyType == BuyItemType.AdBudizVideo)
            {
                AdBuddizBinding.RewardedVideo.Show();
            }
            else if (item.BuyType == BuyItemType.AdBudizInferstial)
            {
                AdBuddizBinding.ShowAd();
            }
            else if (item.BuyType == BuyItemType.AdMobInferstial)
            {
                // Initialises the AdMob controller on first use, or makes sure its interstitial
                // unit id is set, before starting the interstitial.
                if (SA_Singleton<AndroidAdMobController>.Instance.IsInited)
                {
                    if (!SA_Singleton<AndroidAdMobController>.Instance.InterstisialUnitId.Equals("YOUR_ADMOB_INTERSTITIAL_UNIT_ID"))
                    {
                        SA_Singleton<AndroidAdMobController>.Instance.SetInterstisialsUnitID("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
                    }
                }
                else
                {
                    SA_Singleton<AndroidAdMobController>.Instance.Init("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
                }
                SA_Singleton<AndroidAdMobController>.Instance.StartInterstitialAd();
            }

        }
    }

    /// <summary>
    /// Rebuilds the item list for category Ct. It destroys the previous rows, then for each visible
    /// item in the category fills the ItemReady template and clones it under ChildHere;
    /// Category.Shop lists every category.
    /// </summary>
    public void SetCategory(int Ct)
    {
        Category Ctd = (Category)Enum.ToObject(typeof(Category), Ct);
        if (Ctd == Category.Coins)
        {
            // Choosing Coins reloads the store so store prices can refresh.
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.LoadStore();
        }
        curCategory = Ctd;
        if (ReadyItems.Count > 0)
        {
            foreach (ReadyItem item in ReadyItems)
            {
                Destroy(item.Spawned);
            }
            ReadyItems.Clear();
            h = ChildHere.sizeDelta;
            h.y = 0;
        }
        int itemId = 0;
        int curS = 0;
        RectTransform t;
        Vector3 v = new Vector3(0, 0);
        string NgameKey = string.Empty;
        // itemId counts every item, hidden or not, so it stays equal to the index in Items. curS
        // counts only the rows actually shown and drives the layout.
        foreach (var item in Items)
        {
            if (!item.HideInShop)
            {
                if (item.BuyType == BuyItemType.Google)
                {
                    NgameKey = item.GetKey();
                }
                else
                {
                    NgameKey = item.GetNoneKey();
                }
                if (item.Category == Ctd || Ctd == Category.Shop)
                {
                    // Ammo and weapon rows show the reserve ammo of the matching weapon, from the
                    // save in the menu or from the live weapon in game.
                    if (item.Category == Category.Ammo)
                    {
                        WeaponClass WeaP = GetWeaponBaseByAmmo(NgameKey);
                        if (WeaP != null)
                        {
                            ItemReady.AmmoAll.SetActive(WeaP.NeedAmmoShow);
                            if (!InGame)
                            {
                                ItemReady.AmmoHas.text = string.Empty + GetSaveWeaponInfo(WeaP.Name).HasAmmo;
                            }
                            else
                            {
                                ItemReady.AmmoHas.text = string.Empty + GetSaveWeaponClass(WeaP.Name).AmmoHas;
                            }
                        }
                        else
                        {
                            ItemReady.AmmoAll.SetActive(false);
                        }
                    }
                    else if (item.Category == Category.Weapon)
                    {
                        WeaponClass WeaP = GetWeaponBase(NgameKey);
                        if (WeaP != null)
                        {
                            ItemReady.AmmoAll.SetActive(WeaP.NeedAmmoShow);
                            if (!InGame)
                            {
                                ItemReady.AmmoHas.text = string.Empty + GetSaveWeaponInfo(WeaP.Name).HasAmmo;
                            }
                            else
                            {
                                ItemReady.AmmoHas.text = string.Empty + GetSaveWeaponClass(WeaP.Name).AmmoHas;
                            }
                        }
                        else
                        {
                            ItemReady.AmmoAll.SetActive(false);
                        }
                    }
                    else
                    {
                        ItemReady.AmmoAll.SetActive(false);
                    }



                    ReadyItem r = new ReadyItem();
                    ItemReady.Icon.sprite = item.Icon;
                    ItemReady.Name.text = item.Name;
                    ItemReady.Price.text = string.Empty + item.Price;
                    // Ad items show the translated free label instead of a price.
                    if (item.BuyType == BuyItemType.AdMobInferstial || item.BuyType == BuyItemType.AdBudizVideo || item.BuyType == BuyItemType.AdBudizInferstial)
                    {
                        ItemReady.Coins.enabled = false;
                        ItemReady.Other.enabled = false;
                        ItemReady.Price.text = FreeText.LastText;
                    }
                    else if (item.BuyType == BuyItemType.Coins)
                    {
                        ItemReady.Coins.enabled = true;
                        ItemReady.Other.enabled = false;
                    }
                    else
                    {
                        ItemReady.Coins.enabled = false;
                        ItemReady.Other.enabled = true;
                        // Store items show the store's price and currency once product details are
                        // available; otherwise the Price field set above stays.
                        GoogleProductTemplate Pr = SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.GetProductDetails(NgameKey);
                        if (Pr != null)
                        {
                            ItemReady.Price.text = string.Empty + Pr.Price;
                            ItemReady.Other.text = Pr.PriceCurrencyCode;
                        }



                    }
                    ReadyBuyKey.id = itemId;
                    ReadyBuyKey2.id = itemId;
                    // BuyKey decides which of the two buttons the row shows.
                    if (item.BuyKey == ShopBuyKeyType.Buy)
                    {
                        ItemReady.BuyKey.SetActive(true);
                        ItemReady.TakeKey.SetActive(false);
                    }
                    else
                    {
                        ItemReady.BuyKey.SetActive(false);
                        ItemReady.TakeKey.SetActive(true);
                    }
                    GameObject g = Instantiate(ItemReady.All);
                    t = g.GetComponent<RectTransform>();
                    // The clone is parented to the list content before positioning, so its
                    // anchored position is relative to ChildHere.
                    g.transform.SetParent(ChildHere.transform);
                    ReadyItems.Add(r);
                    if (!InGame)
                    {
                        // Rows stack downward. In the menu row 0 sits at -50, row 1 at -150 and
                        // row 2 at -250; in game the step is 52, starting at -25.
                        v.y = -50 + -100 * (curS);
                    }
                    else
                    {
                        v.y = -25 + -52 * (curS);
                    }
                    v.z = 0;
                    t.localScale = one;
                    t.anchoredPosition3D = v;
                    t.rotation = ChildHere.rotation;
                    r.Keys = item.Keys;
                    r.Name = item.Name;
                    r.Spawned = g;
                    curS++;
                }
            }
            itemId++;
        }
        // Content height grows with the number of shown rows so the list can scroll; three menu
        // rows give 300.
        h = ChildHere.sizeDelta;
        if (!InGame)
        {
            h.y = 100 * curS;
        }
        else
        {
            h.y = 33 * curS;
        }
        ChildHere.sizeDelta = h;
    }

    Vector3 one = Vector3.one;

    /// <summary>
    /// The coin display refreshes every frame from GarantedSave.
    /// </summary>
    void LateUpdate()
    {
        Coins.text = string.Empty + Save.GarantedSave.Coins.GetValue();
    }
    public Text Coins;

    /// <summary>
    /// Returns the first item whose chosen key equals Key, using GetKey for Google items and
    /// GetNoneKey otherwise; returns null when none matches.
    /// </summary>
    public ItemInShop FindItem(string Key)
    {
        string NgameKey = string.Empty;
        foreach (ItemInShop item in Items)
        {
            if (item.BuyType == BuyItemType.Google)
            {
                NgameKey = item.GetKey();
            }
            else
            {
                NgameKey = item.GetNoneKey();
            }
            if (NgameKey == Key)
            {
                return item;
            }
        }
        return null;
    }
}
