/*
 * Builds a feature group that adds ModuleRegression, the CommandTestServer command and three more
 * modules to the inherited LicensedItems lists. It also adds lookup, destination, connection and
 * Dm-prefixed features. The first four entries are the same as ModulePremium's.
 */
namespace Selmerel.Packaging
{
    internal class ModuleQA : PackageFeatureGroupBase
    {
        public ModuleQA()
        {
            // mandetory modules
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleRegression);

            //features
            LicensedItems.Features.Add(BuildInLicenseItems.OLEDB);
            LicensedItems.Features.Add(BuildInLicenseItems.Sqlite);


            LicensedItems.Commands.Add(BuildInLicenseItems.CommandTestServer);
            LicensedItems.Features.Add(BuildInLicenseItems.DBTableCDC);
            LicensedItems.Features.Add(BuildInLicenseItems.DBLookup2);
            LicensedItems.Features.Add(BuildInLicenseItems.PowerBIDest);
            LicensedItems.Features.Add(BuildInLicenseItems.SharedWebConnection);

            LicensedItems.Modules.Add("ModuleDatamodel");
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleVirtualDataModel);
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleLoadSettings);

            // The six Dm entries are added by no other module group in these files.
            LicensedItems.Features.Add(BuildInLicenseItems.DmTable);
            LicensedItems.Features.Add(BuildInLicenseItems.DmDate);
            LicensedItems.Features.Add(BuildInLicenseItems.DmTime);
            LicensedItems.Features.Add(BuildInLicenseItems.DmFact);
            LicensedItems.Features.Add(BuildInLicenseItems.DmDimension);
            LicensedItems.Features.Add(BuildInLicenseItems.DmAggregate);

            LicensedItems.Features.Add(BuildInLicenseItems.Tableau);
        }
    }
}
