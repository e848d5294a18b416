/*
 * Builds a feature group that, on construction, adds ModuleDataflow and ModuleDataScraper to the
 * inherited LicensedItems lists. It also adds a long list of transformation, source, destination,
 * connection and web-service features, with no commands. Its entries include all of
 * ModuleExpress's, plus DBLookup2, Switch, RedShift and ADM. They also include all of
 * ModuleReportMiner's features. Each group keeps its own literal list, so an entry added here is
 * not picked up by the others, and each constructor has to be edited on its own.
 */
using System;
using System.Linq;

namespace Selmerel.Packaging
{
    internal class ModuleStandard : PackageFeatureGroupBase
    {
        /// <summary>
        /// Nothing is read or computed; each instance gets the same fixed lists.
        /// </summary>
        public ModuleStandard()
        {
            // mandetory modules
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleDataflow);
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleDataScraper);

            // features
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
            LicensedItems.Features.Add(BuildInLicenseItems.SQLLookup2);
            // DBLookup2 is one of the four entries that separate this group from ModuleExpress;
            // ModuleQA also adds it.
            LicensedItems.Features.Add(BuildInLicenseItems.DBLookup2);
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
			LicensedItems.Features.Add(BuildInLicenseItems.TreeJoin);
            // Switch is added by no other module group in these files.
            LicensedItems.Features.Add(BuildInLicenseItems.Switch);
            LicensedItems.Features.Add(BuildInLicenseItems.Sort);
            LicensedItems.Features.Add(BuildInLicenseItems.Join);
            LicensedItems.Features.Add(BuildInLicenseItems.Route);
            LicensedItems.Features.Add(BuildInLicenseItems.Filter);
            LicensedItems.Features.Add(BuildInLicenseItems.ApplyToAll);
            LicensedItems.Features.Add(BuildInLicenseItems.Passthru);
            LicensedItems.Features.Add(BuildInLicenseItems.Passthru2);
            LicensedItems.Features.Add(BuildInLicenseItems.DelimitedSource);
            LicensedItems.Features.Add(BuildInLicenseItems.ExcelSource);
            LicensedItems.Features.Add(BuildInLicenseItems.FixedLengthSource);
            LicensedItems.Features.Add(BuildInLicenseItems.XmlSource);
            LicensedItems.Features.Add(BuildInLicenseItems.PdfFormSource);

            // ADO to WebServiceMap match ModuleExpress entry for entry and in order.
            LicensedItems.Features.Add(BuildInLicenseItems.ADO);
            LicensedItems.Features.Add(BuildInLicenseItems.FileSystem);
            LicensedItems.Features.Add(BuildInLicenseItems.FtpList);
            LicensedItems.Features.Add(BuildInLicenseItems.COBOLSource);
            LicensedItems.Features.Add(BuildInLicenseItems.ReportMining);
            LicensedItems.Features.Add(BuildInLicenseItems.WebServiceDest);

            LicensedItems.Features.Add(BuildInLicenseItems.WebService);
            LicensedItems.Features.Add(BuildInLicenseItems.WebServiceMap);

            LicensedItems.Features.Add(BuildInLicenseItems.Sqlite);
            LicensedItems.Features.Add(BuildInLicenseItems.SqlServer);
            LicensedItems.Features.Add(BuildInLicenseItems.ODBC);
            LicensedItems.Features.Add(BuildInLicenseItems.OData);
            LicensedItems.Features.Add(BuildInLicenseItems.MSAccess);

            LicensedItems.Features.Add(BuildInLicenseItems.MySql);
            LicensedItems.Features.Add(BuildInLicenseItems.PostgreSql);
            LicensedItems.Features.Add(BuildInLicenseItems.Netezza);
            LicensedItems.Features.Add(BuildInLicenseItems.Teradata);
            LicensedItems.Features.Add(BuildInLicenseItems.DynamicsCrm);

            LicensedItems.Features.Add(BuildInLicenseItems.Salesforce);
            // RedShift and ADM are the other two entries that ModuleExpress lacks;
            // ModuleEDIConnect and ModuleReportMiner add both of them.
            LicensedItems.Features.Add(BuildInLicenseItems.RedShift);
            LicensedItems.Features.Add(BuildInLicenseItems.Tableau);
            LicensedItems.Features.Add(BuildInLicenseItems.ADM);
            LicensedItems.Features.Add(BuildInLicenseItems.SAPHaha);

            LicensedItems.Features.Add(BuildInLicenseItems.MariaDb);
            LicensedItems.Features.Add(BuildInLicenseItems.Snowflake);
            LicensedItems.Features.Add(BuildInLicenseItems.Vertica);
            LicensedItems.Features.Add(BuildInLicenseItems.AmazonAuroraMySql);
            LicensedItems.Features.Add(BuildInLicenseItems.AmazonAuroraPostgreSql);

            // SQLQuerySource, SQLStatementDestination and DataDriven do not appear in
            // ModuleReportMiner's list.
            LicensedItems.Features.Add(BuildInLicenseItems.SQLQuerySource);
            LicensedItems.Features.Add(BuildInLicenseItems.SQLStatementDestination);

            LicensedItems.Features.Add(BuildInLicenseItems.ContextInfo);

            LicensedItems.Features.Add(BuildInLicenseItems.DataDriven);
        }
    }
}
