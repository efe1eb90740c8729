/*
 * Builds named game objects with known starting values, writes a config file into a fresh
 * temporary folder, then loads the Rebalance plug-in and ObjectDB. All of this happens inside a
 * LoadedGame fixture that xUnit creates once and passes to each RebalanceTests test. The tests
 * read the rewritten config file, call SE_Rested.UpdateTTL and Player.UpdateStats, and check
 * fields against numbers derived from the config values.
 */
using System;
using System.IO;
using System.Linq;
using BepInEx;
using UnityEngine;
using ValheimRebalance;
using Xunit;

/// <summary>
/// Loads the plug-in once, as BepInEx and the game do: game objects, then Rebalance, then ObjectDB.
/// </summary>
public class LoadedGame {
    /// <summary>
    /// Must match the GUID + ".cfg" name that BaseUnityPlugin builds from the plug-in's BepInPlugin
    /// attribute, or the written values are never read.
    /// </summary>
    public readonly string cfg;
    public readonly ItemDrop sting = Item("Deathsquito_sting", ItemDrop.ItemType.OneHandedWeapon);
    public readonly ItemDrop stingMaterial = Item("Deathsquito_sting", ItemDrop.ItemType.Material);
    public readonly ItemDrop otherWeapon = Item("Bow", ItemDrop.ItemType.Bow);
    public readonly MineRock mudpile = Rock("mudpile_old");
    public readonly MineRock otherRock = Rock("rock1");
    public readonly CraftingStation station = Make<CraftingStation>("piece_workbench");
    /// <summary>
    /// Set in the constructor because a field initializer can't use the station field; the
    /// initializers still run first, so every object exists before Rebalance is added.
    /// </summary>
    public readonly CircleProjector circle;
    public readonly CraftingStation bareStation = Make<CraftingStation>("forge");
    public readonly Piece[] pieces = new[] { "stone_wall_4x2", "stone_wall_2x1", "stone_wall_1x1", "stone_floor_2x2",
        "stone_arch", "stone_pillar", "stone_stair", "wood_wall" }.Select(StonePiece).ToArray();
    public readonly Recipe[] recipes = new[] { "Bronze", "Bronze5", "Iron" }.Select(n => new Recipe { name = n, m_amount = 1 }).ToArray();
    public readonly Tameable[] tameables = new[] { "Boar", "Wolf", "Lox", "Deer" }.Select(Tame).ToArray();

    public LoadedGame() {
        circle = new GameObject("circle", station.gameObject).AddComponent<CircleProjector>();
        circle.m_radius = 20;
        station.m_rangeBuild = bareStation.m_rangeBuild = 20;
        station.m_discoverRange = bareStation.m_discoverRange = 4;

        // A new folder keeps files from earlier runs out, and it must be set before Rebalance is
        // created, since BaseUnityPlugin's constructor reads ConfigFolder.
        BaseUnityPlugin.ConfigFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        cfg = Path.Combine(BaseUnityPlugin.ConfigFolder, "com.modauthor.ModBalance.cfg");
        Directory.CreateDirectory(BaseUnityPlugin.ConfigFolder);
        File.WriteAllText(cfg, "[Player]\nRestedMinutes = 7\n[Drops]\nMudPileDropChance = 0.25\n"
            + "[Stations]\nCraftingRangeMultiplier = 2\n[Stone Costs]\nStoneWall4x2 = 5\n[Taming]\nWolfTameTime = 10\n");

        new GameObject("BepInEx").AddComponent<Rebalance>();
        new GameObject("ObjectDB").AddComponent<ObjectDB>();
    }

    static T Make<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    static ItemDrop Item(string name, ItemDrop.ItemType type) {
        ItemDrop item = Make<ItemDrop>(name);
        item.m_itemData.m_shared.m_itemType = type;
        item.m_itemData.m_shared.m_damages.m_pierce = 90;
        return item;
    }

    static MineRock Rock(string name) {
        MineRock rock = Make<MineRock>(name);
        rock.m_dropItems = new DropTable { m_dropMin = 0, m_dropMax = 1, m_dropChance = 0.5f };
        return rock;
    }

    static Piece StonePiece(string name) {
        Piece piece = Make<Piece>(name);
        // Every piece starts at 6 and 3, so the first amount shows each name's cost and the second
        // must stay 3.
        piece.m_resources = new[] { new Piece.Requirement { m_amount = 6 }, new Piece.Requirement { m_amount = 3 } };
        return piece;
    }

    static Tameable Tame(string name) {
        Tameable tame = Make<Tameable>(name);
        tame.m_tamingTime = 5;
        return tame;
    }
}

public class RebalanceTests : IClassFixture<LoadedGame> {
    readonly LoadedGame game;

    public RebalanceTests(LoadedGame game) {
        this.game = game;
    }

    [Fact]
    public void ConfigFileKeepsWrittenValuesAndAddsDefaults() {
        string[] lines = File.ReadAllLines(game.cfg);
        // Save writes one " = " line per Bind call, so this counts bound settings; a file key that
        // is never bound is dropped on rewrite.
        Assert.Equal(19, lines.Count(l => l.Contains(" = ")));
        Assert.Contains("RestedMinutes = 7", lines);
        Assert.Contains("MudPileDropChance = 0.25", lines);
        Assert.Contains("StoneWall4x2 = 5", lines);
        Assert.Contains("StaminaRegen = 14", lines);
    }

    [Fact]
    public void RestedGivesConfiguredMinutesPerComfortLevel() {
        SE_Rested rested = new SE_Rested { m_comfortLevel = 3, m_TTLPerComfortLevel = 60 };
        rested.UpdateTTL();
        // 1260 s: comfort 3 × 7 minutes from the file × 60, whatever m_TTLPerComfortLevel held.
        Assert.Equal(3 * 7 * 60f, rested.m_ttl);
    }

    [Fact]
    public void StaminaRegeneratesAtConfiguredRate() {
        Player player = new Player { m_staminaRegen = 5, m_maxStamina = 100 };
        player.UpdateStats(2);
        // 28 = 14 × 2 s from zero stamina, under the cap of 100; the field's own 5 would give 10.
        Assert.Equal(28f, player.m_stamina);
    }

    [Fact]
    public void ObjectDBAwakeRebalancesPrefabsByName() {
        Assert.Equal(60f, game.sting.m_itemData.m_shared.m_damages.m_pierce);
        Assert.Equal(90f, game.stingMaterial.m_itemData.m_shared.m_damages.m_pierce);
        Assert.Equal(90f, game.otherWeapon.m_itemData.m_shared.m_damages.m_pierce);

        // The file's 0.25 replaces 0.5 and the range 0–1 becomes 1–2; rock1 keeps its values.
        Assert.Equal((1, 2, 0.25f), (game.mudpile.m_dropItems.m_dropMin, game.mudpile.m_dropItems.m_dropMax, game.mudpile.m_dropItems.m_dropChance));
        Assert.Equal((0, 1, 0.5f), (game.otherRock.m_dropItems.m_dropMin, game.otherRock.m_dropItems.m_dropMax, game.otherRock.m_dropItems.m_dropChance));

        // Multiplier 2 turns 20 and 4 into 40 and 8, the circle following the build range; the
        // circle-less forge changes too.
        Assert.Equal((40f, 8f, 40f), (game.station.m_rangeBuild, game.station.m_discoverRange, game.circle.m_radius));
        Assert.Equal((40f, 8f), (game.bareStation.m_rangeBuild, game.bareStation.m_discoverRange));

        // stone_wall_4x2 takes the file's 5 in place of 6; wood_wall is expected to stay at 6.
        Assert.Equal(new[] { 5, 2, 1, 4, 2, 2, 4, 6 }, game.pieces.Select(p => p.m_resources[0].m_amount));
        Assert.All(game.pieces, p => Assert.Equal(3, p.m_resources[1].m_amount));
        // Bronze goes from 1 to 2 and Bronze5 from 1 to 10, while Iron keeps 1.
        Assert.Equal(new[] { 2, 10, 1 }, game.recipes.Select(r => r.m_amount));
        // Wolf's 600 s is WolfTameTime 10 from the file × 60; Deer keeps its starting 5.
        Assert.Equal(new[] { 1800f, 600f, 1800f, 5f }, game.tameables.Select(t => t.m_tamingTime));
    }

    [Fact]
    public void SecondObjectDBAwakeChangesNothing() {
        // A second Awake must not multiply again, which would turn 40 into 80.
        new GameObject("ObjectDB").AddComponent<ObjectDB>();
        Assert.Equal((40f, 8f, 40f), (game.station.m_rangeBuild, game.station.m_discoverRange, game.circle.m_radius));
    }
}
