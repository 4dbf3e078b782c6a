/*
 * Registers the mod with MelonLoader and ties the other parts together. On startup it loads the
 * persisted settings, records whether a melon named LabFusion is registered, hooks level loads and
 * builds a BoneMenu page. The menu buttons save the right-hand item into SavedItem, clear it, or
 * change the hold duration, and each change re-renders the saved-item label. Every frame is
 * forwarded to SpawnTrigger, which reads SavedItem and the FusionLoaded flag set here.
 */
using BoneLib;
using BoneLib.BoneMenu;
using BoneLib.Notifications;
using MelonLoader;
using UnityEngine;

[assembly: MelonInfo(typeof(QuickItem.QuickItemMod), "QuickItem", "1.0.0", null)]

namespace QuickItem
{
    public class QuickItemMod : MelonMod
    {
        public static QuickItemMod Instance { get; private set; }
        public static bool FusionLoaded { get; private set; }

        private static FunctionElement _savedItemLabel;

        public override void OnInitializeMelon()
        {
            Instance = this;
            // Load runs before SetupMenu so the label and the slider are built from the stored
            // values rather than the defaults.
            SavedItem.Load();

            // FusionLoaded stays false unless a registered melon's name matches exactly;
            // SpawnTrigger checks it before it reads any LabFusion network state.
            foreach (var melon in RegisteredMelons)
            {
                if (melon.Info.Name == "LabFusion")
                {
                    FusionLoaded = true;
                    LoggerInstance.Msg("LabFusion detected - networked spawning enabled.");
                    break;
                }
            }

            Hooking.OnLevelLoaded += OnLevelLoaded;
            SetupMenu();
            LoggerInstance.Msg("QuickItem loaded!");
        }

        /// <summary>
        /// Resetting on every level load keeps a partial hold or a running cooldown from carrying
        /// into the next level.
        /// </summary>
        private static void OnLevelLoaded(LevelInfo _)
        {
            SpawnTrigger.Reset();
        }

        private static void SetupMenu()
        {
            var page = Page.Root.CreatePage("QuickItem", Color.cyan);

            // The label is itself a button that re-reads the display name, since GetDisplayName
            // shows the raw barcode until the asset warehouse is ready and the crate title
            // afterwards.
            _savedItemLabel = page.CreateFunction(
                "Saved: " + SavedItem.GetDisplayName(),
                Color.white,
                RefreshLabel
            );

            page.CreateFunction("Save Held Item", Color.green, SaveHeldItem);
            page.CreateFunction("Clear Saved Item", Color.red, ClearSavedItem);
            // The slider starts at the stored duration and steps by 0.5 between 0.5 and 10
            // seconds; each change is written straight to the preferences file.
            page.CreateFloat("Hold Duration (s)", Color.yellow,
                SavedItem.HoldDuration, 0.5f, 0.5f, 10f,
                (float seconds) => SavedItem.SetHoldDuration(seconds));
        }

        private static void RefreshLabel()
        {
            if (_savedItemLabel != null)
                _savedItemLabel.ElementName = "Saved: " + SavedItem.GetDisplayName();
        }

        private static void SaveHeldItem()
        {
            string barcode = ItemReader.GetRightHandBarcode();
            // Null covers missing hands, an empty right hand, or a held object with no poolee or
            // crate; the saved item is left unchanged then.
            if (barcode == null)
            {
                Notifier.Send(new Notification
                {
                    Title = new NotificationText { Text = "QuickItem" },
                    Message = new NotificationText { Text = "Hold an item in your right hand first!" },
                    Type = NotificationType.Warning,
                    ShowTitleOnPopup = true,
                    PopupLength = 2f
                });
                return;
            }

            SavedItem.Set(barcode);
            RefreshLabel();
            Notifier.Send(new Notification
            {
                Title = new NotificationText { Text = "QuickItem" },
                Message = new NotificationText { Text = "Saved: " + SavedItem.GetDisplayName() },
                Type = NotificationType.Success,
                ShowTitleOnPopup = true,
                PopupLength = 2.5f
            });
        }

        private static void ClearSavedItem()
        {
            SavedItem.Clear();
            RefreshLabel();
            Notifier.Send(new Notification
            {
                Title = new NotificationText { Text = "QuickItem" },
                Message = new NotificationText { Text = "Saved item cleared." },
                Type = NotificationType.Information,
                ShowTitleOnPopup = true,
                PopupLength = 2f
            });
        }

        public override void OnUpdate()
        {
            SpawnTrigger.OnUpdate();
        }
    }
}
