// Stand-in for the LabFusion multiplayer mod: not the mod and no server, only the members QuickItem and its host use.
using System;
using Il2CppSLZ.Marrow.Data;
using Il2CppSLZ.Marrow.Pool;
using Il2CppSLZ.Marrow.Warehouse;
using UnityEngine;

namespace LabFusion.Network
{
    public static class NetworkInfo
    {
        // Set by the host while a server runs.
        public static bool HasServer;
    }
}

namespace LabFusion.Entities
{
    public enum EntitySource { Gameplay }
}

namespace LabFusion.Marrow.Pool
{
    public static class LocalAssetSpawner
    {
        public static Spawnable CreateSpawnable(SpawnableCrateReference crateRef) => new Spawnable { crateRef = crateRef };

        public static void Spawn(Spawnable spawnable, Vector3 position, Quaternion rotation, Action<Poolee> onSpawned)
        {
            string barcode = spawnable.crateRef.Barcode.ID;
            if (!AssetWarehouse.Instance.TryGetCrate(spawnable.crateRef.Barcode, out SpawnableCrate crate))
            {
                Console.WriteLine($"No crate {barcode}: nothing spawned");
                return;
            }
            var item = new GameObject();
            item.transform.position = position;
            Poolee poolee = item.AddComponent<Poolee>();
            poolee.SpawnableCrate = crate;
            Console.WriteLine($"Spawned {barcode} ({crate.Title}) at {position}");
            onSpawned?.Invoke(poolee);
        }
    }
}

namespace LabFusion.RPC
{
    public static class NetworkAssetSpawner
    {
        public struct SpawnRequestInfo
        {
            public Spawnable Spawnable;
            public Vector3 Position;
            public Quaternion Rotation;
            public bool SpawnEffect;
            public LabFusion.Entities.EntitySource SpawnSource;
        }

        // The server's synced spawn: spawns as a local spawn would, over no network.
        public static void Spawn(SpawnRequestInfo info)
        {
            Console.WriteLine($"Network spawn (effect {info.SpawnEffect}, source {info.SpawnSource}):");
            Marrow.Pool.LocalAssetSpawner.Spawn(info.Spawnable, info.Position, info.Rotation, null);
        }
    }
}
