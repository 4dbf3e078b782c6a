/*
 * Spawns the saved item when both hands stay within 0.12 units of each other for the configured
 * hold duration. OnUpdate must run each frame: it adds frame time while the hands are close, fires
 * once per continuous hold, then starts a 2-second cooldown during which hand distance is ignored.
 * The item appears half a unit ahead of the left hand along the head's level facing, spawned
 * through LabFusion when it is loaded and a server exists, and locally otherwise.
 */
using BoneLib;
using LabFusion.Entities;
using LabFusion.Marrow.Pool;
using LabFusion.Network;
using LabFusion.RPC;
using Il2CppSLZ.Marrow.Warehouse;
using UnityEngine;

namespace QuickItem
{
    public static class SpawnTrigger
    {
        private const float TriggerDistance = 0.12f;
        private const float SpawnDistance = 0.5f;
        private const float SpawnCooldown = 2.0f;

        private static float _holdTimer;
        private static float _cooldownTimer;
        /// <summary>
        /// Blocks repeat spawns while the same hold continues; only moving the hands apart clears
        /// it.
        /// </summary>
        private static bool _wasTriggered;

        public static void Reset()
        {
            _holdTimer = 0f;
            _cooldownTimer = 0f;
            _wasTriggered = false;
        }

        public static void OnUpdate()
        {
            if (!Player.HandsExist)
                return;
            if (!SavedItem.HasItem)
                return;
            // During cooldown the hold state is frozen, so hands still together afterwards keep
            // counting but cannot spawn again until they are separated, because _wasTriggered is
            // still true.
            if (_cooldownTimer > 0f)
            {
                _cooldownTimer -= Time.deltaTime;
                return;
            }

            float dist = Vector3.Distance(
                Player.LeftHand.transform.position,
                Player.RightHand.transform.position
            );

            if (dist <= TriggerDistance)
            {
                _holdTimer += Time.deltaTime;

                // Example: with HoldDuration 3 at 60 frames per second, about 180 consecutive
                // close frames reach the threshold.
                if (!_wasTriggered && _holdTimer >= SavedItem.HoldDuration)
                {
                    _wasTriggered = true;
                    SpawnSavedItem();
                }
            }
            else
            {
                _holdTimer = 0f;
                _wasTriggered = false;
            }
        }

        private static void SpawnSavedItem()
        {
            // Setting the cooldown first means it is in force even if the spawn call that follows
            // throws.
            _cooldownTimer = SpawnCooldown;

            string barcode = SavedItem.Barcode;
            Vector3 position = GetSpawnPosition();
            Quaternion rotation = Quaternion.identity;

            // Short-circuiting means NetworkInfo is never read when LabFusion was not detected.
            if (QuickItemMod.FusionLoaded && NetworkInfo.HasServer)
                SpawnNetworked(barcode, position, rotation);
            else
                SpawnLocal(barcode, position, rotation);
        }

        private static Vector3 GetSpawnPosition()
        {
            Vector3 center = Player.LeftHand.transform.position;
            Vector3 forward = Player.Head.forward;
            // Flattening keeps the offset horizontal when looking up or down; looking straight up
            // or down leaves a zero vector after Normalize, so the item spawns at the left hand.
            forward.y = 0f;
            forward.Normalize();
            return center + forward * SpawnDistance;
        }

        private static void SpawnNetworked(string barcode, Vector3 position, Quaternion rotation)
        {
            // Create a spawnable from the barcode via SpawnableCrateReference
            var crateRef = new SpawnableCrateReference(barcode);
            var spawnable = LocalAssetSpawner.CreateSpawnable(crateRef);

            var request = new NetworkAssetSpawner.SpawnRequestInfo
            {
                Spawnable = spawnable,
                Position = position,
                Rotation = rotation,
                SpawnEffect = true,
                SpawnSource = EntitySource.Gameplay
            };

            NetworkAssetSpawner.Spawn(request);
        }

        private static void SpawnLocal(string barcode, Vector3 position, Quaternion rotation)
        {
            var crateRef = new SpawnableCrateReference(barcode);
            var spawnable = LocalAssetSpawner.CreateSpawnable(crateRef);
            LocalAssetSpawner.Spawn(spawnable, position, rotation, onSpawned: null);
        }
    }
}
