/*
 * Builds the sample rundown page from various configs and clears files and checks what it shows.
 * Game.Open writes the config and clears and builds the page after its Setup has run, and
 * Game.Show also shows it. Icons are found by expedition name, and their status, accessibility,
 * finish counts and decryption text are checked. A tier's expeditions unlock when the rundown
 * totals meet that tier's requirement, unless AlwaysUnlocked or a custom lock says otherwise. Tier
 * markers and the per-icon script are checked through their Update calls.
 */
using System.IO;
using System.Text.Json;
using CellMenu;
using ExtraSettings.PluginInfo;
using GameData;
using RundownProgression.ConfigFiles;
using RundownProgression.GameScripts;
using RundownProgression.Patches;
using UnityEngine;
using Xunit;

public class RundownPageTests
{
    /// <summary>
    /// Finish counts are compared in the order high, secondary, overload, PE. "-" marks a layer the
    /// expedition lacks, or every count of a locked icon. PE shows only where there is more than
    /// one layer, as on A2 and B2.
    /// </summary>
    private static void AssertIcon(CM_ExpeditionIcon_New icon, int status, eExpeditionAccessibility accessibility, params string[] clears)
    {
        Assert.Equal(status, (int)icon.Status);
        Assert.Equal(accessibility, icon.Accessibility);
        Assert.Equal(clears, icon.FinishCounts);
    }

    /// <summary>
    /// Returns null when the decryption text object is inactive, and "" when it is active but has
    /// no text.
    /// </summary>
    private static string DecryptionText(CM_ExpeditionIcon_New icon) => icon.m_decryptErrorText.gameObject.activeSelf ? icon.m_decryptErrorText.text ?? "" : null;

    [Fact]
    public void FirstSetupCreatesAZeroedClearsFileAndLaterSetupsReadItBack()
    {
        // With no clears file, setup creates one named after RundownName.
        Game.Open(Game.Config());
        Assert.EndsWith("Clears_SampleRundown.json", ClearTrackingFileSetup.jsonPath);
        var created = File.ReadAllText(ClearTrackingFileSetup.jsonPath);
        var file = JsonSerializer.Deserialize<JsonElement>(created);
        // One zeroed entry per expedition in each tier: three in A, two in B, none in C.
        Assert.Equal(3, file.GetProperty("TierAClearData").GetArrayLength());
        Assert.Equal(2, file.GetProperty("TierBClearData").GetArrayLength());
        Assert.Equal(0, file.GetProperty("TierCClearData").GetArrayLength());
        // No digit 1 to 9 anywhere in the file, so every count is zero.
        Assert.DoesNotMatch("[1-9]", created);

        // An existing file is read back, not overwritten by zeros.
        Game.Open(Game.Config(), clears => clears.TierBClearData[1].PEClears = 3);
        Assert.Equal(3, ClearTrackingFileSetup.ClearData.TierBClearData[1].PEClears);
    }

    [Fact]
    public void PageShowsTheRundownsClearsOverItsTotalsAndEachTiersRequirement()
    {
        var config = Game.Config();
        config.ReqForCTier.SecondaryClears = 4;
        var page = Game.Show(config, clears => clears.AllClearsInRundown = new ClearData { HighClears = 3, SecondaryClears = 1, OverloadClears = 1 });

        // Each entry is clears<size=50%>/total</size>. Main total 5 is the five expeditions.
        // Secondary 2 is A2 and B2, overload 1 is A2, and PE 2 is A2 and B2.
        Assert.Equal(new[] { "3<size=50%>/5</size>", "1<size=50%>/2</size>", "1<size=50%>/1</size>", "0<size=50%>/2</size>" }, page.m_tierMarkerSectorSummary.SectorIconTexts);
        Assert.Equal((3, 1, 1, 0), (page.m_tierMarker1.m_progression.clearedMain, page.m_tierMarker1.m_progression.clearedSecondary, page.m_tierMarker1.m_progression.clearedThird, page.m_tierMarker1.m_progression.clearedAllClear));
        // Tier markers 2 and 3 show the B and C requirements: two high clears and four secondary
        // clears.
        Assert.Equal(2, page.m_tierMarker2.m_tierRequirement.MainSectors);
        Assert.Equal(4, page.m_tierMarker3.m_tierRequirement.SecondarySectors);
    }

    [Fact]
    public void TierRequirementLocksItsExpeditionsUntilMetUnlessAlwaysUnlocked()
    {
        var config = Game.Config();
        config.TierBExpeditions[1].LockData.AlwaysUnlocked = true;
        var page = Game.Show(config, clears =>
        {
            // A rundown high total of 1 is below tier B's requirement of 2, so B1 is locked. B2 is
            // AlwaysUnlocked. Each icon's counts come from its own tier entry, so B2 shows its 5
            // secondary clears.
            clears.AllClearsInRundown.HighClears = 1;
            clears.TierAClearData[1] = new ClearData { HighClears = 1, SecondaryClears = 2, OverloadClears = 3, PEClears = 4 };
            clears.TierBClearData[1].SecondaryClears = 5;
        });
        AssertIcon(Game.Icon(page, "B1"), 0, eExpeditionAccessibility.AlwaysBlock, "-", "-", "-", "-");
        AssertIcon(Game.Icon(page, "B2"), 4, eExpeditionAccessibility.AlwaysAllow, "0", "5", "-", "0");
        AssertIcon(Game.Icon(page, "A1"), 4, eExpeditionAccessibility.AlwaysAllow, "0", "-", "-", "-");
        AssertIcon(Game.Icon(page, "A2"), 4, eExpeditionAccessibility.AlwaysAllow, "1", "2", "3", "4");

        // Raising the rundown high total to 2 meets tier B's requirement and unlocks B1.
        page = Game.Show(config, clears => clears.AllClearsInRundown.HighClears = 2);
        AssertIcon(Game.Icon(page, "B1"), 4, eExpeditionAccessibility.AlwaysAllow, "0", "-", "-", "-");
    }

    [Fact]
    public void CustomLockFollowsOtherExpeditionsClearsAndAppliesTheMetRequirementsVisuals()
    {
        var config = Game.Config();
        var b1 = config.TierBExpeditions[0].LockData;
        // B1 unlocks once A1 (index 0) has one high clear. When met, its decryption text becomes
        // "decrypted", not ExpeditionText.
        b1.CustomLock = b1.UnlockFromOtherExpeditions = b1.ChangeDecryptionText = true;
        (b1.TextForLock, b1.ExpeditionText) = ("locked", "open");
        b1.ExpeditionRequirements.Add(new ExpeditionFinder { Tier = eRundownTier.TierA, HighClearsReq = 1, ChangeText = true, NewTextString = "decrypted", UnlockExpeditionFromDecryptedText = true });
        var b2 = config.TierBExpeditions[1].LockData;
        b2.CustomLock = b2.HideExpedition = true;
        // A requirement of zero clears is met with no clears at all. B2 is therefore made visible
        // with status 2 and Normal accessibility from the start.
        b2.ExpeditionRequirements.Add(new ExpeditionFinder { Tier = eRundownTier.TierA, ChangeExpeditionAccessebility = true, NewExpeditionStatus = (eExpeditionIconStatus)2, MakeExpeditionVisible = true });
        var a3 = config.TierAExpeditions[2].LockData;
        a3.CustomLock = true;
        a3.ExpeditionRequirements.Add(new ExpeditionFinder { Tier = eRundownTier.TierA, MakeExpeditionInvisible = true });

        var page = Game.Show(config);
        var icon = Game.Icon(page, "B1");
        AssertIcon(icon, 0, eExpeditionAccessibility.AlwaysBlock, "-", "-", "-", "-");
        Assert.Equal("locked", DecryptionText(icon));
        // A locked icon gets no short name.
        Assert.Null(icon.ShortName);
        AssertIcon(Game.Icon(page, "B2"), 2, eExpeditionAccessibility.Normal, "0", "0", "-", "0");
        Assert.True(Game.Shown(Game.Icon(page, "B2")));
        Assert.False(Game.Shown(Game.Icon(page, "A3")));

        icon = Game.Icon(Game.Show(config, clears => clears.TierAClearData[0].HighClears = 1), "B1");
        AssertIcon(icon, 4, eExpeditionAccessibility.AlwaysAllow, "0", "-", "-", "-");
        Assert.Equal("decrypted", DecryptionText(icon));
        // Unlocked, the icon's names are filled from the rundown data.
        Assert.Equal(("B1", "Outpost", "B1 : Outpost"), (icon.ShortName, icon.PublicName, icon.FullName));
    }

    [Fact]
    public void DecryptionTextIsShownUnlessDisabledForTheIconsStatusOrNeverChanged()
    {
        var config = Game.Config();
        config.TierAExpeditions[0].LockData = new ExpeditionLockData { ChangeDecryptionText = true, ExpeditionText = "A1 text" };
        // A2 and B1 show their text only while not at status 4 with AlwaysAllow. Tier A has no
        // requirement, so A2 is unlocked there and its text is hidden. B1 is locked by tier B's
        // requirement, so its text is shown. A3 never changes its text and shows none.
        foreach (var expedition in new[] { config.TierAExpeditions[1], config.TierBExpeditions[0] })
            expedition.LockData = new ExpeditionLockData
            {
                ChangeDecryptionText = true, ExpeditionText = "unlocked text", DisableDecryptionTextOnUnlock = true,
                IconStatusToDisableTextOn = (eExpeditionIconStatus)4, AccessibilityToDisableTextOn = eExpeditionAccessibility.AlwaysAllow
            };

        var page = Game.Show(config);
        Assert.Equal("A1 text", DecryptionText(Game.Icon(page, "A1")));
        Assert.Null(DecryptionText(Game.Icon(page, "A2")));
        Assert.Equal("unlocked text", DecryptionText(Game.Icon(page, "B1")));
        Assert.Null(DecryptionText(Game.Icon(page, "A3")));
    }

    [Fact]
    public void TierMarkersAreShownOnTheFirstUpdateAfterTheRundownIsRevealedUnlessHidden()
    {
        // Resetting FirstTime starts this test from the first update.
        PageRundown_Update.FirstTime = true;
        var config = Game.Config();
        config.HideTierMarkers = true;
        Assert.False(Game.Show(config).m_tierMarker1.isActiveAndEnabled);

        // Opened but not shown. Markers stay inactive through an Update before the reveal, and one
        // Update after it activates all five.
        var page = Game.Open(Game.Config());
        page.m_rundownIsRevealed = false;
        page.Update();
        Assert.False(page.m_tierMarker1.isActiveAndEnabled);
        page.m_rundownIsRevealed = true;
        page.Update();
        Assert.All(new[] { page.m_tierMarker1, page.m_tierMarker2, page.m_tierMarker3, page.m_tierMarker4, page.m_tierMarker5 }, marker => Assert.True(marker.isActiveAndEnabled));
    }

    [Fact]
    public void IconScriptRemovesTheExtraButtonHidesTheIconAndWritesItsClears()
    {
        var page = Game.Open(Game.Config());
        var icon = Game.Icon(page, "A1");
        // This child is added before the page is shown, and showing the page removes it.
        new GameObject("Activate All Buttons").transform.parent = icon.transform;
        Host.ShowPage(page);
        Assert.Null(icon.transform.FindChild("Activate All Buttons"));

        var script = icon.gameObject.GetComponent<CM_IconScript>();
        var collider = icon.gameObject.GetComponent<BoxCollider2D>();
        script.m_HideExpedition = true;
        // m_HideExpedition takes effect on Update. It hides the icon's Root and disables its
        // collider, and clearing the flag restores both.
        script.Update();
        Assert.False(Game.Shown(icon) || collider.enabled);
        script.m_HideExpedition = false;
        script.Update();
        Assert.True(Game.Shown(icon) && collider.enabled);

        script.m_ClearData.HighClears = 7;
        // UpdateText writes the script's clear data into the finish counts. A1 has only a main
        // layer, so only its high count shows.
        script.UpdateText();
        Assert.Equal(new[] { "7", "-", "-", "-" }, icon.FinishCounts);
    }
}
