/*
 * Builds the unlock label texts for the offline and online registration screens from
 * JaldaLinContext.ApplicationName. As static field initializers they are computed once, before
 * first use, so a later change to the name does not reach them.
 */
using Selmerel.Core;
using Selmerel.IDE;

namespace Selmerel.LicensingUI.Registration
{
    internal class LicenseStringConstants
    {
        public static string LabelActivateText = $"Unlock {JaldaLinContext.ApplicationName}";
        public static string LabelActivateDescriptionText = $"Unlock {JaldaLinContext.ApplicationName} using a Product Key. For more information please contact support@vendor.example";

        public static string LableUnlockOnlineText = "Unlock " + JaldaLinContext.ApplicationName + " Online";
        public static string OnlineRegisterUsingAccountText = $"Unlock {JaldaLinContext.ApplicationName} online using a registered account. For more information please contact support@vendor.example";
    }
}
