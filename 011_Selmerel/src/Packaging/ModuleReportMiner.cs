/*
 * Defines a feature group that, on construction, adds CommandChangeLicense and the ModuleDataflow
 * and ModuleDataScraper modules to the inherited LicensedItems lists. It also adds report-mining,
 * destination, transformation and database features. Every feature here also appears in
 * ModuleStandard, and the command is the one entry ModuleStandard lacks. Compared with that group,
 * there are no general source entries, no XmlDest and no SQLQuerySource, SQLStatementDestination
 * or DataDriven.
 */
using System;
using System.Linq;

namespace Selmerel.Packaging
{
    internal class ModuleReportMiner : PackageFeatureGroupBase
    {
        /// <summary>
        /// Registration happens only in this constructor, so each instance gets the same lists.
        /// </summary>
        public ModuleReportMiner()
        {
            //commands
            LicensedItems.Commands.Add(BuildInLicenseItems.CommandChangeLicense);

            // mandetory modules
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleDataflow);
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleDataScraper);

            // features
            LicensedItems.Features.Add(BuildInLicenseItems.ReportMining);
            LicensedItems.Features.Add(BuildInLicenseItems.PdfFormSource);
            LicensedItems.Features.Add(BuildInLicenseItems.FileSystem);
            LicensedItems.Features.Add(BuildInLicenseItems.DelimitedDest);
            LicensedItems.Features.Add(BuildInLicenseItems.ExcelDest);
			LicensedItems.Features.Add(BuildInLicenseItems.PowerBIDest);
			LicensedItems.Features.Add(BuildInLicenseItems.FixedLengthDest);
            LicensedItems.Features.Add(BuildInLicenseItems.DatabaseDest);
            // Transformations run from Function to Log. The lookups include DBLookup and
            // SQLLookup2 but not SQLLookup or DBLookup2.
            LicensedItems.Features.Add(BuildInLicenseItems.Function);
            LicensedItems.Features.Add(BuildInLicenseItems.Expression);
            LicensedItems.Features.Add(BuildInLicenseItems.ListLookup);
            LicensedItems.Features.Add(BuildInLicenseItems.FileLookup);
            LicensedItems.Features.Add(BuildInLicenseItems.DBLookup);
            LicensedItems.Features.Add(BuildInLicenseItems.SQLLookup2);
            LicensedItems.Features.Add(BuildInLicenseItems.ConstantValue);
            LicensedItems.Features.Add(BuildInLicenseItems.Parameters);
            LicensedItems.Features.Add(BuildInLicenseItems.Aggregate);
            LicensedItems.Features.Add(BuildInLicenseItems.Distinct);
            LicensedItems.Features.Add(BuildInLicenseItems.Union);
            LicensedItems.Features.Add(BuildInLicenseItems.Merge);
            LicensedItems.Features.Add(BuildInLicenseItems.Reconcile);
            LicensedItems.Features.Add(BuildInLicenseItems.Normalize);
            LicensedItems.Features.Add(BuildInLicenseItems.Denormalize);
            LicensedItems.Features.Add(BuildInLicenseItems.TreeJoin);
            LicensedItems.Features.Add(BuildInLicenseItems.Sort);
            LicensedItems.Features.Add(BuildInLicenseItems.Join);
            LicensedItems.Features.Add(BuildInLicenseItems.Route);
            LicensedItems.Features.Add(BuildInLicenseItems.Filter);
            LicensedItems.Features.Add(BuildInLicenseItems.ApplyToAll);
            LicensedItems.Features.Add(BuildInLicenseItems.Passthru);
            LicensedItems.Features.Add(BuildInLicenseItems.Passthru2);
            LicensedItems.Features.Add(BuildInLicenseItems.DataQualityRule);
			LicensedItems.Features.Add(BuildInLicenseItems.Profile);
			LicensedItems.Features.Add(BuildInLicenseItems.FieldProfile);
			LicensedItems.Features.Add(BuildInLicenseItems.SeqGenerator);
            LicensedItems.Features.Add(BuildInLicenseItems.Log);

            // The database-named entries are a subset of ModuleStandard's; ADO, Sqlite, Netezza,
            // Teradata, DynamicsCrm and Salesforce are not added here.
            LicensedItems.Features.Add(BuildInLicenseItems.SqlServer);
            LicensedItems.Features.Add(BuildInLicenseItems.ODBC);
            LicensedItems.Features.Add(BuildInLicenseItems.OData);
            LicensedItems.Features.Add(BuildInLicenseItems.MSAccess);

            LicensedItems.Features.Add(BuildInLicenseItems.MySql);
            LicensedItems.Features.Add(BuildInLicenseItems.PostgreSql);
            LicensedItems.Features.Add(BuildInLicenseItems.ContextInfo);
            
            LicensedItems.Features.Add(BuildInLicenseItems.RedShift);
            LicensedItems.Features.Add(BuildInLicenseItems.Tableau);
            LicensedItems.Features.Add(BuildInLicenseItems.ADM);
            LicensedItems.Features.Add(BuildInLicenseItems.SAPHaha);
            LicensedItems.Features.Add(BuildInLicenseItems.MariaDb);
            LicensedItems.Features.Add(BuildInLicenseItems.Snowflake);
            LicensedItems.Features.Add(BuildInLicenseItems.Vertica);
            LicensedItems.Features.Add(BuildInLicenseItems.AmazonAuroraMySql);
            LicensedItems.Features.Add(BuildInLicenseItems.AmazonAuroraPostgreSql);
        }
    }
}
