using System;
using HarmonyLib;

namespace EclipseFixes;

/// <summary>
/// Logs each chat command that Eclipse sends through Quips.SendCommand(string). Applied once per
/// process, on the first row update, when Eclipse is surely loaded.
/// </summary>
internal static class QuipsDiagPatch
{
    private static bool _tried;

    internal static void EnsureApplied()
    {
        if (_tried) return;
        _tried = true;
        var logger = EclipseFixesPlugin.Logger;
        try
        {
            var sendCommand = AccessTools.Method(EclipseTypes.Quips, "SendCommand", new[] { typeof(string) });
            if (sendCommand is null)
            {
                logger?.LogInfo("[QuipsDiag] Quips.SendCommand(string) not found; commands are not logged.");
                return;
            }
            EclipseFixesPlugin.Harmony!.Patch(sendCommand, prefix: new HarmonyMethod(typeof(QuipsDiagPatch), nameof(SendCommandPrefix)));
            logger?.LogInfo("[QuipsDiag] Quips.SendCommand patched.");
        }
        catch (Exception ex)
        {
            logger?.LogError($"[QuipsDiag] patch failed: {ex}");
        }
    }

    private static void SendCommandPrefix(string command) =>
        EclipseFixesPlugin.Logger?.LogInfo($"[QuipsDiag] SendCommand: {command}");
}
