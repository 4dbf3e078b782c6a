using BoneLib;
using Il2CppSLZ.Marrow.Pool;
using Il2CppSLZ.Marrow.Warehouse;
using UnityEngine;

namespace QuickItem
{
    public static class ItemReader
    {
        /// <summary>
        /// Returns the barcode of the item currently held in the right hand, or null if empty.
        /// </summary>
        public static string GetRightHandBarcode()
        {
            if (!Player.HandsExist)
                return null;

            // Null when the right hand holds nothing.
            GameObject attached = Player.RightHand.m_CurrentAttachedGO;
            if (attached == null)
                return null;

            // The held object might be a child transform of the poolee
            Poolee poolee = attached.GetComponentInParent<Poolee>();
            // Objects not spawned through the pool have no poolee and cannot be saved.
            if (poolee == null)
                return null;

            SpawnableCrate crate = poolee.SpawnableCrate;
            if (crate == null)
                return null;

            return crate.Barcode.ID;
        }
    }
}
