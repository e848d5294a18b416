/*
 * Wraps the permission service with platform shortcuts and an optional alert when a permission is
 * missing.
 */
using System;
using System.Threading.Tasks;

namespace JaldaLin
{
    public static class PermissionChecker
    {
        public static async Task<bool> Check(SelmerelPermission selmerelPermission, bool feedback)
        {
            try
            {
                // Windows counts as granted without asking the service.
                if (SystemInfo.Current.IsWindows) return true;
                var result = await SelmerelContainer.Current.Resolve<ISelmerelPermissionService>()
                    .CheckPermission(selmerelPermission, true);
                if (result) return true;
            }
            catch (Exception)
            {
                // An exception from the service counts as not granted and falls through to the
                // feedback step.
                System.Diagnostics.Debugger.Break();
            }

            // feedback only decides whether the user sees the alert; the result is false either
            // way.
            if (feedback)
            { 
                await ReportPermissionNotGranted(selmerelPermission);
            }
            return false;
        }

        public static async Task ReportPermissionNotGranted(SelmerelPermission selmerelPermission)
        {
            var msg = Localization.Format(Localization.Current.todo_required_permission_not_granted, selmerelPermission.ToString());
            await SelmerelNavigation.Current.DisplayAlert(msg);
        }

        /// <summary>
        /// Only Android asks: other platforms report storage as granted without calling the
        /// service, and a refusal on Android always shows the alert.
        /// </summary>
        public static Task<bool> CheckStoragePermission() =>
            !SystemInfo.Current.IsAndroid
                ? Task.FromResult(true)
                : Check(SelmerelPermission.Storage, true);
    }
}
