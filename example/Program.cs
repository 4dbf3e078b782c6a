// The host for QuickItem: plays the mod loader and the game, with commands read on standard input (see the README).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using BoneLib;
using BoneLib.BoneMenu;
using Il2CppSLZ.Marrow.Warehouse;
using LabFusion.Marrow.Pool;
using LabFusion.Network;
using MelonLoader;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        // Any "--fusion" argument registers a LabFusion melon and sets the server flag before the
        // mod initializes, so the mod finds both when it starts.
        Start(args.Contains("--fusion"));
        // Each input line is one command, and the end of input ends the host.
        for (string line; (line = Console.ReadLine()) != null;)
            Execute(line);
    }

    // Finds the mod through its assembly's MelonInfo attribute, registers and initializes it.
    public static void Start(bool fusion)
    {
        var info = Assembly.Load("QuickItem").GetCustomAttribute<MelonInfoAttribute>();
        var mod = (MelonMod)Activator.CreateInstance(info.SystemType);
        // Info is set before the mod is initialized because LoggerInstance builds its logger from
        // Info.Name.
        mod.Info = info;
        MelonMod.RegisteredMelons.Add(mod);
        if (fusion)
        {
            // This melon has no type and stands only for the other mod's name in RegisteredMelons,
            // but "wait" still calls its empty OnUpdate.
            MelonMod.RegisteredMelons.Add(new MelonMod { Info = new MelonInfoAttribute(null, "LabFusion", null, null) });
            NetworkInfo.HasServer = true;
        }
        mod.OnInitializeMelon();
    }

    public static void Execute(string line)
    {
        // Splitting at the first space only gives the command word and everything after it, so
        // names may hold spaces; a bare word such as "grab" leaves rest null.
        string[] words = line.Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "crate":
                // The barcode is the first word and the title is all that follows, so "crate a.b.c
                // Torch" gives barcode a.b.c and title Torch.
                string[] crate = rest.Split(' ', 2);
                AssetWarehouse.Instance.AddCrate(new SpawnableCrate { Barcode = new Barcode(crate[0]), Title = crate[1] });
                AssetWarehouse.ready = true;
                break;
            case "level":
                // Each level gets fresh hands, with the left hand at (0, 1, 0) and the right hand
                // 0.6 along x from it, and a head facing +z, all before the level-loaded event is
                // raised.
                Player.LeftHand = new Hand();
                Player.RightHand = new Hand();
                Player.LeftHand.transform.position = new Vector3(0f, 1f, 0f);
                Execute("hands 0.6");
                Player.Head = new Transform { forward = new Vector3(0f, 0f, 1f) };
                Hooking.LevelLoaded(new LevelInfo(rest));
                break;
            case "grab":
                // The hand holds a child part of a newly spawned item, or nothing.
                GameObject held = rest == null ? null : new GameObject();
                if (held != null)
                    LocalAssetSpawner.Spawn(LocalAssetSpawner.CreateSpawnable(new SpawnableCrateReference(rest)),
                        Player.RightHand.transform.position, Quaternion.identity, poolee => held.transform.parent = poolee.gameObject.transform);
                Player.RightHand.m_CurrentAttachedGO = held;
                break;
            case "hands":
                // "hands 0.05" puts the right hand at (0.05, 1, 0), which is 0.05 from the left
                // hand.
                Player.RightHand.transform.position = Player.LeftHand.transform.position + new Vector3(Number(rest), 0f, 0f);
                break;
            case "look":
                float[] v = rest.Split(' ').Select(Number).ToArray();
                Player.Head.forward = new Vector3(v[0], v[1], v[2]);
                break;
            case "press":
                ((FunctionElement)Find(rest)).Press();
                break;
            case "up":
            case "down":
                ((FloatElement)Find(rest)).Step(words[0] == "up" ? 1 : -1);
                break;
            case "wait":
                Time.deltaTime = 1f / 60f;
                // Frames run at 60 per second, so "wait 0.6" runs 36 frames, and each frame calls
                // OnUpdate on every registered melon.
                for (int frame = (int)Math.Round(Number(rest) * 60); frame > 0; frame--)
                    foreach (MelonMod melon in MelonMod.RegisteredMelons)
                        melon.OnUpdate();
                break;
            case "menu":
                foreach (Element element in Menu().Elements)
                    Console.WriteLine(element is FloatElement slider ? slider.ElementName + ": " + slider.Value.ToString(CultureInfo.InvariantCulture) : element.ElementName);
                break;
        }
    }

    /// <summary>
    /// Invariant culture makes '.' the decimal point whatever the system locale is.
    /// </summary>
    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>
    /// If the root holds several pages named QuickItem, the last one added is used.
    /// </summary>
    private static Page Menu() => Page.Root.Elements.OfType<Page>().Last(page => page.ElementName == "QuickItem");

    private static Element Find(string name) => Menu().Elements.First(element => element.ElementName.StartsWith(name));
}
