// The start. It does the host's part and no more: as BepInEx it loads the plugin; as Eclipse and the
// player it shows stat rows through the stand-in tab and clicks them.
using System.Reflection;
using BepInEx;
using BepInEx.Unity.IL2CPP;
using Eclipse;
using Eclipse.Utilities;
using UnityEngine;

var pluginType = Assembly.Load("EclipseFixes").GetTypes()
    .Single(t => t.IsSubclassOf(typeof(BasePlugin)) && t.GetCustomAttribute<BepInPlugin>() != null);
((BasePlugin)Activator.CreateInstance(pluginType)!).Load();

var tab = new StatBonusesTab();
Action<int> sendStatCommand = stat => Quips.SendCommand($".stat choose {stat}");
GameObject[] rows = { tab.ShowRow(0, true, sendStatCommand), tab.ShowRow(1, true, sendStatCommand), tab.ShowRow(2, false, sendStatCommand) };

void Click(GameObject row)
{
    Console.WriteLine($"-- player clicks {row.name}");
    row.GetComponent<SimpleStunButton>()!.onClick.Invoke();
}

Click(rows[0]);
Click(rows[0]);
Click(rows[1]);
Thread.Sleep(350);
Click(rows[0]);
Click(rows[2]);

Console.WriteLine("WeaponTypeIconSpriteNames: " + string.Join(", ", StatBonusesTab.WeaponTypeIconSpriteNames.Keys));
Console.WriteLine("BloodTypeIconSpriteNames: " + string.Join(", ", StatBonusesTab.BloodTypeIconSpriteNames.Keys));
