/*
 * Checks the EclipseFixes patches against one shared stat bonuses tab. A static constructor sends
 * console output to a shared log and loads the plugin once. Each test then shows rows and checks
 * icon entries, click delivery, fallback buttons or logged diagnostics.
 */
using Eclipse;
using Eclipse.Utilities;
using EclipseFixes;
using UnityEngine;
using Xunit;

public class EclipseFixesTests
{
    /// <summary>
    /// All tests write to this one log, so checks use Contains rather than exact text.
    /// </summary>
    private static readonly StringWriter Log = new();
    /// <summary>
    /// One tab serves every test, and each test uses its own stat numbers.
    /// </summary>
    private static readonly StatBonusesTab Tab = new();

    static EclipseFixesTests()
    {
        Console.SetOut(Log);
        new EclipseFixesPlugin().Load(); // Harmony patches are process-wide: loaded once for all tests.
    }

    /// <summary>
    /// If the row has no SimpleStunButton, reading onClick throws here.
    /// </summary>
    private static void Click(GameObject row) => row.GetComponent<SimpleStunButton>()!.onClick.Invoke();

    [Fact]
    public void ShowingARowAddsTheMissingIconEntriesAndKeepsExistingOnes()
    {
        Tab.ShowRow(1, true, _ => { });

        Assert.Equal(new[] { "Stunlock_Icon_Unarmed_Fist" }, StatBonusesTab.WeaponTypeIconSpriteNames["Unarmed"]);
        Assert.Equal(new[] { "Poneti_Icon_Dagger_v2_01", "Poneti_Icon_Sword_v2_48" }, StatBonusesTab.WeaponTypeIconSpriteNames["Daggers"]);
        Assert.Contains("GateBoss", StatBonusesTab.BloodTypeIconSpriteNames.Keys);
    }

    [Fact]
    public void AClickReachesTheCallbackOnceAndARepeatWithinTheWindowIsDropped()
    {
        var clicked = new List<int>();
        Action<int> onClicked = stat => clicked.Add(stat); // one callback for the tab, as in Eclipse
        var first = Tab.ShowRow(10, true, onClicked);
        var second = Tab.ShowRow(11, true, onClicked);

        Click(first);
        // This repeat is expected to be dropped, so only one 10 is recorded. The click on the
        // other row still arrives, which gives 10, 11.
        Click(first);
        Click(second);

        Assert.Equal(new[] { 10, 11 }, clicked);
    }

    [Fact]
    public void ACallbackThatThrowsIsLogged()
    {
        Click(Tab.ShowRow(20, true, _ => throw new InvalidOperationException("no server")));

        Assert.Contains("[ClickDiag] click handler threw: System.InvalidOperationException: no server", Log.ToString());
    }

    [Fact]
    public void ARowWithoutAButtonGetsAFallbackButtonThatReachesTheCallback()
    {
        var clicked = new List<int>();
        Click(Tab.ShowRow(30, false, stat => clicked.Add(stat)));

        Assert.Equal(new[] { 30 }, clicked);
    }

    [Fact]
    public void TheCommandAClickSendsIsLogged()
    {
        Click(Tab.ShowRow(40, true, stat => Quips.SendCommand($".stat choose {stat}")));

        Assert.Contains("[QuipsDiag] SendCommand: .stat choose 40", Log.ToString());
    }
}
