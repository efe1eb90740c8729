/*
 * Acts as the plugin entry point that BepInEx loads into the game process. The constructor binds
 * each tunable value to the plugin's config file and keeps it in a public static field. Awake then
 * applies the Harmony patches in this assembly. The patch methods read these statics each time
 * they run, so binding has to come before patching.
 */
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;

namespace ValheimRebalance {
    /// <summary>
    /// BepInEx takes the first argument as the plugin's unique identifier; BepInProcess stops it
    /// loading into any other executable.
    /// </summary>
    [BepInPlugin("com.modauthor.ModBalance", "ModBalance", "1.0.2")]
    [BepInProcess("valheim.exe")]
    public class Rebalance : BaseUnityPlugin {
        /// <summary>
        /// A field initializer, so it exists before Awake runs; its ID is the same as the plugin
        /// identifier.
        /// </summary>
        private readonly Harmony harmony = new Harmony("com.modauthor.ModBalance");

        /// <summary>
        /// Static, so the patch class can read entries without a reference to the plugin instance.
        /// </summary>
        public static ConfigEntry<float> configRestedMinutes;
        public static ConfigEntry<float> configStaminaRegen;
        public static ConfigEntry<float> configDeathsquitoDamage;
        public static ConfigEntry<int> configMudpileDropMin;
        public static ConfigEntry<int> configMudpileDropMax;
        public static ConfigEntry<float> configMudpileDropChance;
        public static ConfigEntry<float> configCraftingRangeMulti;
        public static ConfigEntry<int> configStoneWall_4x2;
        public static ConfigEntry<int> configStoneWall_2x1;
        public static ConfigEntry<int> configStoneWall_1x1;
        public static ConfigEntry<int> configStoneFloor_2x2;
        public static ConfigEntry<int> configStoneArch;
        public static ConfigEntry<int> configStonePillar;
        public static ConfigEntry<int> configStoneStair;
        public static ConfigEntry<int> configBronzeOutput;
        public static ConfigEntry<int> configBronze5Output;
        public static ConfigEntry<float> configBoarTameTime;
        public static ConfigEntry<float> configWolfTameTime;
        public static ConfigEntry<float> configLoxTameTime;

        /// <summary>
        /// Config.Bind adds the entry with its section, key, default and description if the file
        /// lacks it, and otherwise returns the saved value. Defaults therefore apply only for
        /// missing keys.
        /// </summary>
        public Rebalance() {
            configRestedMinutes = Config.Bind("Player", "RestedMinutes", 5.0f, "How many minutes each level of rested provides. Vanilla is 1");
            configStaminaRegen = Config.Bind("Player", "StaminaRegen", 14.0f, "How fast to regenerate stamina. Vanilla is 5");
            configDeathsquitoDamage = Config.Bind("Enemy", "DeathsquitoDamage", 60.0f, "How much pierce damage a deathsquito attack deals. Vanilla is 90");
            configMudpileDropMin = Config.Bind("Drops", "MudPileDropMin", 1, "Minimum dropped items. Vanilla is 1");
            configMudpileDropMax = Config.Bind("Drops", "MudPileDropMax", 2, "Maximum dropped items. Vanilla is 1");
            configMudpileDropChance = Config.Bind("Drops", "MudPileDropChance", 1.0f, "Item drop chance, 0 to 1. Vanilla is 0.5");
            configStoneWall_4x2 = Config.Bind("Stone Costs", "StoneWall4x2", 8, "The cost of the StoneWall4x2 piece. Vanilla is 6.");
            configStoneWall_2x1 = Config.Bind("Stone Costs", "StoneWall2x1", 2, "The cost of the StoneWall2x1 piece. Vanilla is 6.");
            configStoneWall_1x1 = Config.Bind("Stone Costs", "StoneWall1x1", 1, "The cost of the StoneWall1x1 piece. Vanilla is 3.");
            configStoneFloor_2x2 = Config.Bind("Stone Costs", "StoneFloor2x2", 4, "The cost of the StoneFloor2x2 piece. Vanilla is 6.");
            configStoneArch = Config.Bind("Stone Costs", "StoneArch", 2, "The cost of the StoneArch piece. Vanilla is 4.");
            configStonePillar = Config.Bind("Stone Costs", "StonePillar", 2, "The cost of the StonePillar piece. Vanilla is 5.");
            configStoneStair = Config.Bind("Stone Costs", "StoneStair", 4, "The cost of the StoneStair piece. Vanilla is 8.");
            // Applied with *= to ranges and circle radii, so 1 leaves stations unchanged.
            configCraftingRangeMulti = Config.Bind("Stations", "CraftingRangeMultiplier", 3.0f, "Value to multiply the crafting station range by.");
            configBronzeOutput = Config.Bind("Bronze Output", "BronzeOutput", 2, "The amount of bronze a single craft results in. Vanilla is 1");
            configBronze5Output = Config.Bind("Bronze Output", "Bronze5Output", 10, "The amount of bronze the bulk craft results in. Vanilla is 5");
            // Minutes here, converted to seconds in the patch.
            configBoarTameTime = Config.Bind("Taming", "BoarTameTime", 30.0f, "The time to tame a boar, in minutes. Vanilla is 30");
            configWolfTameTime = Config.Bind("Taming", "WolfTameTime", 30.0f, "The time to tame a wolf, in minutes. Vanilla is 30");
            configLoxTameTime = Config.Bind("Taming", "LoxTameTime", 30.0f, "The time to tame a lox, in minutes. Vanilla is 30");
        }

        /// <summary>
        /// PatchAll with no argument scans the calling assembly for classes marked HarmonyPatch and
        /// applies their methods.
        /// </summary>
        private void Awake() {
            // Apply patches
            harmony.PatchAll();
        }
    }
}
