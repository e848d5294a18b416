/*
 * Restores a deleted target after the user confirms. The target first gets the next free set
 * address. A target with a ProdId above 0 and a set size of 1 is recreated as a solo set on its
 * light; any other target is handed to AddTargetPage. When the solo set's light cannot be found by
 * Uuid, the user is asked to pick one from a selection page, and the first light picked is used.
 */
using System.Diagnostics;

namespace JaldaLin
{
    public static class SetRestorer
    {
        // ------------------------------------------------------------------------
        #region ** restore

        public static async void RestoreDeletedTarget(ITarget deletedTarget)
        {
            // A target that is not marked deleted only triggers a debugger break; the restore
            // continues.
            if (!deletedTarget.IsDeleted)
            {
                Debugger.Break();
            }

            if (!await SelmerelNavigation.Current.DisplayConfirmationAlert())
            {
                return;
            }

            // Done before either restore path, so both paths work with the new address.
            SetHelper.SetNextFreeAddress(deletedTarget);

            if (deletedTarget.ProdId > 0 && deletedTarget.SetSize == 1)
            {
                RestoreSoloSet(deletedTarget);
            }
            else
            {
                RestoreSet(deletedTarget);
            }
        }

        static async void RestoreSoloSet(ITarget target)
        {
            ILight light = DataService.Instance.FindLights(l => l.Uuid.Equals(target.LightUuid)).FirstOrDefault();
            if (light != null)
            {
                RestoreSoloSetForLight(target, light);
                return;
            }

            if (!await SelmerelNavigation.Current.DisplayConfirmationAlert(Localization.Current.targets_restore_lights_not_found_desc))
            {
                return;
            }

            LightSelectionPage2 lightSelectionPage = new LightSelectionPage2(null, false);
            lightSelectionPage.Finished += lights =>
            {
                // The selection page is popped before the restore starts with the first light
                // chosen.
                SelmerelNavigation.Current.PopAsync();
                ILight light = lights.FirstOrDefault();
                RestoreSoloSetForLight(target, light);
            };
            SelmerelNavigation.Current.PushAsync(lightSelectionPage);
        }

        static async void RestoreSoloSetForLight(ITarget deletedTarget, ILight light)
        {
            ITarget target = SetHelper.CreateSoloTarget(light);
            // Commands are sent with the new solo target's address before the data service records
            // the restore. After that, observers are refreshed and a reload message is broadcast.
            await MultiUuidSenderAsync.SendCommands(SetHelper.CreateSoloSetCommands(light, target.SetAddress));
            DataService.Instance.FinalizeDeletedTargetRestore(target, deletedTarget);
            DataService.Instance.RefreshTargetObserver();
            SelmerelMessaging.Current.Send(new Messages.ReloadData());
        }

        static void RestoreSet(ITarget deletedTarget)
        {
            AddTargetPage addTargetPage = new AddTargetPage(deletedTarget);
            SelmerelNavigation.Current.PushAsync(addTargetPage);
        }

        #endregion
        // ------------------------------------------------------------------------
    }
}
