/*
 * Adds four modules, two commands and a set of model, subflow, parser, database and web-service
 * features to the inherited LicensedItems lists when an instance is built. It adds no
 * ModuleDataflow, ModuleWorkflow or ModuleScheduler entry. The lists are fixed in code and
 * identical for every instance.
 */
namespace Selmerel.Packaging
{
    internal class ModuleProfessional : PackageFeatureGroupBase
    {
        public ModuleProfessional()
        {
            // mandetory modules
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleDataModel);
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleSubflow);
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleSharedAction);
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleProject);

            // Command features
            LicensedItems.Commands.Add(BuildInLicenseItems.CommandDataQualityMode);
            LicensedItems.Commands.Add(BuildInLicenseItems.CommandChangeLicense);

            // features
            LicensedItems.Features.Add(BuildInLicenseItems.SharedConnection);
            LicensedItems.Features.Add(BuildInLicenseItems.DataModelSource);
            LicensedItems.Features.Add(BuildInLicenseItems.VirtualDatabaseSource);            
            LicensedItems.Features.Add(BuildInLicenseItems.SCD);
            LicensedItems.Features.Add(BuildInLicenseItems.Diff);
            LicensedItems.Features.Add(BuildInLicenseItems.CdcHash);
            LicensedItems.Features.Add(BuildInLicenseItems.SubFlow);
            LicensedItems.Features.Add(BuildInLicenseItems.SubFlowInput);
            LicensedItems.Features.Add(BuildInLicenseItems.SubFlowOutput);
            // DelimitedParser through FixedParser are entries that no other module group in these
            // files adds.
            LicensedItems.Features.Add(BuildInLicenseItems.DelimitedParser);
            LicensedItems.Features.Add(BuildInLicenseItems.FixedLengthParser);
            LicensedItems.Features.Add(BuildInLicenseItems.XmlParser);
            LicensedItems.Features.Add(BuildInLicenseItems.FixedParser);
            // DB2 to BulkInsertSupported repeat the block that ModuleEDIConnect and
            // ModuleReportMinerEnterprise add, with OLEDB placed in the middle here as well.
            LicensedItems.Features.Add(BuildInLicenseItems.DB2);
            LicensedItems.Features.Add(BuildInLicenseItems.DB2IBM);
            LicensedItems.Features.Add(BuildInLicenseItems.OLEDB);
            LicensedItems.Features.Add(BuildInLicenseItems.Oracle);
            LicensedItems.Features.Add(BuildInLicenseItems.Sybase);
            LicensedItems.Features.Add(BuildInLicenseItems.BulkInsertSupported);

            LicensedItems.Features.Add(BuildInLicenseItems.WebServiceTransformation);
            LicensedItems.Features.Add(BuildInLicenseItems.RestWebService);
            LicensedItems.Features.Add(BuildInLicenseItems.CustomAssemblies);
            LicensedItems.Features.Add(BuildInLicenseItems.Tableau);
            LicensedItems.Features.Add(BuildInLicenseItems.TreeNodeQuery);
            LicensedItems.Features.Add(BuildInLicenseItems.ScopedTransformationPassthru);
        }
    }
}
