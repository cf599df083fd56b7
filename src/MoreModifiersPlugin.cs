/*
 * Adds four custom modifiers to the game's modifier pool and carries out their effects through
 * Harmony patches. When the modifiers menu opens, each named modifier is added to both players'
 * unused lists unless it is already there or was consumed this match. When the game applies a
 * modifier, these names are handled here instead of by the game: a stat is multiplied, the name is
 * recorded as consumed, and the game's own handling is skipped. The thrust bonus and consumed set
 * are static state shared by all the patches, and are reset when a fresh realtime model arrives.
 * The thrust patch reads the bonus to lengthen the lance's retract distance.
 */
using BepInEx;
using HarmonyLib;
using Normal.Realtime;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

namespace MoreModifiers {
    [BepInPlugin("com.torrenix.MoreModifiers.mod", "MoreModifiers", "1.0.0")]
    public class MoreModifiersPlugin : BaseUnityPlugin {
        private Harmony _harmony;

        /// <summary>
        /// Multiplicative, with 1 meaning no bonus; each Long Reach IV application multiplies it by
        /// 4, so 1 becomes 4, then 16.
        /// </summary>
        public static float ThrustMultiplierBonus = 1.0f;
        /// <summary>
        /// Holds the names matched against Modifier.name in the apply patch, so a used custom
        /// modifier stops being offered.
        /// </summary>
        public static HashSet<string> ConsumedModifiersThisMatch = new HashSet<string>();

        private void Awake() {
            Logger.LogInfo("MoreModifiers has successfully loaded");

            _harmony = new Harmony("com.torrenix.MoreModifiers.mod");
            // Applies every HarmonyPatch class in this assembly, including the four below.
            _harmony.PatchAll();
        }

        private void Update() {
            if (Keyboard.current != null && Keyboard.current.f1Key.wasPressedThisFrame) {
                Logger.LogInfo("F1 key pressed good job dork");
            }
        }
    }

    [HarmonyPatch(typeof(Modifiers), "OnRealtimeModelReplaced")]
    public static class Modifiers_OnRealtimeModelReplaced_Patch {
        /// <summary>
        /// Only a fresh model counts as a new match; a replaced model that is not fresh keeps the
        /// bonus and consumed set.
        /// </summary>
        public static void Postfix(RealtimeModel currentModel) {
            if (currentModel != null && currentModel.isFreshModel) {
                MoreModifiersPlugin.ThrustMultiplierBonus = 1.0f;
                MoreModifiersPlugin.ConsumedModifiersThisMatch.Clear();
                Debug.Log("Reset custom modifier bonuses and consumed pool for a new match.");
            }
        }
    }

    [HarmonyPatch(typeof(Modifiers), "ApplyModifier")]
    public static class Modifiers_ApplyModifier_Patch {
        /// <summary>
        /// Returning false skips the game's ApplyModifier, so custom names never reach it; null or
        /// unknown modifiers return true and go through unchanged.
        /// </summary>
        public static bool Prefix(Modifiers __instance, Modifier modifier) {
            if (modifier == null) return true;

            switch (modifier.name) {
                case "Zoomies":
                    // Multiplies, so repeated applications compound.
                    __instance.HorseSpeed *= 4f;
                    MoreModifiersPlugin.ConsumedModifiersThisMatch.Add("Zoomies");
                    Debug.Log("Applied custom Zoomies modifier!");
                    return false;

                case "Erectile Dysfunction":
                    // The debuff hits the side facing whoever picked it, and nobody when that side is
                    // missing.
                    Modifiers target = __instance == Game.OpponentModifiers ? Game.PlayerAvatar?.User?.Modifiers : Game.OpponentModifiers;
                    if (target != null) {
                        target.ToolGravity *= 3f;
                        target.ToolDrift *= 3f;
                    }
                    // Recorded as consumed even when no target was found.
                    MoreModifiersPlugin.ConsumedModifiersThisMatch.Add("Erectile Dysfunction");
                    Debug.Log("Applied custom Erectile Dysfunction modifier to opponent!");
                    return false;

                case "Built like a Wall":
                    __instance.ShieldScale *= 6f;
                    MoreModifiersPlugin.ConsumedModifiersThisMatch.Add("Built like a Wall");
                    Debug.Log("Applied custom Built like a Wall modifier!");
                    return false;

                case "Long Reach IV":
                    Modifiers playerMods = Game.PlayerAvatar?.User?.Modifiers;
                    // Only the local player's modifiers raise the bonus; for anyone else the
                    // original is still skipped and nothing is recorded.
                    if (__instance == playerMods) {
                        MoreModifiersPlugin.ThrustMultiplierBonus *= 4.0f;
                        MoreModifiersPlugin.ConsumedModifiersThisMatch.Add("Long Reach IV");
                        Debug.Log("Applied custom Long Reach IV modifier!");
                    }
                    return false;

                default:
                    return true;
            }
        }
    }

    [HarmonyPatch(typeof(LanceAbility), "ActivateThrust")]
    public static class LanceAbility_ActivateThrust_Patch {
        public static void Prefix(LanceAbility __instance) {
            // A bonus of 1 or less would add nothing, so the reflection is skipped.
            if (MoreModifiersPlugin.ThrustMultiplierBonus <= 1.0f) return;

            Traverse traverse = Traverse.Create(__instance);
            bool isUsing = traverse.Field("isUsing").GetValue<bool>();

            // Only adjusted when no thrust is in progress. A bonus of 4 adds 3 to
            // currentRetractDistance.
            if (!isUsing) {
                float currentDistance = traverse.Field("currentRetractDistance").GetValue<float>();
                float extraDistance = MoreModifiersPlugin.ThrustMultiplierBonus - 1.0f;

                traverse.Field("currentRetractDistance").SetValue(currentDistance + extraDistance);
            }
        }
    }

    [HarmonyPatch(typeof(ModifiersMenu), "OnOpen")]
    public static class ModifiersMenu_OnOpen_Patch {
        public static void Prefix() {
            // Runs before the menu's OnOpen, so the injected entries are already in the lists; a
            // missing avatar or user gives null, which is ignored.
            InjectAllCustomModifiers(Game.PlayerAvatar?.User?.UnusedModifiers);
            InjectAllCustomModifiers(Game.OpponentAvatar?.User?.UnusedModifiers);
        }

        private static void InjectAllCustomModifiers(List<Modifier> list) {
            if (list == null) return;

            AddModifierIfMissing(list, "Zoomies", "Zoomies", "Quadruples your horse speed for a round!", true, false);
            AddModifierIfMissing(list, "Erectile Dysfunction", "Erectile Dysfunction", "Makes your OPs flacid...", true, true);
            AddModifierIfMissing(list, "Built like a Wall", "Built like a Wall", "You've never felt this well-guarded before!", true, false);
            AddModifierIfMissing(list, "Long Reach IV", "Long Reach IV", "Quadruples your lance thrust distance!", true, false);
        }

        private static void AddModifierIfMissing(List<Modifier> list, string internalName, string displayName, string dialogue, bool isConsumed, bool isDebuff) {
            // Checked before the list, so a consumed modifier is never re-offered, even if the
            // list has lost it.
            if (MoreModifiersPlugin.ConsumedModifiersThisMatch.Contains(internalName)) {
                return;
            }

            foreach (var mod in list) {
                if (mod != null && mod.name == internalName) return;
            }

            // Modifier is a ScriptableObject, so it is made with CreateInstance; name is the
            // object name used for matching, Name the displayed one.
            Modifier newMod = ScriptableObject.CreateInstance<Modifier>();
            newMod.name = internalName;
            newMod.Name = displayName;
            newMod.Dialogue = dialogue;
            newMod.IsConsumed = isConsumed;
            newMod.IsDebuff = isDebuff;

            list.Add(newMod);
            Debug.Log("Injected " + internalName + " into modifier pool");
        }
    }
}
