/*
 * Turns a target into the serialized selector string for a command. BuildFromTarget picks one key
 * from target.Type, adds one value for it to a fresh BoxCommand and returns that command's
 * GetString result. For example, TargetTypes.All gives "s99=19" and Tapping gives "s2001=4". A
 * type with no case leaves the command empty and returns an empty string.
 */
using System.Globalization;

namespace JaldaLin
{
    public static class BoxCommandFactory
    {
        /// <summary>
        /// The values from 4 to 13 are written under key 2001 to choose the target mode; G_U1234 is
        /// written under key 99 for TargetTypes.All.
        /// </summary>
        private const int TARGETSELECT_TAP = 4;
        private const int REMOTE_FRESET_SETTINGS_CRMX_7 = 7;
        private const int REMOTE_FRESET_SETTINGS_8 = 8;
        private const int REMOTE_FRESET_CRMX_9 = 9;
        private const int REMOTE_FRESET_BLUETOOTH_10 = 10;
        private const int REMOTE_FRESET_BT_CRMX_11 = 11;
        private const int REMOTE_FRESET_BT_SETTINGS_12 = 12;
        private const int REMOTE_FRESET_BT_SETTINGS_CRMX_13 = 13;
        private const int G_U1234 = 19;

        public static string BuildFromTarget(this ITarget target)
        {
            var cmd = new BoxCommand();

            switch (target.Type)
            {
                case TargetTypes.All:
                    cmd.AddParam(99, G_U1234);
                    break;
                case TargetTypes.Tapping:
                    cmd.AddParam(2001, TARGETSELECT_TAP);
                    break;
                case TargetTypes.TappingWithInfo:
                    // Writes two hex digits of TappingControl, then a literal "00", then the info
                    // text, so a TappingControl of 5 gives "0500" followed by the info. AddParam
                    // escapes spaces and '?' in the info.
                    cmd.AddParam(612, $"{target.TappingControl:X2}{0:X2}" + target.TappingInfoString);
                    break;
                case TargetTypes.RemoteFactoryResetSettingsCrmx_7:
                    cmd.AddParam(2001, REMOTE_FRESET_SETTINGS_CRMX_7);
                    break;
                case TargetTypes.RemoteFactoryResetSettings_8:
                    cmd.AddParam(2001, REMOTE_FRESET_SETTINGS_8);
                    break;
                case TargetTypes.RemoteFactoryResetCrmx_9:
                    cmd.AddParam(2001, REMOTE_FRESET_CRMX_9);
                    break;
                case TargetTypes.RemoteFactoryResetBluetooth_10:
                    cmd.AddParam(2001, REMOTE_FRESET_BLUETOOTH_10);
                    break;
                case TargetTypes.RemoteFactoryResetBluetoothCrmx_11:
                    cmd.AddParam(2001, REMOTE_FRESET_BT_CRMX_11);
                    break;
                case TargetTypes.RemoteFactoryResetBluetoothSettings_12:
                    cmd.AddParam(2001, REMOTE_FRESET_BT_SETTINGS_12);
                    break;
                case TargetTypes.RemoteFactoryResetBluetoothSetttingsCrmx_13:
                    cmd.AddParam(2001, REMOTE_FRESET_BT_SETTINGS_CRMX_13);
                    break;
                case TargetTypes.Set:
                    cmd.AddParam(88, target.SetAddress);
                    break;
                // The eight multi-set slots map to consecutive keys 620 to 627, each carrying
                // SetMask.
                case TargetTypes.MultiSet1:
                    cmd.AddParam(620, target.SetMask);
                    break;
                case TargetTypes.MultiSet2:
                    cmd.AddParam(621, target.SetMask);
                    break;
                case TargetTypes.MultiSet3:
                    cmd.AddParam(622, target.SetMask);
                    break;
                case TargetTypes.MultiSet4:
                    cmd.AddParam(623, target.SetMask);
                    break;
                case TargetTypes.MultiSet5:
                    cmd.AddParam(624, target.SetMask);
                    break;
                case TargetTypes.MultiSet6:
                    cmd.AddParam(625, target.SetMask);
                    break;
                case TargetTypes.MultiSet7:
                    cmd.AddParam(626, target.SetMask);
                    break;
                case TargetTypes.MultiSet8:
                    cmd.AddParam(627, target.SetMask);
                    break;
                case TargetTypes.Product:
                    cmd.AddParam(84, target.ProdId);
                    break;
                // The UUID goes under key 507 when IsSpecialUuid is set and under 505 otherwise.
                // It is formatted with X8: upper-case hex, at least eight digits.
                case TargetTypes.Uuid:
                    cmd.AddParam(target.IsSpecialUuid ? 507 : 505,
                        string.Format(new CultureInfo("en-US"), $"{target.LightUuid:X8}"));
                    break;
            }

            return cmd.GetString();
        }
    }
}
