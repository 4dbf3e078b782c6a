// Stand-in for the game's Marrow assemblies (Il2CppSLZ.Marrow): not the game, only the members QuickItem and its host use.
using System.Collections.Generic;
using UnityEngine;

namespace Il2CppSLZ.Marrow.Warehouse
{
    public class Barcode
    {
        public Barcode(string id) => ID = id;

        public string ID { get; }
    }

    public class Scannable
    {
        public Barcode Barcode { get; set; }
    }

    public class SpawnableCrate : Scannable
    {
        public string Title { get; set; }
    }

    public class SpawnableCrateReference
    {
        public SpawnableCrateReference(string barcode) => Barcode = new Barcode(barcode);

        public Barcode Barcode { get; }
    }

    public class AssetWarehouse
    {
        private readonly Dictionary<string, Scannable> _crates = new Dictionary<string, Scannable>();

        public static AssetWarehouse Instance { get; } = new AssetWarehouse();
        // Set by the host once the game's crates are loaded.
        public static bool ready;

        public void AddCrate(Scannable crate) => _crates[crate.Barcode.ID] = crate;

        public bool TryGetCrate<T>(Barcode barcode, out T crate) where T : Scannable
        {
            _crates.TryGetValue(barcode.ID, out Scannable found);
            crate = found as T;
            return crate != null;
        }
    }
}

namespace Il2CppSLZ.Marrow.Pool
{
    /// <summary>
    /// This stub derives straight from Component, whereas the game's Poolee is a MonoBehaviour.
    /// </summary>
    public class Poolee : Component
    {
        public Warehouse.SpawnableCrate SpawnableCrate { get; set; }
    }
}

namespace Il2CppSLZ.Marrow.Data
{
    public class Spawnable
    {
        public Warehouse.SpawnableCrateReference crateRef;
    }
}
