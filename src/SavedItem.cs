/*
 * Keeps the saved barcode and hold duration in memory and mirrors each change into a
 * MelonPreferences category, writing the file on every setter. Load must run once at startup to
 * copy the stored values in; before that Barcode is null and HoldDuration is 3 seconds.
 */
using MelonLoader;
using Il2CppSLZ.Marrow.Warehouse;

namespace QuickItem
{
    public static class SavedItem
    {
        private static readonly MelonPreferences_Category _prefs =
            MelonPreferences.CreateCategory("QuickItem");

        /// <summary>
        /// An empty string stands for no item in the file: Clear writes it and Load maps blank or
        /// whitespace values back to null.
        /// </summary>
        private static readonly MelonPreferences_Entry<string> _barcodeEntry =
            _prefs.CreateEntry<string>("SavedBarcode", string.Empty, "Saved Item Barcode");

        private static readonly MelonPreferences_Entry<float> _holdDurationEntry =
            _prefs.CreateEntry<float>("HoldDuration", 3.0f, "Hold Duration (seconds)");

        public static string Barcode { get; private set; }
        public static float HoldDuration { get; private set; } = 3.0f;

        public static void Load()
        {
            string raw = _barcodeEntry.Value;
            Barcode = string.IsNullOrWhiteSpace(raw) ? null : raw;
            HoldDuration = _holdDurationEntry.Value;
        }

        public static void SetHoldDuration(float seconds)
        {
            HoldDuration = seconds;
            _holdDurationEntry.Value = seconds;
            _prefs.SaveToFile(false);
        }

        public static void Set(string barcode)
        {
            Barcode = barcode;
            _barcodeEntry.Value = barcode;
            _prefs.SaveToFile(false);
        }

        public static void Clear()
        {
            Barcode = null;
            _barcodeEntry.Value = string.Empty;
            _prefs.SaveToFile(false);
        }

        /// <summary>
        /// SpawnTrigger skips all hand checks while this is false.
        /// </summary>
        public static bool HasItem => Barcode != null;

        /// <summary>
        /// Returns None with no barcode, the crate title when the warehouse is ready and finds the
        /// crate, and otherwise the barcode string itself.
        /// </summary>
        public static string GetDisplayName()
        {
            if (Barcode == null)
                return "None";

            if (AssetWarehouse.ready)
            {
                var barcode = new Il2CppSLZ.Marrow.Warehouse.Barcode(Barcode);
                if (AssetWarehouse.Instance.TryGetCrate<SpawnableCrate>(barcode, out var crate))
                    return crate.Title;
            }

            return Barcode;
        }
    }
}
