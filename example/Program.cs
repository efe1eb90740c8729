// Does the host's part, standing in for the game and BepInEx: creates some of the game's objects,
// loads the plug-in, wakes ObjectDB, updates rested time and stamina once, and prints what changed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ValheimRebalance;

// Each shown entry pairs a label with a closure that reads an object's fields afresh when called.
// The list is evaluated once before the plug-in and ObjectDB are brought up and once after, and
// each printed line compares the two. All objects are made first, then the plug-in component, then
// ObjectDB. Only after that are SE_Rested.UpdateTTL and Player.UpdateStats called, so their
// results come after the plug-in has loaded.
List<(string name, Func<string> values)> shown = new();
T Make<T>(string name, GameObject parent = null) where T : Component, new() => new GameObject(name, parent).AddComponent<T>();
void Show<T>(T obj, string name, Func<T, string> values) => shown.Add((name, () => values(obj)));

// The two stings differ only in item type: OneHandedWeapon passes ItemData.IsWeapon and Material
// fails it.
foreach (ItemDrop.ItemType type in new[] { ItemDrop.ItemType.OneHandedWeapon, ItemDrop.ItemType.Material }) {
    ItemDrop item = Make<ItemDrop>("Deathsquito_sting");
    item.m_itemData.m_shared.m_itemType = type;
    item.m_itemData.m_shared.m_damages.m_pierce = 90;
    Show(item, $"Deathsquito_sting ({type})", i => $"pierce {i.m_itemData.m_shared.m_damages.m_pierce}");
}
foreach (string name in new[] { "mudpile_old", "rock4" }) {
    MineRock rock = Make<MineRock>(name);
    rock.m_dropItems = new DropTable { m_dropMin = 1, m_dropMax = 1, m_dropChance = 0.5f };
    Show(rock, name, r => $"drops {r.m_dropItems.m_dropMin}-{r.m_dropItems.m_dropMax}, chance {r.m_dropItems.m_dropChance}");
}
foreach (string name in new[] { "piece_workbench", "piece_cauldron" }) {
    CraftingStation station = Make<CraftingStation>(name);
    station.m_rangeBuild = 20;
    station.m_discoverRange = 4;
    // only the workbench draws its range circle
    CircleProjector circle = name == "piece_workbench" ? Make<CircleProjector>("circle", station.gameObject) : null;
    // Uses Object's implicit bool conversion, which is false for the cauldron's null.
    if (circle) {
        circle.m_radius = 20;
    }
    Show(station, name, s => $"build {s.m_rangeBuild}, discover {s.m_discoverRange}" + (circle ? $", circle {circle.m_radius}" : ""));
}
// stone is each piece's first requirement; the arch also needs wood
foreach ((string name, int stone) in new[] { ("stone_wall_4x2", 6), ("stone_wall_2x1", 6), ("stone_wall_1x1", 3),
        ("stone_floor_2x2", 6), ("stone_arch", 4), ("stone_pillar", 5), ("stone_stair", 8), ("wood_wall", 2) }) {
    Piece piece = Make<Piece>(name);
    int[] amounts = name == "stone_arch" ? new[] { stone, 2 } : new[] { stone };
    piece.m_resources = amounts.Select(a => new Piece.Requirement { m_amount = a }).ToArray();
    Show(piece, name, p => "costs " + string.Join(", ", p.m_resources.Select(r => r.m_amount)));
}
foreach ((string name, int amount) in new[] { ("Bronze", 1), ("Bronze5", 5) }) {
    Show(new Recipe { name = name, m_amount = amount }, name, r => $"output {r.m_amount}");
}
foreach (string name in new[] { "Boar", "Wolf", "Lox" }) {
    Tameable tame = Make<Tameable>(name);
    tame.m_tamingTime = 1800;
    Show(tame, name, t => $"taming {t.m_tamingTime} s");
}
SE_Rested rested = new SE_Rested { m_comfortLevel = 3, m_TTLPerComfortLevel = 60 };
Show(rested, "SE_Rested (comfort 3)", r => $"{r.m_TTLPerComfortLevel} s per level, ttl {r.m_ttl} s");
Player player = new Player { m_staminaRegen = 5, m_maxStamina = 100 };
Show(player, "Player", p => $"regen {p.m_staminaRegen}, stamina after 1 s {p.m_stamina}");

// ToArray takes the before values now; a lazy Select would run only when printed, after the
// changes.
string[] before = shown.Select(s => s.values()).ToArray();
new GameObject("BepInEx").AddComponent<Rebalance>();
new GameObject("ObjectDB").AddComponent<ObjectDB>();
// Unchanged, these would give ttl 3 × 60 = 180 s and stamina min(100, 0 + 5 × 1) = 5.
rested.UpdateTTL();
player.UpdateStats(1);
for (int i = 0; i < shown.Count; i++) {
    Console.WriteLine($"{shown[i].name}: {before[i]} -> {shown[i].values()}");
}
