/*
 * Adds seven modules on construction: ModuleSubflow, ModuleSharedAction, ModuleProject, the two
 * workflow modules, ModuleServerManager and ModuleScheduler. It also adds two commands and a list
 * of database, subflow, task and email features. All of these go into the inherited LicensedItems
 * lists. It adds no ModuleDataflow or ModuleDataScraper. Of ModuleReportMiner's features it
 * repeats only FileSystem and Tableau, and it adds XmlDest, which that group lacks.
 */
namespace Selmerel.Packaging
{
    internal class ModuleReportMinerEnterprise : PackageFeatureGroupBase
    {
        public ModuleReportMinerEnterprise()
        {
            // mandetory modules
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleSubflow);
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleSharedAction);
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleProject);
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleWorkflow);
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleWorkflow2);
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleServerManager);
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleScheduler);

            //commands
            LicensedItems.Commands.Add(BuildInLicenseItems.CommandDataQualityMode);
            LicensedItems.Commands.Add(BuildInLicenseItems.CommandChangeLicense);

            // features
            LicensedItems.Features.Add(BuildInLicenseItems.DB2);
            LicensedItems.Features.Add(BuildInLicenseItems.DB2IBM);
            LicensedItems.Features.Add(BuildInLicenseItems.Oracle);
            LicensedItems.Features.Add(BuildInLicenseItems.Sybase);
            LicensedItems.Features.Add(BuildInLicenseItems.BulkInsertSupported);
            LicensedItems.Features.Add(BuildInLicenseItems.CustomAssemblies);
            LicensedItems.Features.Add(BuildInLicenseItems.TreeNodeQuery);
            LicensedItems.Features.Add(BuildInLicenseItems.ScopedTransformationPassthru);
            LicensedItems.Features.Add(BuildInLicenseItems.SharedConnection);
            LicensedItems.Features.Add(BuildInLicenseItems.SubFlow);
            LicensedItems.Features.Add(BuildInLicenseItems.SubFlowInput);
            LicensedItems.Features.Add(BuildInLicenseItems.SubFlowOutput);
            // The task entries follow ModuleEnterprise's list without SQLScript and SQLFile, and
            // RunExe is added last in the method instead.
            LicensedItems.Features.Add(BuildInLicenseItems.FileSystemAction);
            LicensedItems.Features.Add(BuildInLicenseItems.FtpTask);
            LicensedItems.Features.Add(BuildInLicenseItems.RunDataflow);
            LicensedItems.Features.Add(BuildInLicenseItems.RunWorkflow);
            LicensedItems.Features.Add(BuildInLicenseItems.RunDataflow2);
            LicensedItems.Features.Add(BuildInLicenseItems.RunWorkflow2);
            LicensedItems.Features.Add(BuildInLicenseItems.SendMail);
            LicensedItems.Features.Add(BuildInLicenseItems.UploadFile);
            LicensedItems.Features.Add(BuildInLicenseItems.ForEach);
            LicensedItems.Features.Add(BuildInLicenseItems.Decision);
            LicensedItems.Features.Add(BuildInLicenseItems.Or);
			LicensedItems.Features.Add(BuildInLicenseItems.Tableau);
            LicensedItems.Features.Add(BuildInLicenseItems.Email);
            LicensedItems.Features.Add(BuildInLicenseItems.Email2);

            LicensedItems.Features.Add(BuildInLicenseItems.FileSystem);
            LicensedItems.Features.Add(BuildInLicenseItems.FtpList);
            LicensedItems.Features.Add(BuildInLicenseItems.OCR);
            LicensedItems.Features.Add(BuildInLicenseItems.XmlDest);
            LicensedItems.Features.Add(BuildInLicenseItems.RunExe);

        }
    }
}
