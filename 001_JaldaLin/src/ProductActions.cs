/*
 * Starts, stops and reboots light firmware updates from the product UI. A start maps the action
 * number to an update type and version. A bridge then goes to a confirmed upload. A light goes
 * through warning prompts that decide the overwrite choice, and its task is then scheduled
 * according to the current update mode. Stop and reboot each ask for confirmation and then act on
 * the shared firmware broadcaster. Starts through actions 1 to 3, stops and reboots are each
 * tracked as events.
 */
using System.Diagnostics;

namespace JaldaLin
{
    public static class ProductActions
    {
        public static void DoStartAction(ProductInfo info, int action)
        {
            if (!info.CanStartAction())
            {
                return;
            }

            FirmwareUpdateTypes type = FirmwareUpdateTypes.Latest;
            FirmwareVersion version = null;
            // Action 1 picks the latest version, 2 the last and 3 the custom one; each is tracked
            // before the shared start path.
            switch (action)
            {
                case 1:
                    type = FirmwareUpdateTypes.Latest;
                    version = info.Latest;
                    Tiamat.Track(Tiamat.Events.LightUpdate_Start_Latest);
                    break;
                case 2:
                    type = FirmwareUpdateTypes.Last;
                    version = info.Last;
                    Tiamat.Track(Tiamat.Events.LightUpdate_Start_Last);
                    break;
                case 3:
                    type = FirmwareUpdateTypes.Custom;
                    version = info.Custom;
                    Tiamat.Track(Tiamat.Events.LightUpdate_Start_Custom);
                    break;
                default:
                    Debugger.Break();
                    break;
            }

            DoStartAction(info, version, type);
        }

        private static void DoStartAction(ProductInfo info, FirmwareVersion version, FirmwareUpdateTypes type)
        {
            // Bridges take a separate upload path, and the update type only matters for lights.
            if (info.IsBridge)
            {
                DoStartActionForBridge(version);
            }
            else
            {
                DoStartActionForLight(info, version, type);
            }
        }

        private static async void DoStartActionForBridge(FirmwareVersion version)
        {
            // The version's user-facing string goes into the confirmation text. After confirming,
            // navigation returns to the root page before the upload starts.
            string text = Localization.Format(Localization.Current.todo_upload_consequences, version.VersionStringUser);
            if (!await SelmerelNavigation.Current.DisplayConfirmationAlert(text))
            {
                return;
            }

            await SelmerelNavigation.Current.PopToRootAsync();
            await BridgeService.Current.UploadSpecificVersion(version);
        }

        private static async void DoStartActionForLight(ProductInfo info, FirmwareVersion version, FirmwareUpdateTypes type)
        {
            // Starts true and is kept by the Last and Custom paths; only the Latest path may clear
            // it before it is passed to the scheduler.
            bool overwrite = true;

            if (type == FirmwareUpdateTypes.Latest)
            {
                var buildVersion = FirmwareVersion.CreateFromVersionNumber(info.MaxBuildNumber);
                // If MaxBuildNumber, read as a version, compares newer than the chosen version,
                // the user picks between updating only older lights and also downgrading newer
                // ones.
                if (buildVersion.CompareTo(version) > 0)
                {
                    int result = await SelmerelNavigation.Current.CreateAlert()
                        .SetTitle("WARNING!")
                        .SetMessage("SOME LIGHTS HAVE NEWER VERSION.\n\nYOU CAN UPDATE ONLY OLDER VERSIONS OR ALSO DOWNGRADE NEWER VERSIONS\n\nPlease only do this if lights previously worked with the old version.")
                        .AddAccept("Only update")
                        .AddDestruction("Downgrade")
                        .AddCancel()
                        .Display();
                    // A result of -3 ends the action, and any result other than -2 clears
                    // overwrite, so only -2 keeps it true.
                    if (result == -3)
                    {
                        return;
                    }

                    if (result != -2)
                    {
                        overwrite = false;
                    }
                }
                else
                {
                    // With no newer build, overwrite is cleared without asking.
                    overwrite = false;
                }
            }
            else if (type == FirmwareUpdateTypes.Last)
            {
                if (!await SelmerelNavigation.Current.CreateAlert()
                        .SetTitle("WARNING!")
                        .SetMessage("YOU ARE DOWNGRADING TO AN OLDER VERSION (" + version.VersionStringUser + ").\n\nPlease only do this if lights previously worked with the old version.")
                        .DisplayConfirmationOkCancel())
                {
                    return;
                }
            }
            else if (type == FirmwareUpdateTypes.Custom)
            {
                if (!await SelmerelNavigation.Current.CreateAlert()
                    .SetTitle("WARNING!")
                    .SetMessage("YOU ARE CHANGING TO A CUSTOM VERSION (" + version.VersionStringUser + ").\n\nTHIS MAY ALSO DOWNGRADE YOUR LIGHTS IF NEEDED.\n\nPlease only do this if it was confirmed by the Selmerel support.")
                    .DisplayConfirmationOkCancel())
                {
                    return;
                }
            }

            // Auto mode is not handled by this path, so the action stops without scheduling
            // anything.
            var mode = UpdateTools.UpdateMode(FirmwareUpdateMode.Unknown);
            if (mode == FirmwareUpdateMode.Auto)
            {
                Debugger.Break();
                return;
            }

            bool installImmediately = false;
            // In Manual mode, developer mode can ask whether to reboot lights after the update,
            // and the user then confirms the start. A running broadcast is stopped only after that
            // confirmation.
            if (mode == FirmwareUpdateMode.Manual)
            {
                if (SystemInfo.Current.DeveloperMode)
                {
                    installImmediately = await SelmerelNavigation.Current.DisplayConfirmationAlert("DEV: Reboot lights after update?");
                }

                // The prompt text changes when another update is already running, and it names the
                // version to start.
                string text = FirmwareBroadcaster.Current.IsWorking ? "Stop running other update and start this one (" + version.VersionStringUser + ")?" : "Start update (" + version.VersionStringUser + ")?";
                if (!await SelmerelNavigation.Current.DisplayConfirmationAlert(text))
                {
                    return;
                }

                if (FirmwareBroadcaster.Current.IsWorking)
                {
                    FirmwareBroadcaster.Current.Stop();
                }
            }

            // In Batch mode the task is scheduled for editing of the update IDs and the page is
            // popped afterwards.
            bool editingCustomUpdateIds = mode == FirmwareUpdateMode.Batch;
            // Scheduled with the product key, version, overwrite choice, batch flag and reboot
            // choice; the reboot choice can only be true in Manual mode.
            FirmwareBroadcastScheduler.Current.ScheduleNewTask(info.Key, version, overwrite, editingCustomUpdateIds, installImmediately);

            if (mode == FirmwareUpdateMode.Batch)
            {
                await SelmerelNavigation.Current.PopAsync();
            }
        }

        public static async void DoStopAction()
        {
            // Nothing changes if the confirmation is declined.
            if (!await SelmerelNavigation.Current.DisplayConfirmationAlert())
            {
                return;
            }

            // In Auto mode stopping means switching back to Manual mode instead of stopping
            // the broadcaster directly.
            if (UpdateTools.UpdateMode(FirmwareUpdateMode.Unknown) == FirmwareUpdateMode.Auto)
            {
                UpdateTools.UpdateMode(FirmwareUpdateMode.Manual);
            }
            else
            {
                FirmwareBroadcaster.Current.Stop();
            }

            Tiamat.Track(Tiamat.Events.LightUpdate_Stop);
        }

        public static async void DoRebootAction()
        {
            if (!await SelmerelNavigation.Current.DisplayConfirmationAlert())
            {
                return;
            }

            FirmwareBroadcaster.Current.RebootLights();

            // Tracked only after a confirmed reboot request.
            Tiamat.Track(Tiamat.Events.LightUpdate_Reboot);
        }
    }
}
