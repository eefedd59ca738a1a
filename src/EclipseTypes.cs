using System;
using HarmonyLib;

namespace EclipseFixes;

/// <summary>
/// Eclipse's types, resolved by name at run time: the plugin has no compile-time reference to Eclipse.
/// </summary>
internal static class EclipseTypes
{
    internal static readonly Type? Tab = AccessTools.TypeByName("StatBonusesTab");
    internal static readonly Type? Quips = AccessTools.TypeByName("Eclipse.Utilities.Quips");
}
