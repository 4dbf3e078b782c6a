/*
 * Runs the QuickItem mod through the host's command interpreter and checks what it prints, the
 * menu lines and the preferences file. The static constructor deletes the saved preferences and
 * starts the mod once, so every test shares the mod's static state. Most tests therefore begin
 * with Ready, which sets the server flag and hold duration, loads a level and saves a held Torch.
 * Run feeds command lines to Program.Execute and returns their output, and NextStart reloads the
 * mod's assembly to see what a fresh start reads back from the file.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Loader;
using BoneLib;
using Il2CppSLZ.Marrow.Warehouse;
using LabFusion.Network;
using QuickItem;
using Xunit;

// Drives the mod through the host program, started once with LabFusion and a server, as the mod's state is static.
public class QuickItemTests
{
    /// <summary>
    /// This is a relative path, so it resolves under the current folder, as the stub's FilePath
    /// does.
    /// </summary>
    private const string Preferences = "UserData/MelonPreferences.cfg";
    private static readonly string Started;

    static QuickItemTests()
    {
        if (File.Exists(Preferences))
            File.Delete(Preferences);
        // Deleting the file first makes the mod start from its default preferences; the output of
        // this single start is kept for the load test.
        Started = Capture(() => Program.Start(fusion: true));
    }

    private static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        action();
        Console.SetOut(console);
        return output.ToString();
    }

    private static string Run(params string[] lines) => Capture(() => { foreach (string line in lines) Program.Execute(line); });

    /// <summary>
    /// The menu lines come after any output of the given commands, which is why the load test skips
    /// the notification line printed by the clear command.
    /// </summary>
    private static string[] Menu(params string[] lines) => Run(lines.Append("menu").ToArray()).Split("\n");

    // The Torch saved, a hold of 0.5 s, no server; the level just loaded, so the hands are apart.
    private static void Ready()
    {
        NetworkInfo.HasServer = false;
        SavedItem.SetHoldDuration(0.5f);
        // The level places the hands 0.6 apart, and the grab puts a part of a Torch in the right
        // hand so that the press can save a.b.c.
        Run("crate a.b.c Torch", "level Hub", "grab a.b.c", "press Save Held Item");
    }

    // SavedItem as the next start of the mod finds it.
    private static Type NextStart()
    {
        // A second load context gets fresh static fields, so Load sees only what the preferences
        // file holds, as a new start of the mod would.
        Type savedItem = new AssemblyLoadContext("next start").LoadFromAssemblyPath(typeof(SavedItem).Assembly.Location)
            .GetType("QuickItem.SavedItem");
        savedItem.GetMethod("Load").Invoke(null, null);
        return savedItem;
    }

    [Fact]
    public void LoadDetectsLabFusionAndBuildsTheMenu()
    {
        Assert.Contains("[QuickItem] LabFusion detected - networked spawning enabled.", Started);
        Assert.EndsWith("[QuickItem] QuickItem loaded!\n", Started);
        string[] menu = Menu("press Clear Saved Item");
        Assert.Equal(new[] { "Saved: None", "Save Held Item", "Clear Saved Item" }, menu.Skip(1).Take(3));
        Assert.StartsWith("Hold Duration (s): ", menu[4]);
    }

    [Fact]
    public void SaveHeldItemSavesTheBarcodeOfTheHeldPart()
    {
        Run("press Clear Saved Item", "crate a.b.c Torch", "level Hub", "grab a.b.c");
        Assert.Contains("[Success] QuickItem: Saved: Torch", Run("press Save Held Item"));
        Assert.Equal("Saved: Torch", Menu()[0]);
        // The barcode is written to the file at the moment it is saved.
        Assert.Contains("SavedBarcode = \"a.b.c\"", File.ReadAllText(Preferences));
    }

    [Fact]
    public void SaveHeldItemWarnsAndKeepsTheItemWithoutAPooledItemInHand()
    {
        Ready();
        Assert.Contains("[Warning] QuickItem: Hold an item in your right hand first!", Run("grab", "press Save Held Item"));
        Assert.Contains("[Warning]", Run("grab x.y.z", "press Save Held Item"));
        Player.RightHand = null;
        Assert.Contains("[Warning]", Run("press Save Held Item"));
        // None of the three refused saves replaces the barcode: an empty hand, a part whose
        // barcode has no crate and so has no Poolee, and no right hand at all.
        Assert.Equal("a.b.c", SavedItem.Barcode);
    }

    [Fact]
    public void ClearSavedItemForgetsTheItem()
    {
        Ready();
        Assert.Contains("[Information] QuickItem: Saved item cleared.", Run("press Clear Saved Item"));
        Assert.Equal("Saved: None", Menu()[0]);
        Assert.Contains("SavedBarcode = \"\"", File.ReadAllText(Preferences));
        // With nothing saved, a full hold with the hands together spawns nothing.
        Assert.DoesNotContain("Spawned", Run("level Hub", "hands 0.05", "wait 1"));
    }

    [Fact]
    public void HoldDurationSliderStepsWithinItsRangeAndIsStoredAtOnce()
    {
        Assert.Equal("Hold Duration (s): 3.5", Menu("up Hold")[3]);
        Assert.Contains("HoldDuration = 3.5", File.ReadAllText(Preferences));
        // The steps go past both ends of the range, so the clamp in Step holds the value at 10 and
        // then at 0.5.
        Run(Enumerable.Repeat("up Hold", 20).ToArray());
        Assert.Equal(10f, SavedItem.HoldDuration);
        Run(Enumerable.Repeat("down Hold", 30).ToArray());
        Assert.Equal(0.5f, SavedItem.HoldDuration);
    }

    [Fact]
    public void LabelShowsTheTitleOnlyWhenTheWarehouseHoldsTheCrate()
    {
        Ready();
        // The label shows the title only while the warehouse is ready and holds the crate;
        // otherwise it shows the barcode.
        AssetWarehouse.ready = false;
        Assert.Equal("Saved: a.b.c", Menu("press Saved")[0]);
        AssetWarehouse.ready = true;
        Assert.Equal("Saved: Torch", Menu("press Saved")[0]);
        SavedItem.Set("x.y.z");
        Assert.Equal("Saved: x.y.z", Menu("press Saved")[0]);
    }

    [Fact]
    public void SpawnGestureSpawnsOnceAHoldInFrontOfTheLeftHand()
    {
        Ready();
        // The expected spawn at (0, 1, 0.5) is 0.5 ahead at hand height although the gaze points
        // down, and the straight-up gaze puts the spawn at the left hand itself.
        Assert.Contains("Spawned a.b.c (Torch) at (0.00, 1.00, 0.50)", Run("look 0 -0.6 0.8", "hands 0.05", "wait 0.6"));
        // Holding for three more seconds spawns nothing more, so one hold gives one spawn.
        Assert.DoesNotContain("Spawned", Run("wait 3"));
        Assert.Contains("at (0.00, 1.00, 0.00)", Run("look 0 1 0", "hands 0.3", "wait 0.1", "hands 0.05", "wait 0.6"));
    }

    [Fact]
    public void SpawnGestureNeedsHandsWithinTheDistanceForTheWholeHold()
    {
        Ready();
        // Hands 0.13 apart never count, while 0.11 does; two 0.3 s holds split by a parting spawn
        // nothing, but an unbroken 0.6 s hold spawns.
        Assert.DoesNotContain("Spawned", Run("hands 0.13", "wait 1"));
        Assert.DoesNotContain("Spawned", Run("hands 0.11", "wait 0.3", "hands 0.3", "wait 0.1", "hands 0.11", "wait 0.3"));
        Assert.Contains("Spawned", Run("wait 0.3"));
    }

    [Fact]
    public void SpawnGestureWaitsOutTheCooldownAndAPartingOfTheHands()
    {
        Ready();
        Assert.Contains("Spawned", Run("hands 0.05", "wait 0.6"));
        // Right after a spawn, a 0.1 s parting and a 1.5 s hold give nothing, while a 0.5 s
        // parting and a fresh 0.6 s hold spawn again.
        Assert.DoesNotContain("Spawned", Run("hands 0.3", "wait 0.1", "hands 0.05", "wait 1.5"));
        Assert.Contains("Spawned", Run("hands 0.3", "wait 0.5", "hands 0.05", "wait 0.6"));
    }

    [Fact]
    public void NetworkedSpawnGoesThroughTheServerWithEffectFromGameplay()
    {
        Ready();
        NetworkInfo.HasServer = true;
        // With a server, the spawn goes through NetworkAssetSpawner, whose stub prints its line
        // before the local spawn.
        Assert.Contains("Network spawn (effect True, source Gameplay):\nSpawned a.b.c", Run("hands 0.05", "wait 0.6"));
    }

    [Fact]
    public void LevelLoadResetsTheHoldAndTheCooldown()
    {
        Ready();
        // The 0.4 s hold from before the level load does not carry over, since only 0.3 s more
        // gives nothing and 0.6 s in all spawns; a load just after a spawn also allows another
        // spawn at once.
        Assert.DoesNotContain("Spawned", Run("hands 0.05", "wait 0.4", "level Hub", "hands 0.05", "wait 0.3"));
        Assert.Contains("Spawned", Run("wait 0.3"));
        Assert.Contains("Spawned", Run("level Hub", "hands 0.05", "wait 0.6"));
    }

    [Fact]
    public void SavedItemAndHoldDurationComeBackOnTheNextStart()
    {
        Ready();
        Type savedItem = NextStart();
        Assert.Equal("a.b.c", savedItem.GetProperty("Barcode").GetValue(null));
        Assert.Equal(0.5f, savedItem.GetProperty("HoldDuration").GetValue(null));
        File.WriteAllText(Preferences, "[QuickItem]\nSavedBarcode = \"  \"\n");
        // A barcode made only of spaces is read back as null.
        Assert.Null(NextStart().GetProperty("Barcode").GetValue(null));
    }
}
