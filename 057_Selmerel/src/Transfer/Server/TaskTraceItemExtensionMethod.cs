/*
 * Adds license notices to a job's trace as standard job information: first a trial message or a
 * record-limit message, then separate notices for non-production and OEM licenses.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Server
{
    public static class TaskTraceItemExtensionMethod
    {
        public static void AddLicenseWarning(this TraceHelper helper, ILicenseManager licenseManager)
        {
            // A restricted trial always reports its record limit; any other license reports it
            // only when the limit is not -1.
            if (licenseManager.Status == LicenseStatus.RestrictedTrial)
            {
                var records = licenseManager.MaxNumberOfRecordsAllowed;
                helper.Add(String.Format(Localizable.Messages.ThisIsATrialVersionAndIsLimitedToP0RecordsPerTransfer.Text, records), TraceSeverity.Standard, TraceEvent.JobInformation);
            }
            else
            {
                if (licenseManager.MaxNumberOfRecordsAllowed != -1)
                {
                    helper.Add(
                        string.Format(Localizable.Messages.LimitedToP0RecordsPerTransfer.Text,
                            licenseManager.MaxNumberOfRecordsAllowed),
                        TraceSeverity.Standard,
                        TraceEvent.JobInformation
                    );
                }
            }

            // This check and the OEM check are independent of the branch above, so one license can
            // add up to three lines, for example a non-production OEM license with a limit of 500.
            if (licenseManager.IsNonProduction)
            {
                helper.Add(
                    Localizable.Messages.ThisIsANONPRODUCTIONServerAndIsNotToBeUsedInAProductionEnvironment.Text,
                    TraceSeverity.Standard,
                    TraceEvent.JobInformation
                );
            }

            if (licenseManager.IsOem)
            {
                // The OEM notice is the license's own restriction text rather than a localized
                // message.
                helper.Add(
                    licenseManager.CurrentLicensingInfo.RestrictionText,
                    TraceSeverity.Standard,
                    TraceEvent.JobInformation
                );
            }
        }
    }
}
