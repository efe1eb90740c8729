/*
 * Changes game values at runtime through Harmony hooks, taking every value from the static config
 * entries on Rebalance. Two prefixes overwrite a private field just before each call of the hooked
 * method. A postfix on ObjectDB.Awake walks the loaded objects of several component types and
 * rewrites chosen fields, matching objects by name. That postfix work runs once per process,
 * guarded by a static flag.
 */
using HarmonyLib;
using UnityEngine;

namespace ValheimRebalance {
    [HarmonyPatch]
    public class Patch {

        /// <summary>
        /// Static, so it outlives each ObjectDB instance and makes later Awake calls return at
        /// once. Without it the *= on crafting stations would compound: a multiplier of 3 applied
        /// twice gives 9.
        /// </summary>
        static bool fixApplied = false;

        /// <summary>
        /// A prefix with no return value lets the original UpdateTTL still run, but with the field
        /// already replaced. The triple-underscore parameter is Harmony's way of passing the
        /// instance's private field by reference.
        /// </summary>
        [HarmonyPrefix]
        [HarmonyPatch(typeof(SE_Rested), "UpdateTTL")]
        static void Rested_Patch(ref float ___m_TTLPerComfortLevel) {
            // Minutes to seconds, redone before every call, so a config change takes effect on the
            // next call; the default 5 gives 300.
            ___m_TTLPerComfortLevel = 60.0f * Rebalance.configRestedMinutes.Value;
        }

        [HarmonyPrefix]
        [HarmonyPatch(typeof(Player), "UpdateStats")]
        static void StaminaRegen_Patch(ref float ___m_staminaRegen) {
            // Rewritten before each UpdateStats call, so whatever the player object held is
            // replaced by the configured rate.
            ___m_staminaRegen = Rebalance.configStaminaRegen.Value;
        }

        [HarmonyPostfix]
        [HarmonyPatch(typeof(ObjectDB), "Awake")]
        static void Resources_Patch(ref ObjectDB __instance) {

            // don't load if previously done
            if (fixApplied) return;

            // *Damages
            foreach (ItemDrop item in Resources.FindObjectsOfTypeAll<ItemDrop>()) {
                if (item.TryGetComponent<ItemDrop>(out ItemDrop res)) {
                    // Only weapons are checked, and of those only the one named below changes.
                    if (res.m_itemData.IsWeapon()) {
                        switch (res.name) {
                            case "Deathsquito_sting":
                                res.m_itemData.m_shared.m_damages.m_pierce = Rebalance.configDeathsquitoDamage.Value;
                                break;
                        }
                    }
                }
            }

            // Drops
            foreach (MineRock rock in Resources.FindObjectsOfTypeAll<MineRock>()) {
                // An exact name match is needed; any other rock keeps its drop settings.
                switch (rock.name) {
                    case "mudpile_old":
                        rock.m_dropItems.m_dropMin = Rebalance.configMudpileDropMin.Value;
                        rock.m_dropItems.m_dropMax = Rebalance.configMudpileDropMax.Value;
                        rock.m_dropItems.m_dropChance = Rebalance.configMudpileDropChance.Value;
                        break;
                }
            }

            // Crafting stations
            foreach (CraftingStation station in Resources.FindObjectsOfTypeAll<CraftingStation>()) {
                // Every station is scaled, with no name filter: a range of 10 becomes 30 with the
                // default multiplier of 3.
                float multi = Rebalance.configCraftingRangeMulti.Value;
                station.m_rangeBuild *= multi;
                station.m_discoverRange *= multi;
                // update the range circle
                CircleProjector circle = station.GetComponentInChildren<CircleProjector>();
                // False when no projector was found, so those stations are skipped. Scaling the
                // radius by the same factor keeps the drawn circle equal to the new range.
                if (circle) {
                    circle.m_radius *= multi;
                }
            }

            // Building costs
            foreach (Piece piece in Resources.FindObjectsOfTypeAll<Piece>()) {
                switch (piece.name) {
                    case "stone_wall_4x2":
                        // Only the first resource requirement changes, and the piece must have at
                        // least one, otherwise the index throws.
                        piece.m_resources[0].m_amount = Rebalance.configStoneWall_4x2.Value;
                        break;

                    case "stone_wall_2x1":
                        piece.m_resources[0].m_amount = Rebalance.configStoneWall_2x1.Value;
                        break;

                    case "stone_wall_1x1":
                        piece.m_resources[0].m_amount = Rebalance.configStoneWall_1x1.Value;
                        break;

                    case "stone_floor_2x2":
                        piece.m_resources[0].m_amount = Rebalance.configStoneFloor_2x2.Value;
                        break;

                    case "stone_arch":
                        piece.m_resources[0].m_amount = Rebalance.configStoneArch.Value;
                        break;

                    case "stone_pillar":
                        piece.m_resources[0].m_amount = Rebalance.configStonePillar.Value;
                        break;

                    case "stone_stair":
                        piece.m_resources[0].m_amount = Rebalance.configStoneStair.Value;
                        break;
                }
            }

            // Bronze output
            foreach (Recipe res in Resources.FindObjectsOfTypeAll<Recipe>()) {
                switch (res.name) {
                    case "Bronze":
                        // m_amount is how many items one craft yields.
                        res.m_amount = Rebalance.configBronzeOutput.Value;
                        break;

                    case "Bronze5":
                        res.m_amount = Rebalance.configBronze5Output.Value;
                        break;
                }
            }

            // Faster taming
            foreach (Tameable tame in Resources.FindObjectsOfTypeAll<Tameable>()) {
                switch (tame.name) {
                    case "Boar":
                        // Minutes to seconds: the default 30 gives 1800.
                        tame.m_tamingTime = 60.0f * Rebalance.configBoarTameTime.Value;
                        break;

                    case "Wolf":
                        tame.m_tamingTime = 60.0f * Rebalance.configWolfTameTime.Value;
                        break;

                    case "Lox":
                        tame.m_tamingTime = 60.0f * Rebalance.configLoxTameTime.Value;
                        break;
                }
            }

            // Set only after all the loops have finished.
            fixApplied = true;
        }
    }
}
