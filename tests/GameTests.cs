/*
 * Drives the game's Mission1 scene through the stub engine frame by frame and checks weapons,
 * ammo, damage, death, respawn, spawning, the map camera and screenshots. Time and input come from
 * the statically imported Engine: Press and Release hold keys, Frame runs one frame and Run lets
 * seconds pass. Play starts Scenes, can join a room as master or guest, loads the scene and runs
 * one frame before the test begins. Network effects are read from the sends recorded in
 * PhotonNetwork.Sent through Rpc, which also demands exactly one match for a method and target.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static PhotonTargets;
using static UnityEngine.Engine;
using static UnityEngine.KeyCode;

public class GameTests : World
{
    /// <summary>
    /// A second player, used to own other characters and to deal damage.
    /// </summary>
    readonly PhotonPlayer Other = new PhotonPlayer("Other");

    // Mission1 after a frame, prefabs tagged by name; room: null offline, true master, false guest; set runs before Start
    Weapons Play(bool? room = null, bool mine = true, Action set = null)
    {
        Scenes.Start();
        if (room != null) PhotonNetwork.JoinRoom(room.Value);
        LoadScene("Mission1");
        // Spawned copies keep the tag of their prefab, so Tags(name) finds every copy made from
        // that prefab.
        foreach (var c in PhotonNetwork.PrefabCache) c.Value.tag = c.Key;
        Weapons w = Find<Weapons>();
        if (room != null)
        {
            // Kill and Dead start at 0 so DeathOnline can read them back as ints.
            foreach (PhotonPlayer p in new[] { Me, Other })
                p.customProperties["Kill"] = p.customProperties["Dead"] = 0;
            // The same owner is set on the Weapons view and on the first-person axe, so mine false
            // makes the local character someone else's.
            w.View.owner = w.WeaponBase[2].AllFirst.GetComponent<PhotonView>().owner = mine ? Me : Other;
        }
        set?.Invoke();
        Frame();
        return w;
    }

    /// <summary>
    /// Replaces the saved weapon list; the tests call it from Play's set callback.
    /// </summary>
    static void Guns(params string[] names) => Virtual.Save.GarantedSave.Weapons = names;

    /// <summary>
    /// Holds k down for exactly one frame, releases it, then lets then seconds pass.
    /// </summary>
    static void Key(KeyCode k, float then = 0)
    {
        Press(k);
        Frame();
        Release(k);
        Run(then);
    }

    /// <summary>
    /// A second passes before and after ChangeWeapon(1) so each switch can finish; the Axe comes
    /// from WeaponBase[2]'s first-person model.
    /// </summary>
    static Axe ToAxe(Weapons w)
    {
        Run(1);
        w.ChangeWeapon(1);
        Run(1);
        return w.WeaponBase[2].AllFirst.GetComponent<Axe>();
    }

    static MainHealth H => Find<MainHealth>();

    static PhotonPlayer Me => PhotonNetwork.player;

    static GameObject[] Tags(string tag) => GameObject.FindGameObjectsWithTag(tag);

    // the Zombie as a player in reach of the axe
    static MainHealth Target()
    {
        MainHealth t = Find<ToAI>().gameObject.AddComponent<MainHealth>();
        t.enabled = false;
        return t;
    }

    static PhotonPlayer Owner(GameObject g) => g.GetComponent<PhotonView>().owner;

    /// <summary>
    /// An asset tagged with its name, carrying a PhotonView and stored in PrefabCache under that
    /// name, so Tags and Owner work on its spawned copies.
    /// </summary>
    static GameObject Prefab(string n)
    {
        GameObject g = Asset(new GameObject(n) { tag = n });
        g.AddComponent<PhotonView>();
        return PhotonNetwork.PrefabCache[n] = g;
    }

    /// <summary>
    /// Single throws unless exactly one recorded send matches both method and target, so each call
    /// also asserts that there was one such RPC.
    /// </summary>
    static object[] Rpc(string method, PhotonTargets to) => PhotonNetwork.Sent.Single(s => s.Method == method && s.Target == to).Args;

    [Fact]
    public void WeaponsStart()
    {
        Weapons w = Play(set: () => Guns("Rifle", "Axe"));
        Assert.True(w == Virtual.Weapons && w.UpDown.IsPlaying("Down"));
        Assert.Equal(new[] { "Rifle", "Axe" }, w.WeaponHas);
        Assert.All(w.WeaponBase, c => Assert.False(c.AllFirst.activeSelf || c.AllThird.activeSelf));
        // 0.4 s after start the rifle, WeaponBase[1], shows in first and third person; the
        // buffered SyncNewWeapon carries its index 1, and its third-person model sits on layer 8.
        Run(0.4f);
        WeaponClass r = w.WeaponBase[1];
        Assert.True(r.AllFirst.activeSelf && r.AllThird.activeSelf && w.UpDown.IsPlaying("Up") && w.WeaponImage.sprite == r.Texture);
        Assert.Equal((1, 8), (Rpc("SyncNewWeapon", AllBufferedViaServer)[0], r.AllThird.layer));
        Run(0.4f);
        Assert.True(w.Character.GetBool("Weapon") && !w.Character.GetBool("Axe"));
    }

    [Fact]
    public void Switch()
    {
        Weapons w = Play(set: () => Guns("Pistol", "Rifle", "Axe"));
        Run(1);
        Key(Alpha0);
        Key(Alpha0, 1);
        Assert.True(w.curWeapon == "Axe" && w.WeaponBase[2].AllFirst.activeSelf && w.Character.GetBool("Axe"));
        Assert.False(w.WeaponBase[0].AllFirst.activeSelf || w.AmmoInfo.enabled || w.Character.GetBool("Weapon"));
        // The expected sequence shows the wrap: from Axe, Alpha1 goes to Pistol and then Rifle,
        // and Alpha0 steps back to Pistol.
        foreach ((KeyCode k, string then) in new[] { (Alpha1, "Pistol"), (Alpha1, "Rifle"), (Alpha0, "Pistol") })
        {
            Key(k, 1);
            Assert.Equal(then, w.curWeapon);
        }
    }

    [Fact]
    public void OtherPlayersWeapons()
    {
        Weapons w = Play(true, false);
        Assert.False(w.enabled);
        foreach ((string rpc, int id, string on, string off) in new[] { ("SyncNewWeapon", 1, "Weapon", "Axe"), ("SyncWeapon", 2, "Axe", "Weapon") })
        {
            w.View.RPC(rpc, All, id);
            // Only the weapon at the sent index shows its third-person model, and that model's
            // first child is on layer 0, not the layer 8 seen for the local player's own model.
            for (int i = 0; i < 3; i++) Assert.Equal(i == id, w.WeaponBase[i].AllThird.activeSelf);
            Assert.Equal(0, w.WeaponBase[id].AllThird.transform.GetChild(0).gameObject.layer);
            Assert.True(w.Character.GetBool(on) && !w.Character.GetBool(off));
        }
        GameObject axe = w.WeaponBase[2].AllFirst;
        axe.SetActive(true);
        Frame();
        Assert.False(axe.GetComponent<Axe>().enabled);
    }

    /// <summary>
    /// An Item-tagged pickup named for a weapon, holding 30 rounds, 5 units up at the given x.
    /// </summary>
    static ItemInfer Box(string name, float x)
    {
        ItemInfer i = Scenes.Add<ItemInfer>(name);
        (i.tag, i.Name, i.Ammo) = ("Item", name, 30);
        i.transform.position = new Vector3(x, 5, 0);
        return i;
    }

    [Fact]
    public void Pickup()
    {
        ItemInfer far = null, rifle = null;
        Weapons w = Play(set: () => (far, rifle) = (Box("Pistol", 2.1f), Box("Rifle", 1.9f)));
        WeaponClass p = w.GetWeapon("Pistol");
        Assert.Equal((54, 0, 30, 30, 60), (p.AmmoHas, Find<ItemInfer>().Ammo, far.Ammo, rifle.Ammo, w.GetWeapon("Rifle").AmmoHas));
        // Once moved in, the pistol box gives only the 6 rounds that take the pistol from 54 to 60
        // and keeps 24 of its 30; at 2.1 it stayed full.
        far.transform.position = new Vector3(1.9f, 5, 0);
        Run(3.1f);
        Assert.Equal((60, 24), (p.AmmoHas, far.Ammo));
    }

    [Fact]
    public void AmmoCalls()
    {
        Weapons w = Play(set: () => Guns("Rifle", "Axe"));
        Run(1);
        WeaponClass r = w.GetWeapon("Rifle");
        // The rifle starts with 30 loaded and 60 held, as the 25 and 50 left after taking 5 and 10
        // show.
        w.MinusCurWeaponAmmo(5);
        w.MinusCurWeaponHasAmmo(10);
        Assert.Equal((25, 50), (r.AmmoIn, r.AmmoHas));
        w.SetCurWeaponAmmo(4);
        w.SetCurWeaponHasAmmo(6);
        Assert.Equal((4, 6), (r.AmmoIn, r.AmmoHas));
        // With 4 loaded and 6 held, adding 40 gives 30 and 20, so the magazine is topped up first;
        // 110 more would make 130 held, but 120 is expected.
        w.AddWeaponAmmo(40, "Rifle");
        Assert.Equal((30, 20), (r.AmmoIn, r.AmmoHas));
        w.AddWeaponAmmo(110, "Rifle");
        Assert.Equal((30, 120), (r.AmmoIn, r.AmmoHas));
        w.SetCurWeaponAmmo(4);
        w.SetCurWeaponHasAmmo(6);
        // Adding 10 to 4 loaded and 6 held leaves the magazine at 4 and puts all 10 in the held
        // count, 6 to 16.
        w.AddWeaponAmmo(10, "Rifle");
        Assert.Equal((4, 16), (r.AmmoIn, r.AmmoHas));
    }

    [Fact]
    public void MarkerAndTimer()
    {
        Weapons w = Play();
        w.WasHited();
        Run(1.4f);
        Assert.True(w.Hited.enabled);
        Run(0.2f);
        Assert.False(w.Hited.enabled);
        // 75 s less one frame reads 1:14: minutes, then seconds without zero padding, as 0:4 for 5
        // s also shows; only ReadyExplosion shows the bomb, and 5 s later the timer panel is
        // hidden.
        w.ReadyTimer(75);
        Frame();
        Assert.True(w.TimerText.text == "1:14" && w.TimerAll.activeSelf && !w.Bomb.enabled);
        w.ReadyExplosion(5);
        Frame();
        Assert.True(w.TimerText.text == "0:4" && w.Bomb.enabled);
        Run(5);
        Assert.False(w.TimerAll.activeSelf);
    }

    [Fact]
    public void AxeSwing()
    {
        Weapons w = Play();
        Axe a = ToAxe(w);
        Key(Mouse0, 1);
        // One swing takes the AI from 50 to 25 health, plays Swing then Hit, and leaves one
        // HitEffect at 0.7 along z whose up axis points along negative z.
        Assert.True(Find<ToAI>().Health == 25 && w.Hited.enabled && a.anim.GetBool("Fire") && a.firstAnim.GetBool("Fire"));
        Assert.Equal(new[] { "Swing", "Hit" }, a.Source.Played.Select(c => c.name));
        Transform fx = Tags("HitEffect").Single().transform;
        Assert.Equal((0.7, -1.0), (Math.Round(fx.position.z, 3), Math.Round((fx.rotation * Vector3.up).z, 3)));
    }

    [Fact]
    public void AxeRules()
    {
        Weapons w = Play();
        Axe a = ToAxe(w);
        ToAI ai = Find<ToAI>();
        // At 2.1 along z the AI is out of reach: while fire is held there is one sound by 0.5 s
        // and a second by 0.7 s, but no hit, marker or damage.
        ai.transform.position = new Vector3(0, 1.6f, 2.1f);
        Press(Mouse0);
        Run(0.5f);
        Assert.Single(a.Source.Played);
        Run(0.2f);
        Release(Mouse0);
        Assert.Equal(2, a.Source.Played.Count);
        Run(1);
        Assert.False(w.Hited.enabled || Tags("HitEffect").Any() || ai.Health < 50);
        // In reach with a MeshRenderer added, the swing plays Hit and leaves one HitEffect, yet
        // deals no damage and shows no marker.
        ai.transform.position = new Vector3(0, 1.6f, 1.2f);
        ai.gameObject.AddComponent<MeshRenderer>();
        Key(Mouse0, 1);
        Assert.False(w.Hited.enabled || ai.Health < 50);
        Assert.Equal(("Hit", 1), (a.Source.Played.Last().name, Tags("HitEffect").Length));
        // With a MainHealth added, a hit deals 25, shows the marker and leaves one Blood effect.
        MainHealth target = Target();
        Key(Mouse0, 1);
        Assert.True(w.Hited.enabled && target.Health == 75 && Tags("Blood").Length == 1);
        // A DamageRegion pointing at the local player's MainHealth sends the hit there: the player
        // loses health and InFireNaw is set, while the target keeps 75.
        ai.gameObject.AddComponent<DamageRegion>().Health = H;
        Key(Mouse0, 1);
        Assert.True(H.InFireNaw && H.Health < 76 && target.Health == 75 && Tags("HitEffect").Length == 2);
    }

    [Fact]
    public void Online()
    {
        Weapons w = Play(true, set: () => Guns("Rifle"));
        // As master with only a rifle saved, the pistol ends with 54 held, the first pickup found
        // has 0, and one buffered MinusAmmo carries 30.
        Assert.Equal((54, 0, 30), (w.GetWeapon("Pistol").AmmoHas, Find<ItemInfer>().Ammo, Rpc("MinusAmmo", AllBuffered)[0]));
        ToAxe(w);
        Assert.True(w == Virtual.Weapons && w.WeaponBase[2].AllThird.layer == 8 && w.curWeapon == "Axe");
        MainHealth target = Target();
        // With a PhotonView on the target, the hit goes out as MPApplyDamage with damage, fire
        // flag, attacker and weapon name, and the attacker's score rises by the 25 dealt.
        target.View = target.gameObject.AddComponent<PhotonView>();
        Key(Mouse0, 1);
        Assert.NotNull(Rpc("StartFire", Others));
        Assert.Equal(new object[] { 25f, false, Me, "Axe" }, Rpc("MPApplyDamage", All));
        Assert.True(target.Health == 75 && w.Hited.enabled && Me.score == 25 && Owner(Tags("Blood").Single()) == Me);
    }

    [Fact]
    public void AxeSpeed()
    {
        Axe a = ToAxe(Play());
        // Forward input alone gives SpeedY 1; holding LeftShift as well gives 2.
        Press(W);
        Frame();
        Assert.Equal(1, a.firstAnim.GetFloat("SpeedY"));
        Press(LeftShift);
        Frame();
        Assert.Equal(2, a.firstAnim.GetFloat("SpeedY"));
    }

    [Fact]
    public void Damage()
    {
        Play();
        // Armor soaks damage first: 50 against 30 armor leaves 0 armor and 80 health, a 0.8 bar
        // and a blood alpha of 4, which drops by about 1 over the next second.
        H.Armor = 30;
        H.ApplyDamage(50, false);
        Frame();
        Assert.Equal((0f, 80f, 0.8f, 4f, false), (H.Armor, H.Health, H.HealthHas.fillAmount, H.BloodIMG.color.a, H.ArmorAll.activeSelf));
        Run(1);
        Assert.InRange(H.BloodIMG.color.a, 2.9f, 3.1f);
    }

    [Fact]
    public void DamageRules()
    {
        Play();
        MainHealth h = H;
        // 20 damage against 30 armor leaves 10 armor, shown as 0.1, with full health and no blood.
        h.Armor = 30;
        h.ApplyDamage(20, false);
        Frame();
        Assert.Equal((10f, 100f, 0f, 0.1f, true), (h.Armor, h.Health, h.BloodIMG.color.a, h.ArmorHas.fillAmount, h.ArmorAll.activeSelf));
        // Health set above 100 is back at 100 after a frame.
        h.Health = 150;
        Frame();
        Assert.Equal(100, h.Health);
        // With no armor, 10 fire damage leaves about 74 health at 15.9 s while the fire shows, and
        // the fire is gone by 16.1 s.
        h.Armor = 0;
        h.ApplyDamage(10, true);
        Run(15.9f);
        Assert.True(h.FireActive.activeSelf && Math.Abs(h.Health - 74) < 0.2f);
        Run(0.2f);
        Assert.False(h.FireActive.activeSelf);
    }

    /// <summary>
    /// Ungrounds the controller for the given seconds, then grounds it and runs one more frame.
    /// </summary>
    static void Fall(MainHealth h, float seconds)
    {
        h.CC.isGrounded = false;
        Run(seconds);
        h.CC.isGrounded = true;
        Frame();
    }

    [Fact]
    public void FallDamage()
    {
        Play();
        // A 1 s fall costs nothing; a 2 s fall costs about 40.
        Fall(H, 1);
        Assert.Equal(100, H.Health);
        Fall(H, 2);
        Assert.InRange(H.Health, 59.5f, 60.5f);
    }

    [Fact]
    public void Death()
    {
        Play();
        MainHealth h = H;
        h.transform.position = new Vector3(5, 0, 5);
        // A 6 s fall plus 10 damage kills offline: Main is gone, one achievement is unlocked and
        // the Respawner stands where the player was.
        Fall(h, 6);
        h.ApplyDamage(10, false);
        Assert.True(h.Main == null);
        Assert.Single(SA_Singleton<GooglePlayManager>.Instance.UnlockedAchievements);
        Assert.Equal(new Vector3(5, 0, 5), Find<Respawner>().transform.position);
    }

    [Fact]
    public void DeathOnline()
    {
        Play(true);
        MainHealth h = H;
        // 30 damage against 10 armor costs 20 health, and Other's score grows by those 20, not by
        // the part the armor took.
        h.Armor = 10;
        h.View.RPC("MPApplyDamage", All, 30f, false, Other, "Rifle");
        Assert.Equal((0f, 80f, 20), (h.Armor, h.Health, Other.score));
        h.ApplyDamage(10, true);
        Frame();
        Assert.Equal(true, Rpc("UpdateSyncSick", Others)[0]);
        // Other's ragdoll exists first so the local player's own ragdoll can be picked out among
        // the Ragdoll tags.
        GameObject other = PhotonNetwork.Instantiate("Ragdoll", Vector3.zero, Quaternion.identity, 0);
        other.GetComponent<PhotonView>().owner = Other;
        h.View.RPC("MPApplyDamage", All, 100f, false, Other, "Rifle");
        GameObject mine = Tags("Ragdoll").Single(g => g != other);
        Assert.True(h.Main == null && Owner(mine) == Me);
        // The kill sends the saved clothes once to others, shows "Other [Rifle] Player" as the
        // death text, and counts one Kill for Other and one Dead for the local player.
        Assert.Equal(Virtual.Save.GarantedSave.Cloths, Assert.Single(Rpc("UpdateCloth", Others)));
        Assert.Equal("Other [Rifle] Player", Find<DeadSyncer>().Text.text);
        Assert.Equal((1, 1), ((int)Other.customProperties["Kill"], (int)Me.customProperties["Dead"]));
        // After 10.5 s the player stands at one of the spawn points, the local ragdoll is removed
        // and Other's stays.
        Run(10.5f);
        Assert.Contains(Tags("PlayerMP").Single().transform.position, Tags("SpawnPoint").Select(s => s.transform.position));
        Assert.True(mine == null && other != null && other.GetComponent<Respawner>().Timer.text == "");
    }

    [Fact]
    public void Respawn()
    {
        Play();
        MainHealth h = H;
        h.ApplyDamage(200, false);
        Run(0.5f);
        Respawner r = Find<Respawner>();
        // The countdown reads 10 at 0.5 s after death and drops by one each second; the Respawner
        // is still there at 9.5 s and gone at 10.5 s, replaced by a player at full health.
        foreach (string label in new[] { "10", "9", "8" })
        {
            Assert.Equal(label, r.Timer.text);
            Run(1);
        }
        Run(6);
        Assert.True(r != null);
        Run(1);
        Assert.True(r == null && h == null && H.Health == 100);
    }

    // a SpawnThe of Box and Mine (NoBuffered), sent rpc(args) if given
    static PhotonView Spawner(string rpc = null, params object[] args)
    {
        SpawnThe s = Scenes.Add<SpawnThe>("Spawner");
        (s.ObjectsBase, s.NoBuffered) = (new[] { Prefab("Box"), Prefab("Mine") }, new[] { false, true });
        PhotonView v = s.gameObject.AddComponent<PhotonView>();
        if (rpc != null) v.RPC(rpc, All, args);
        return v;
    }

    [Fact]
    public void Spawn()
    {
        PhotonNetwork.JoinRoom(true);
        // As master, spawning gives one Box owned by the local player, and the spawner is already
        // removed when the RPC call returns.
        Assert.True(Spawner("Spawn", "Box") == null && Owner(Tags("Box").Single()) == Me);
    }

    [Fact]
    public void SpawnRules()
    {
        PhotonNetwork.JoinRoom(false);
        // A guest spawns nothing, yet the spawner still removes itself.
        Assert.True(Spawner("Spawn", "Box") == null && Tags("Box").Length == 0);
        PhotonNetwork.JoinRoom(true);
        // The unbuffered Mine goes out as SpawnOnAll with its index 1, and the copy has no owner.
        Spawner("Spawn", "Mine");
        Assert.Equal((1, null), (Rpc("SpawnOnAll", All)[0], Owner(Tags("Mine").Single())));
        // Console.Error is swapped so the error logged for an unknown name can be checked, then
        // put back.
        StringWriter error = new StringWriter();
        TextWriter was = Console.Error;
        Console.SetError(error);
        bool gone = Spawner("Spawn", "Nope") == null;
        Console.SetError(was);
        Assert.True(gone && error.ToString().Contains("Nope"));
        // Spawn2 names Other, yet the Box is owned by the local player; the Mine goes out as
        // SpawnOnAll2 with index 1 and Other.
        Spawner("Spawn2", "Box", Other);
        Assert.Equal(Me, Owner(Tags("Box").Single()));
        Assert.True(Spawner("Spawn2", "Mine", Other) == null && Tags("Mine").Length == 2 && Spawner("Spawn2", "Nope", Other) == null);
        Assert.Equal(new object[] { 1, Other }, Rpc("SpawnOnAll2", All));
        // A spawner that gets no RPC removes itself between 5 and 5.1 s.
        PhotonView v = Spawner();
        Run(5);
        Assert.True(v != null);
        Run(0.1f);
        Assert.True(v == null);
    }

    [Fact]
    public void MapCam()
    {
        Play();
        MapCamera m = Find<MapCamera>();
        Quaternion q = m.transform.rotation;
        H.transform.position = new Vector3(3, 1, 4);
        m.transform.rotation = Quaternion.identity;
        // Within one frame the map camera is 80 units above the player and its rotation is back to
        // where it started.
        Frame();
        Assert.Equal((new Vector3(3, 81, 4), q), (m.transform.position, m.transform.rotation));
    }

    [Fact]
    public void UseButton()
    {
        Play();
        UsingButton b = Find<UsingButton>();
        MissionBase[] m = Virtual.MissionControl.Missions;
        // Activating completes the first mission and plays Use; once the button is Ended,
        // activating changes nothing.
        b.ActivateButton();
        Assert.True(m[0].Ended && b.Animation.IsPlaying("Use"));
        m[0].Ended = false;
        b.Animation.Play("Idle");
        b.Ended = true;
        b.ActivateButton();
        Assert.False(m[0].Ended || b.Animation.IsPlaying("Use"));
    }

    [Fact]
    public void VirtualNetwork()
    {
        GameObject p = Prefab("Box");
        foreach (bool? room in new bool?[] { null, false, true })
        {
            // Offline, as guest and as master, Virtual reports the network state, places the copy
            // where asked, with the local player as owner only in a room, and destroys it.
            if (room != null) PhotonNetwork.JoinRoom(room.Value);
            Assert.Equal((room != null, room != null), (Virtual.inNetwork, Virtual.InNetwork()));
            GameObject g = (GameObject)Virtual.Instantiate(p, Vector3.one, Quaternion.identity, Where.Local);
            Assert.Equal((Vector3.one, room == null ? null : Me), (g.transform.position, Owner(g)));
            Virtual.Destroy(g);
            Assert.True(g == null);
        }
    }

    static string Rendered(string file = "") => Path.Combine(Application.dataPath, "The project warfare", "Rendered", file);

    static string[] Shots(string sub = "") => Directory.GetFiles(Rendered(sub)).Select(Path.GetFileName).OrderBy(n => n).ToArray();

    /// <summary>
    /// A PNG keeps the width at bytes 16 to 19 and the height at 20 to 23, big-endian; only the low
    /// two bytes of each are read, which holds for sizes below 65536 such as 640 and 360.
    /// </summary>
    static (int, int) Size(string file)
    {
        byte[] b = File.ReadAllBytes(Rendered(file));
        return (b[18] << 8 | b[19], b[22] << 8 | b[23]);
    }

    [Fact]
    public void Screenshot()
    {
        Play();
        Assert.Equal((8, AnisotropicFiltering.ForceEnable), (QualitySettings.antiAliasing, QualitySettings.anisotropicFiltering));
        // Two Tab presses half a second apart give two numbered shots at the 640 by 360 screen
        // size.
        Key(Tab, 0.5f);
        Key(Tab);
        Assert.Equal(new[] { "shot (1).png", "shot (2).png" }, Shots());
        Assert.Equal((640, 360), Size("shot (1).png"));
    }

    [Fact]
    public void ScreenshotRules()
    {
        SaveTOPNG s = Scenes.Add<SaveTOPNG>("Shots");
        (s.Name, s.screenshot) = ("a", true);
        // With screenshot set, nothing is written by 0.9 s; by 2.4 s there is one a.png and curId
        // is 2.
        Run(0.9f);
        Assert.False(Directory.Exists(Rendered()));
        Run(1.5f);
        Assert.Equal(("a.png", 2), (Shots().Single(), s.curId));
        (s.OnlyScreenshot, s.AddcurId) = (true, true);
        Key(Tab);
        Assert.Equal((640, 360), Size("a (2).png"));
        (s.AddFolder, s.RandomID) = ("Sub", true);
        Key(Tab);
        Assert.Single(Shots("Sub"));
        s.OnlyScreenshot = false;
        Key(Tab);
        Assert.Matches(@"^(a\d{1,3}\.png)+$", string.Concat(Shots("Sub")));
    }
}
