/*
 * Defines a feature group whose constructor adds ModuleDataflow and ModuleDataScraper to the
 * inherited LicensedItems lists. It also adds a long list of transformation, source, destination,
 * connection and web-service features, and no commands. Every entry also appears in
 * ModuleStandard, which adds four more: DBLookup2, Switch, RedShift and ADM. The two lists are
 * literal and separate, so a feature meant for both groups has to be added in both constructors.
 */
using System;
using System.Linq;

namespace Selmerel.Packaging
{
    internal class ModuleExpress : PackageFeatureGroupBase
    {
        /// <summary>
        /// Creating the object is what fills its lists; nothing is read or computed.
        /// </summary>
        public ModuleExpress()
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

            // ADO through WebServiceMap are the same entries, in the same order, that
            // ModuleStandard adds at this point.
            LicensedItems.Features.Add(BuildInLicenseItems.ADO);
            LicensedItems.Features.Add(BuildInLicenseItems.FileSystem);
            LicensedItems.Features.Add(BuildInLicenseItems.FtpList);
            LicensedItems.Features.Add(BuildInLicenseItems.COBOLSource);
            LicensedItems.Features.Add(BuildInLicenseItems.ReportMining);
            LicensedItems.Features.Add(BuildInLicenseItems.WebServiceDest);

            LicensedItems.Features.Add(BuildInLicenseItems.WebService);
            LicensedItems.Features.Add(BuildInLicenseItems.WebServiceMap);

            // ModuleStandard adds these same database-named entries plus RedShift and ADM, which
            // account for the rest of the gap between the two groups.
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
            LicensedItems.Features.Add(BuildInLicenseItems.Tableau);
            LicensedItems.Features.Add(BuildInLicenseItems.SAPHaha);
            LicensedItems.Features.Add(BuildInLicenseItems.MariaDb);
            LicensedItems.Features.Add(BuildInLicenseItems.Snowflake);
            LicensedItems.Features.Add(BuildInLicenseItems.Vertica);
            LicensedItems.Features.Add(BuildInLicenseItems.AmazonAuroraMySql);
            LicensedItems.Features.Add(BuildInLicenseItems.AmazonAuroraPostgreSql);

            // SQLQuerySource, SQLStatementDestination, ContextInfo and DataDriven close the list
            // here, just as they do in ModuleStandard.
            LicensedItems.Features.Add(BuildInLicenseItems.SQLQuerySource);
            LicensedItems.Features.Add(BuildInLicenseItems.SQLStatementDestination);
            
            LicensedItems.Features.Add(BuildInLicenseItems.ContextInfo);
            LicensedItems.Features.Add(BuildInLicenseItems.DataDriven);
        }
    }
}
