/*
 * Constructs a feature group that adds ModuleRegression and the CommandTestServer command. It also
 * adds a short set of features: OLEDB, Sqlite, EDI entries, DBTableCDC and two submission entries.
 * Its first four entries match ModuleQA's, and the two groups diverge after the command.
 */
namespace Selmerel.Packaging
{
    internal class ModulePremium : PackageFeatureGroupBase
    {
        public ModulePremium()
        {
            // mandetory modules
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleRegression);

            //features
            LicensedItems.Features.Add(BuildInLicenseItems.OLEDB);
            LicensedItems.Features.Add(BuildInLicenseItems.Sqlite);


            LicensedItems.Commands.Add(BuildInLicenseItems.CommandTestServer);
            // These are ModuleEDIConnect's EDI entries minus AS2Task.
            LicensedItems.Features.Add(BuildInLicenseItems.EdiBuilder);
            LicensedItems.Features.Add(BuildInLicenseItems.EdiDestinationFile);
            LicensedItems.Features.Add(BuildInLicenseItems.EDIParser);
            LicensedItems.Features.Add(BuildInLicenseItems.EDISourceFile);
            LicensedItems.Features.Add(BuildInLicenseItems.RunEdiAck);
            LicensedItems.Features.Add(BuildInLicenseItems.DBTableCDC);

            LicensedItems.Features.Add(BuildInLicenseItems.UpdateSubmission);
            LicensedItems.Features.Add(BuildInLicenseItems.SubmissionDest);
        }
    }
}
