// Stand-in for the Eclipse mod, which runs only inside the game: its StatBonusesTab with the icon
// tables and the private StatBonusRow, and Quips.SendCommand, which would send a chat command to the
// game server and here writes it to standard output.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Eclipse
{
    public class StatBonusesTab
    {
        public static Dictionary<string, string[]> WeaponTypeIconSpriteNames = new()
        {
            ["Sword"] = new[] { "Poneti_Icon_Sword_v2_48" },
            ["Unarmed"] = new[] { "Stunlock_Icon_Unarmed_Fist" },
        };

        public static Dictionary<string, string[]> BloodTypeIconSpriteNames = new()
        {
            ["Warrior"] = new[] { "BloodType_Warrior_Big", "BloodType_Warrior_Small" },
        };

        private class StatBonusRow
        {
            public GameObject Root { get; set; } = null!;
            public SimpleStunButton? Button { get; set; }
            public int StatIndex { get; set; }
        }

        /// <summary>Shows a row for a stat and returns the row's GameObject.</summary>
        public GameObject ShowRow(int statIndex, bool withButton, Action<int> onClicked)
        {
            var root = new GameObject("StatBonusRow");
            var row = new StatBonusRow { Root = root, Button = withButton ? root.AddComponent<SimpleStunButton>() : null };
            UpdateRow(row, statIndex, $"Stat{statIndex}", onClicked);
            return root;
        }

        private void UpdateRow(StatBonusRow row, int statIndex, string label, Action<int> onClicked)
        {
            row.StatIndex = statIndex;
            row.Root.name = label;
            row.Button?.onClick.AddListener(new Action(() => onClicked(statIndex)));
        }
    }
}

namespace Eclipse.Utilities
{
    public static class Quips
    {
        public static void SendCommand(string command) => Console.WriteLine($"[chat] {command}");
    }
}
