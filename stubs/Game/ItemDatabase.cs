// Stand-in for the game's item database and prefab registry (global namespace). Not the game: it
// builds one prototype per row of ItemTable, kept as an asset (outside the scene, like a prefab); a
// lookup of a name or id that the table does not have fails, as in the game.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Photon.Pun;
using UnityEngine;
using Zorro.Core;

public partial class ItemDatabase : SingletonAsset<ItemDatabase>
{
    private List<Item> _objects;
    private readonly Dictionary<string, GameObject> worldPrefabs = new Dictionary<string, GameObject>();

    /// <summary>Every item prototype, in id order.</summary>
    public List<Item> Objects { get { if (_objects == null) Build(); return _objects; } }

    public static bool TryGetItem(ushort itemID, out Item item)
    {
        item = Instance?.Objects.FirstOrDefault(i => i.itemID == itemID);
        return item != null;
    }

    public static bool TryGetItem(string prefabName, out Item item)
    {
        item = Instance?.Objects.FirstOrDefault(i => i.name == prefabName);
        return item != null;
    }

    /// <summary>A new scene instance of a prefab path: "0_Items/&lt;item name&gt;" or a world prefab
    /// (Tornado, AntiSphere, Beetle, MushroomZombie, Character_Scoutmaster); null for anything else. PhotonNetwork.Instantiate uses it.</summary>
    public static GameObject Spawn(string path)
    {
        ItemDatabase db = Instance;
        if (db == null || path == null) return null;
        GameObject prefab = null;
        if (path.StartsWith("0_Items/") && TryGetItem(path.Substring(8), out Item item)) prefab = item.gameObject;
        else if (db.Objects != null) db.worldPrefabs.TryGetValue(path, out prefab);
        if (prefab == null) return null;
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        if (go.GetComponent<MushroomZombie>() != null) go.AddComponent<Character>().AddParts();
        return go;
    }

    // Runs when the stand-ins load: registers the database asset, and PhotonNetwork.Instantiate
    // creates these prefabs (asking any hook set before for other names).
#pragma warning disable CA2255 // a module initializer is what runs this when the stand-ins load
    [ModuleInitializer]
#pragma warning restore CA2255
    internal static void Register()
    {
        new ItemDatabase();
        Func<string, GameObject> next = PhotonNetwork.PrefabFactory;
        PhotonNetwork.PrefabFactory = path => Spawn(path) ?? next?.Invoke(path);
    }

    private void Build()
    {
        _objects = new List<Item>();
        var prototypes = new List<GameObject>();
        foreach (string line in ItemTable.Rows.Split('\n'))
        {
            string[] c = line.Split('|').Select(s => s.Trim()).ToArray();
            string[] parts = c[5].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var go = new GameObject(c[0]);
            go.SetActive(false);
            prototypes.Add(go);
            if (c[1] == "-")
            {
                worldPrefabs[c[0]] = go;
                if (parts.Contains("tornado")) go.AddComponent<Tornado>();
                if (parts.Contains("antisphere")) go.AddComponent<Peak.AntiSphere>();
                if (parts.Contains("beetle")) go.AddComponent<Beetle>();
                if (parts.Contains("zombie")) go.AddComponent<MushroomZombie>();
                if (parts.Contains("scoutmaster")) go.AddComponent<Scoutmaster>();
                continue;
            }
            var item = (Item)go.AddComponent(parts.Contains("backpack") ? typeof(Backpack) : typeof(Item));
            item.itemID = ushort.Parse(c[1]);
            item.itemTags = c[2] == "" ? Item.ItemTags.None : Enum.Parse<Item.ItemTags>(c[2]);
            item.totalUses = int.Parse(c[4]);
            item.canUseOnFriend = parts.Contains("friend");
            go.AddComponent<ItemCooking>();
            if (c[3] == "food") go.AddComponent<Action_RestoreHunger>();
            if (parts.Contains("amulet")) go.AddComponent<AmuletBase>();
            if (parts.Contains("healgem")) go.AddComponent<Action_HealingGem>();
            if (parts.Contains("superjump")) go.AddComponent<Action_SuperJumpAmulet>();
            if (parts.Contains("clone")) go.AddComponent<Action_CloneSelectedItem>();
            if (parts.Contains("bugle")) go.AddComponent<BugleSFX>();
            if (parts.Contains("hook")) go.AddComponent<RescueHook>();
            if (parts.Contains("reduceuses")) go.AddComponent<Action_ReduceUses>();
            if (parts.Contains("sprint")) go.AddComponent<Action_GiveAffliction>().type = Peak.Afflictions.Affliction.AfflictionType.FasterBoi;
            if (parts.Contains("infinite")) go.AddComponent<Action_GiveAffliction>().type = Peak.Afflictions.Affliction.AfflictionType.InfiniteStamina;
            if (parts.Contains("antizooka")) go.AddComponent<Peak.Action_RaycastSpawnSomething>();
            _objects.Add(item);
        }
        foreach (Peak.Action_RaycastSpawnSomething spawner in prototypes.Select(p => p.GetComponent<Peak.Action_RaycastSpawnSomething>()).Where(s => s != null))
            spawner.prefabToSpawn = worldPrefabs["AntiSphere"];
        // Prototypes are assets, not scene objects: scene searches and Loop.Reset leave them alone.
        foreach (GameObject go in prototypes)
        {
            GameObject.All.Remove(go);
            Assets.Add(go);
            Assets.AddRange(go.components.Where(c => !(c is Transform)));
        }
    }
}
