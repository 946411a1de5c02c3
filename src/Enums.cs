/// <summary>
/// Enumerations for the shop, weapons, menus, clothes and missions. Category's values are explicit,
/// 0 to 5, and Scenes.Menu casts slot indexes 0 to 3 into ClothType's order.
/// </summary>
public enum GameType { Free }

public enum StoreType { None, GooglePlay }

public enum BuyItemType { Google, Coins, AdBudizVideo, AdBudizInferstial, AdMobInferstial }

public enum ShopBuyKeyType { Buy, Take }

public enum WeaponType { Gun, Axe, Grenade }

public enum Where { Local }

public enum CurMainMenu { Menu, Options, Multiplayer, Shop, Customize, Top, Achivement, Singleplayer, Loading, Exit }

public enum Category { Shop = 0, Weapon = 1, Melee = 2, Ammo = 3, Cloth = 4, Coins = 5 }

public enum ClothType { Hat, Torso, Legs, Feet }

public enum MissionDoType { GoTo, Use }

public enum MissionType { Main }
