/*
 * Defines a feature group whose constructor fills the inherited LicensedItems lists with a fixed
 * set of entries from BuildInLicenseItems, and the class does nothing else. Each Add call names
 * its target list, Modules, Commands or Features, and that choice decides where a later lookup
 * finds the entry. Where a line sits in the constructor does not decide this. The set pairs
 * workflow, server-manager, scheduler and EDI modules with the task, EDI, database and data-flow
 * features. Every instance carries the same lists, so an edit here changes what anything reading
 * this group's entries sees.
 */
using System;
using System.Linq;

namespace Selmerel.Packaging
{
    /// <summary>
    /// Internal, so only code in this assembly can create it; all the work is in the constructor,
    /// with no overrides of base members.
    /// </summary>
    internal class ModuleEDIConnect : PackageFeatureGroupBase
    {
        /// <summary>
        /// Registration runs entirely on construction, so a new instance already carries the full
        /// lists and there is no later setup call.
        /// </summary>
        public ModuleEDIConnect()
        {
            // mandetory modules
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleWorkflow);
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleWorkflow2);
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleServerManager);
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleScheduler);
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleEdi);
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleSubflow);
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleProject);
            
            //features
            LicensedItems.Features.Add(BuildInLicenseItems.SharedConnection);


            // The one command entry goes to Commands even though it sits among feature lines;
            // moving it to Features would change which list a check for it must search.
            LicensedItems.Commands.Add(BuildInLicenseItems.CommandDataQualityMode);
            // EdiBuilder through AS2Task are the same six EDI entries that ModuleEnterprise adds
            // in its EDI block.
            LicensedItems.Features.Add(BuildInLicenseItems.EdiBuilder);
            LicensedItems.Features.Add(BuildInLicenseItems.EdiDestinationFile);
            LicensedItems.Features.Add(BuildInLicenseItems.EDIParser);
            LicensedItems.Features.Add(BuildInLicenseItems.EDISourceFile);
            LicensedItems.Features.Add(BuildInLicenseItems.RunEdiAck);
            LicensedItems.Features.Add(BuildInLicenseItems.AS2Task);

            // This block holds every entry of ModuleEnterprise's first feature run,
            // FileSystemAction to Or. On top of those it adds FtpList, the database-named entries
            // before it and the three SubFlow entries.
            LicensedItems.Features.Add(BuildInLicenseItems.DB2);
            LicensedItems.Features.Add(BuildInLicenseItems.DB2IBM);
            LicensedItems.Features.Add(BuildInLicenseItems.Oracle);
            LicensedItems.Features.Add(BuildInLicenseItems.Sybase);
            LicensedItems.Features.Add(BuildInLicenseItems.BulkInsertSupported);
            LicensedItems.Features.Add(BuildInLicenseItems.RunEdiAck);
            LicensedItems.Features.Add(BuildInLicenseItems.FtpTask);
            LicensedItems.Features.Add(BuildInLicenseItems.FtpList);
            LicensedItems.Features.Add(BuildInLicenseItems.RunDataflow);
            LicensedItems.Features.Add(BuildInLicenseItems.RunDataflow2);
            LicensedItems.Features.Add(BuildInLicenseItems.RunWorkflow);
            LicensedItems.Features.Add(BuildInLicenseItems.RunWorkflow2);
            LicensedItems.Features.Add(BuildInLicenseItems.RunExe);
            LicensedItems.Features.Add(BuildInLicenseItems.SQLScript);
            LicensedItems.Features.Add(BuildInLicenseItems.SQLFile);
            LicensedItems.Features.Add(BuildInLicenseItems.SendMail);
            LicensedItems.Features.Add(BuildInLicenseItems.UploadFile);
            LicensedItems.Features.Add(BuildInLicenseItems.ForEach);
            LicensedItems.Features.Add(BuildInLicenseItems.Decision);
            LicensedItems.Features.Add(BuildInLicenseItems.Or);
            LicensedItems.Features.Add(BuildInLicenseItems.FileSystemAction);
            LicensedItems.Features.Add(BuildInLicenseItems.SubFlow);
            LicensedItems.Features.Add(BuildInLicenseItems.SubFlowInput);
            LicensedItems.Features.Add(BuildInLicenseItems.SubFlowOutput);

            // ModuleDataflow goes to the Modules list despite its place after the features; it
            // opens the data-flow block that runs down to XmlSource.
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleDataflow);
            // Parameters to XmlSource repeat most of ModuleStandard's data-flow features. This
            // group also has TreeNodeQuery and ScopedTransformationPassthru, but it lacks
            // SQLLookup2, DBLookup2 and Switch. Each list is kept by hand, so a change to one is
            // not carried into the other.
            LicensedItems.Features.Add(BuildInLicenseItems.Parameters);
            LicensedItems.Features.Add(BuildInLicenseItems.SeqGenerator);
            LicensedItems.Features.Add(BuildInLicenseItems.Log);
            LicensedItems.Features.Add(BuildInLicenseItems.DatabaseSource);
            LicensedItems.Features.Add(BuildInLicenseItems.DelimitedDest);
            LicensedItems.Features.Add(BuildInLicenseItems.ExcelDest);
			LicensedItems.Features.Add(BuildInLicenseItems.PowerBIDest);
			LicensedItems.Features.Add(BuildInLicenseItems.FixedLengthDest);
            LicensedItems.Features.Add(BuildInLicenseItems.DatabaseDest);
            LicensedItems.Features.Add(BuildInLicenseItems.XmlDest);
            LicensedItems.Features.Add(BuildInLicenseItems.Function);
            LicensedItems.Features.Add(BuildInLicenseItems.Expression);
            LicensedItems.Features.Add(BuildInLicenseItems.ListLookup);
            LicensedItems.Features.Add(BuildInLicenseItems.FileLookup);
            LicensedItems.Features.Add(BuildInLicenseItems.DBLookup);
            LicensedItems.Features.Add(BuildInLicenseItems.SQLLookup);
            LicensedItems.Features.Add(BuildInLicenseItems.ConstantValue);
            LicensedItems.Features.Add(BuildInLicenseItems.Aggregate);
            LicensedItems.Features.Add(BuildInLicenseItems.Distinct);
            LicensedItems.Features.Add(BuildInLicenseItems.Union);
            LicensedItems.Features.Add(BuildInLicenseItems.Merge);
            LicensedItems.Features.Add(BuildInLicenseItems.Reconcile);
            LicensedItems.Features.Add(BuildInLicenseItems.Normalize);
            LicensedItems.Features.Add(BuildInLicenseItems.Denormalize);
            LicensedItems.Features.Add(BuildInLicenseItems.DataQualityRule);
			LicensedItems.Features.Add(BuildInLicenseItems.Profile);
			LicensedItems.Features.Add(BuildInLicenseItems.FieldProfile);
			LicensedItems.Features.Add(BuildInLicenseItems.Sort);
            LicensedItems.Features.Add(BuildInLicenseItems.Join);
            LicensedItems.Features.Add(BuildInLicenseItems.TreeJoin);
            LicensedItems.Features.Add(BuildInLicenseItems.Route);
            LicensedItems.Features.Add(BuildInLicenseItems.Filter);
            LicensedItems.Features.Add(BuildInLicenseItems.ApplyToAll);
            LicensedItems.Features.Add(BuildInLicenseItems.Passthru);
            LicensedItems.Features.Add(BuildInLicenseItems.Passthru2);
            LicensedItems.Features.Add(BuildInLicenseItems.TreeNodeQuery);
            LicensedItems.Features.Add(BuildInLicenseItems.ScopedTransformationPassthru);
            LicensedItems.Features.Add(BuildInLicenseItems.DelimitedSource);
            LicensedItems.Features.Add(BuildInLicenseItems.ExcelSource);
            LicensedItems.Features.Add(BuildInLicenseItems.PdfFormSource);
            LicensedItems.Features.Add(BuildInLicenseItems.FixedLengthSource);
            LicensedItems.Features.Add(BuildInLicenseItems.XmlSource);

            // Connection entries are listed one by one with no shared grouping object, so offering
            // another connection type in this group means adding its own line here.
            LicensedItems.Features.Add(BuildInLicenseItems.FileSystem);
            LicensedItems.Features.Add(BuildInLicenseItems.SqlServer);
            LicensedItems.Features.Add(BuildInLicenseItems.ODBC);
            LicensedItems.Features.Add(BuildInLicenseItems.OData);
            LicensedItems.Features.Add(BuildInLicenseItems.MSAccess);

            LicensedItems.Features.Add(BuildInLicenseItems.MySql);
            LicensedItems.Features.Add(BuildInLicenseItems.PostgreSql);

            LicensedItems.Features.Add(BuildInLicenseItems.SQLQuerySource);
            LicensedItems.Features.Add(BuildInLicenseItems.SQLStatementDestination);
            LicensedItems.Features.Add(BuildInLicenseItems.ContextInfo);
            
            // The closing entries, RedShift, ADM and the two AmazonAurora lines among them, are
            // ones that ModuleStandard and ModuleReportMiner also add.
            LicensedItems.Features.Add(BuildInLicenseItems.RedShift);
            LicensedItems.Features.Add(BuildInLicenseItems.Tableau);
            LicensedItems.Features.Add(BuildInLicenseItems.ADM);
            LicensedItems.Features.Add(BuildInLicenseItems.MariaDb);
            LicensedItems.Features.Add(BuildInLicenseItems.MariaDb);
            LicensedItems.Features.Add(BuildInLicenseItems.AmazonAuroraMySql);
            LicensedItems.Features.Add(BuildInLicenseItems.AmazonAuroraPostgreSql);
        }
    }
}
