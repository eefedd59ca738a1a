using BepInEx;
using BepInEx.Logging;
using BepInEx.Unity.IL2CPP;
using HarmonyLib;

namespace EclipseFixes;

[BepInPlugin(Guid, "EclipseFixes", "1.0.0")]
[BepInDependency("io.zfolmt.Eclipse")]
public class EclipseFixesPlugin : BasePlugin
{
    private const string Guid = "EclipseFixes";

    internal static ManualLogSource? Logger;
    internal static Harmony? Harmony;

    /// <summary>
    /// Hooks StatBonusesTab.UpdateRow: the icon tables are extended before each row is drawn, and
    /// the row's click is mended after it.
    /// </summary>
    public override void Load()
    {
        Logger = Log;
        Harmony = new Harmony(Guid);
        Harmony.Patch(AccessTools.Method(EclipseTypes.Tab, "UpdateRow"),
            prefix: new HarmonyMethod(typeof(EclipseFixesPlugin), nameof(UpdateRowPrefix)),
            postfix: new HarmonyMethod(typeof(EclipseFixesPlugin), nameof(UpdateRowPostfix)));
        Logger.LogInfo("EclipseFixes loaded: StatBonusesTab.UpdateRow hooked.");
    }

    private static void UpdateRowPrefix() => StatBonusesIconSynth.Apply();

    private static void UpdateRowPostfix(object[] __args) => RowClickDiag.Apply(__args);
}
