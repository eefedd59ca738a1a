/*
 * Adds sprite-name lists for several weapon and blood types to two static dictionaries on the Tab
 * type, using reflection. Apply builds the additions and Extend merges each set into its named
 * field, adding only keys the table lacks. A flag turns later Apply calls into no-ops once both
 * Extend calls have returned without throwing. An exception leaves the flag unset, so the next
 * call retries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BepInEx.Logging;
using HarmonyLib;

namespace EclipseFixes;

/// <summary>
/// Synthesize missing icon entries on Eclipse's
/// WeaponTypeIconSpriteNames and BloodTypeIconSpriteNames at runtime.
/// Only keys the tables lack are added; existing entries are left alone.
/// </summary>
internal static class StatBonusesIconSynth
{
    /// <summary>
    /// Also set when a field is missing or not a dictionary, because Extend only warns in those
    /// cases and does not throw.
    /// </summary>
    private static bool _applied;

    internal static void Apply()
    {
        if (_applied) return;
        try
        {
            var weaponAdditions = new Dictionary<string, string[]>
            {
                ["Unarmed"]      = new[] { "strength_level_icon", "Poneti_Icon_Sword_v2_48" },
                ["FishingPole"]  = new[] { "Poneti_Icon_Engineering_59_mega_fishingrod", "Stunlock_Icon_Bag_Background_Fish" },
                ["TwinBlades"]   = new[] { "Poneti_Icon_Sword_v2_48", "Poneti_Icon_Dagger_v2_01" },
                ["Daggers"]      = new[] { "Poneti_Icon_Dagger_v2_01", "Poneti_Icon_Sword_v2_48" },
                ["Claws"]        = new[] { "Poneti_Icon_Dagger_v2_01", "Poneti_Icon_Sword_v2_48" },
            };
            Extend("WeaponTypeIconSpriteNames", weaponAdditions);

            var bloodAdditions = new Dictionary<string, string[]>
            {
                ["Immortal"]  = new[] { "BloodType_Draculin_Big", "BloodType_Draculin_Small", "Stunlock_Icons_spellbook_blood" },
                ["VBlood"]    = new[] { "MobLevel_Skull", "BloodType_Draculin_Small", "Stunlock_Icons_spellbook_blood" },
                ["GateBoss"]  = new[] { "MobLevel_Skull", "BloodType_Draculin_Small", "Stunlock_Icons_spellbook_blood" },
            };
            Extend("BloodTypeIconSpriteNames", bloodAdditions);

            _applied = true;
        }
        catch (Exception ex)
        {
            EclipseFixesPlugin.Logger?.LogError($"StatBonusesIconSynth: {ex}");
        }
    }

    private static void Extend(string fieldName, Dictionary<string, string[]> additions)
    {
        // Reach the static field on the Tab type through the IDictionary interface.
        var fi = AccessTools.Field(EclipseTypes.Tab, fieldName);
        if (fi is null)
        {
            EclipseFixesPlugin.Logger?.LogWarning($"StatBonusesIconSynth: field {fieldName} not found.");
            return;
        }
        // The non-generic IDictionary lets this work without knowing the field's generic type; a
        // null field value also fails this test.
        if (fi.GetValue(null) is not IDictionary dict)
        {
            EclipseFixesPlugin.Logger?.LogWarning($"StatBonusesIconSynth: {fieldName} is not an IDictionary.");
            return;
        }
        int added = 0;
        foreach (var kv in additions)
        {
            // Checking first keeps existing entries and avoids a duplicate-key exception. Example:
            // if Unarmed and Claws already exist, the log reads +3 entries (2 already present).
            if (dict.Contains(kv.Key)) continue;
            dict.Add(kv.Key, kv.Value);
            added++;
        }
        EclipseFixesPlugin.Logger?.LogInfo(
            $"StatBonusesIconSynth: {fieldName}: +{added} entries ({additions.Count - added} already present).");
    }
}
