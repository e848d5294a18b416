/*
 * Maps the app's permission values to MAUI platform permissions and checks or requests them
 * through the base class's CheckResult. The two Bluetooth permission classes choose their Android
 * permissions by API level: above 30, the split advertise, scan and connect permissions; at 30 and
 * below, the legacy Bluetooth and BluetoothAdmin ones.
 */
using Android.OS;

using Microsoft.Maui.ApplicationModel;

namespace JaldaLin;

public class BluetoothAdminPermission : Permissions.BasePlatformPermission
{
    public override (string androidPermission, bool isRuntime)[] RequiredPermissions => GetPermissions();

    private static (string androidPermission, bool isRuntime)[] GetPermissions()
    {
        // Above API 30 means from API 31 on: API 31 gets BluetoothAdvertise, while API 30 still
        // gets BluetoothAdmin.
        if ((int)Build.VERSION.SdkInt > 30)
            return new[] { (Android.Manifest.Permission.BluetoothAdvertise, true) };

        return new[] { (Android.Manifest.Permission.BluetoothAdmin, true) };
    }
}

public class BluetoothClientPermission : Permissions.BasePlatformPermission
{
    public override (string androidPermission, bool isRuntime)[] RequiredPermissions => GetPermissions();

    private static (string androidPermission, bool isRuntime)[] GetPermissions()
    {
        if ((int)Build.VERSION.SdkInt > 30)
            return new[] {
                (Android.Manifest.Permission.BluetoothScan, true),
                (Android.Manifest.Permission.BluetoothConnect, true)
            };

        return new[] {
            (Android.Manifest.Permission.Bluetooth, true),
        };
    }
}

class PermissionService : SelmerelPermissionServiceBase
{
    public override async Task<bool> CheckPermission(SelmerelPermission selmerelPermission, bool request)
    {
        // A value without a case leaves this null, and null is passed to CheckResult.
        Permissions.BasePlatformPermission? permissionToCheck = null;

        switch (selmerelPermission)
        {
            case SelmerelPermission.Bluetooth:
                permissionToCheck = new BluetoothClientPermission();
                break;
            case SelmerelPermission.BluetoothAdmin:
                permissionToCheck = new BluetoothAdminPermission();
                break;
            case SelmerelPermission.Location:
                permissionToCheck = new Permissions.LocationWhenInUse();
                break;
            case SelmerelPermission.Storage:
                permissionToCheck = new Permissions.StorageRead();
                break;
        }

        var sdk = (int)Build.VERSION.SdkInt;
        // Storage is granted without a check on API 29 and later: API 33 returns true at once,
        // while API 28 checks or requests StorageRead.
        var missingStoragePermImportant = sdk >= 29;
        if (selmerelPermission == SelmerelPermission.Storage && missingStoragePermImportant)
            return true;

        return await CheckResult(permissionToCheck, request);
    }
}
