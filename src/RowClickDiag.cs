/*
 * Hooks each stat row's click to a callback passed in by the caller, and logs every step. Apply
 * reads the row's Button, Root and StatIndex through reflection handles resolved once when the
 * class loads. If the row has a button, Apply clears the button's onClick listeners and attaches a
 * single handler. If it has none, AttachFallback adds a SimpleStunButton component to the row's
 * GameObject and subscribes that instead. Both paths go through AttachClickHandler, whose
 * listeners share one static debounce table keyed by handler name and stat index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

namespace EclipseFixes;

/// <summary>
/// Verbose diagnostics for the StatBonusesTab "click a stat row" feature.
/// </summary>
internal static class RowClickDiag
{
    /// <summary>
    /// Window measured in real seconds; a second accepted-click attempt for the same handler and
    /// stat inside this span is dropped.
    /// </summary>
    private const float ClickDebounceSeconds = 0.3f;

    /// <summary>
    /// Null when the Tab type or its non-public nested row type cannot be found; the property
    /// handles below are then null too, and Apply returns early.
    /// </summary>
    private static readonly Type? RowT = EclipseTypes.Tab?.GetNestedType("StatBonusRow", BindingFlags.NonPublic);

    private static readonly PropertyInfo? PButton    = RowT?.GetProperty("Button",    BindingFlags.Public | BindingFlags.Instance);
    private static readonly PropertyInfo? PRoot       = RowT?.GetProperty("Root",       BindingFlags.Public | BindingFlags.Instance);
    private static readonly PropertyInfo? PStatIndex  = RowT?.GetProperty("StatIndex",  BindingFlags.Public | BindingFlags.Instance);

    /// <summary>
    /// Called with UpdateRow's arguments: <c>args[0]</c> is the row and
    /// <c>args[3]</c> the click callback (stat index). Stale listeners on the
    /// row's button are cleared before one debounced listener is attached;
    /// a row without a button gets a SimpleStunButton added as fallback.
    /// </summary>
    internal static void Apply(object[] args)
    {
        QuipsDiagPatch.EnsureApplied();
        // Short argument arrays give a null row or callback instead of an index exception, and
        // args[3] becomes null unless it is an Action<int>.
        object? row = args.Length != 0 ? args[0] : null;
        Action<int>? onClicked = args.Length > 3 ? args[3] as Action<int> : null;
        if (row is null || RowT is null || PButton is null)
        {
            EclipseFixesPlugin.Logger?.LogInfo("[ClickDiag] UpdateRow: row=NULL or StatBonusRow type unresolved.");
            return;
        }

        object? button = PButton.GetValue(row);
        object? root = PRoot?.GetValue(row);
        // Root may be either a Component or a GameObject; both are reduced to a GameObject, which
        // is used for the name and as the fallback target.
        GameObject? go = (root as Component)?.gameObject ?? root as GameObject;
        string goName = go != null ? go.name : "?";
        // Without a StatIndex property the index is logged as -1.
        int statIndex = Convert.ToInt32(PStatIndex != null ? PStatIndex.GetValue(row) : -1);

        // The second test catches a destroyed Unity object, which is non-null in C# but equals
        // null through Unity's overloaded comparison.
        bool buttonMissing = button is null || (button is UnityEngine.Object buttonObj && buttonObj == null);
        if (buttonMissing)
        {
            EclipseFixesPlugin.Logger?.LogInfo($"[ClickDiag] UpdateRow: row.Button == NULL (stat={statIndex}, go={goName}) — original never subscribes.");
            AttachFallback(row, go, onClicked);
            return;
        }

        var clickVal = button!.GetType()
                              .GetProperty("onClick", BindingFlags.Public | BindingFlags.Instance)
                              ?.GetValue(button);
        if (clickVal is not UnityEvent ue)
        {
            EclipseFixesPlugin.Logger?.LogInfo($"[ClickDiag] UpdateRow: onClick unavailable ({clickVal?.GetType().FullName ?? "null"}, go={goName})");
            return;
        }

        // Clear stale listeners so one click fires the handler only once.
        ue.RemoveAllListeners();
        // Attached even when onClicked is null; the listener then only logs and records a debounce
        // timestamp.
        AttachClickHandler(ue, row, goName, onClicked);
        EclipseFixesPlugin.Logger?.LogInfo($"[ClickDiag] UpdateRow stat={statIndex} go={goName} button=OK onClick={clickVal.GetType().Name} listener attached (handler={onClicked?.Method.Name ?? "NULL"})");
    }

    private static void AttachClickHandler(UnityEvent ue, object row, string goName, Action<int>? onClicked)
    {
        ue.AddListener(new Action(() =>
        {
            // The index is read when the click happens, not when the listener is attached, so a
            // row reused for another stat reports its current index; a failed read leaves -1.
            int statIndex = -1;
            try { statIndex = Convert.ToInt32(PStatIndex!.GetValue(row)); } catch { }
            string handlerName = onClicked?.Method.Name ?? "NULL";

            var logger = EclipseFixesPlugin.Logger;
            if (logger is not null)
                logger.LogInfo($"[ClickDiag] row click: stat={statIndex}, go={goName}, handler={handlerName}");

            // Suppress duplicate sends if the same click fires this
            // listener twice in quick succession.
            string key = $"{handlerName}:{statIndex}";
            // Example: same key at 10.0 and 10.2 gives a difference of 0.2, which is under 0.3, so
            // the click is dropped. A click at 10.35 is compared with 10.0, because rejected
            // clicks never update the stored time, and is accepted.
            float nowT = Time.realtimeSinceStartup;
            if (_lastAcceptedClick.TryGetValue(key, out float prev) && nowT - prev < ClickDebounceSeconds)
            {
                if (logger is not null)
                    logger.LogInfo($"[ClickDiag] debounced duplicate click: stat={statIndex}, handler={handlerName} ({ClickDebounceSeconds:0.0}s window) - command NOT sent");
                return;
            }
            // Recorded before the null check, so a key whose handler name is "NULL" still takes
            // part in debouncing.
            _lastAcceptedClick[key] = nowT;

            if (onClicked is null) return;
            // Exceptions from the callback are logged here instead of propagating into the
            // UnityEvent invocation.
            try { onClicked(statIndex); }
            catch (Exception ex) { EclipseFixesPlugin.Logger?.LogError($"[ClickDiag] click handler threw: {ex}"); }
        }));
    }

    /// <summary>
    /// Entries are never removed, so each GameObject gets at most one fallback attempt, even if
    /// that attempt failed.
    /// </summary>
    private static readonly HashSet<object> _fallbackAttached = new();
    // (handlerName:statIndex) → realtime of the last accepted click.
    private static readonly Dictionary<string, float> _lastAcceptedClick = new();

    private static void AttachFallback(object row, GameObject? go, Action<int>? onClicked)
    {
        if (go == null)
        {
            EclipseFixesPlugin.Logger?.LogInfo("[ClickDiag] fallback: row has no GameObject, cannot attach.");
            return;
        }
        if (!_fallbackAttached.Add(go)) return;  // already tried for this row

        var logger = EclipseFixesPlugin.Logger;
        try
        {
            Type? ssbType = FindType("SimpleStunButton");
            if (ssbType is null)
            {
                logger?.LogInfo("[ClickDiag] fallback: SimpleStunButton type not found.");
                return;
            }
            // Picks the generic, parameterless AddComponent<T> so it can be closed over a type
            // that is only known at runtime.
            var addCompM = typeof(GameObject).GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == "AddComponent" && m.IsGenericMethodDefinition
                                     && m.GetParameters().Length == 0);
            if (addCompM is null)
            {
                logger?.LogInfo("[ClickDiag] fallback: AddComponent<T> not found.");
                return;
            }
            var comp = addCompM.MakeGenericMethod(ssbType).Invoke(go, null);

            // Read onClick using same GetProperty path as the primary attach.
            var clickVal = comp?.GetType()
                                .GetProperty("onClick", BindingFlags.Public | BindingFlags.Instance)
                                ?.GetValue(comp);
            if (clickVal is not UnityEvent ue)
            {
                logger?.LogInfo($"[ClickDiag] fallback: created {ssbType.Name} but onClick unavailable ({clickVal?.GetType().FullName ?? "null"})");
                return;
            }
            AttachClickHandler(ue, row, go.name, onClicked);
            logger?.LogInfo($"[ClickDiag] fallback: added {ssbType.Name} to {go.name} and subscribed.");
        }
        catch (Exception ex)
        {
            logger?.LogError($"[ClickDiag] fallback failed: {ex}");
        }
    }

    /// <summary>
    /// Scans every loaded assembly and returns the first type whose short name matches, ignoring
    /// namespace. Assemblies whose GetTypes throws are skipped.
    /// </summary>
    private static Type? FindType(string shortName)
    {
        foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type?[] types;
            try { types = asm.GetTypes(); } catch { continue; }
            foreach (var t in types)
                if (t?.Name == shortName) return t;
        }
        return null;
    }
}
