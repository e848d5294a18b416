/*
 * QA rule functions that convert AQL to OData URLs and back, turn AQL or constant expressions into
 * SQL, and compare data models after a round trip through an EDM model. The conversions rely on
 * the OData provider registered in JaldaLinContext and on the fixed Northwind model. The
 * validation helpers call the conversions and return an exception message, or null on success.
 * VerifyModelConversion walks .vmdl files, rebuilds each model through GetConvertedModel, and
 * collects CSV-style difference rows from VerifyColumns and VerifyRelationships.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Edi;
using Selmerel.OData.Ado;
using Selmerel.Parser;
using Selmerel.Parsers.Aql;
using Selmerel.Transfer;
using Selmerel.Transfer.AdmServer;

namespace Selmerel.DataTransfer.Debug_and_Test;

[RuleFunctionClass]
public static class ODataUrlAndAqlBuilder
{
    /// <summary>
    /// Prefixed onto OData URIs, and used as the key of the data model in AdmAqlToSqlBuilder.
    /// </summary>
    const string TestModel = "Northwind";

    [Category("QA")]
    [Function]
    public static string BuildODataUrlFromAql(string aql)
    {
        // Blank AQL gives null here, while blank URIs give an empty string in
        // BuildAqlFromODataUrl.
        if (string.IsNullOrWhiteSpace(aql))
        {
            return null;
        }

        var odataDbProvider = GetDbProvider();
        var url = odataDbProvider.GetUriString(aql);

        return url;
    }

    [Category("QA")]
    [Function]
    public static string BuildAqlFromODataUrl(string uri)
    {
        if (string.IsNullOrWhiteSpace(uri))
        {
            return string.Empty;
        }

        // For example, "Customers?$top=5" becomes "Northwind/Customers?$top=5", so callers pass
        // URIs without the model segment.
        var uriWithModel = $"{TestModel}/{uri}";

        var odataDbProvider = GetDbProvider();

        var aql = ODataQueryProcessor.GetAqlFromUri(JaldaLinContext.Host, uriWithModel);
        return aql;
    }

    [Category("QA")]
    [Function]
    [Parameter("regressionDirectory", "Specify the source directory for data model to edm model conversion and comparison.")]
    public static string VerifyModelConversion(string regressionDir)
    {
        // Header row of the report; every later row fills the same four comma-separated columns.
        var lines = new List<string>
        {
            "ModelName, TableName, Object, DiffProperty"
        };

        foreach (var file in FilePath.GetFiles(regressionDir, "*.vmdl", SearchOption.AllDirectories))
        {
            var modelName = FilePath.GetFileNameWithoutExtension(file);
            // Errors are caught per file. A failing model adds one row with the exception message
            // in the last column, and the loop moves on to the next file.
            try
            {
                var virtualPersister = new DataModelDocumentVirtualPersister();
                var virtualModel = virtualPersister.LoadXmlFromFile(file);

                var convertedModel = GetConvertedModel(virtualModel, modelName);

                foreach (var tableInfo in virtualModel.TableInfos)
                {
                    var sourceTable = virtualModel.GetTable(tableInfo.Name);
                    var newTable = convertedModel.GetTable(tableInfo.Name);

                    // A table missing from the converted model gives a row with an empty Object
                    // column and FullName as the difference, and its columns and keys are not
                    // compared.
                    if (newTable == null)
                    {
                        lines.Add($"{modelName}, {sourceTable.Name}, , FullName");
                        continue;
                    }

                    VerifyColumns(sourceTable, newTable, lines, modelName);
                    VerifyRelationships(sourceTable, newTable, lines, modelName);
                }
            }
            catch (Exception ex)
            {
                lines.Add($"{modelName}, , , {ex.Message}");
            }
        }

        return string.Join("\n", lines);
    }

    /// <summary>
    /// Round trip: the source model is built into an EDM model, turned back into tables, reverse
    /// engineered into an empty model, and then given an ADM layout for each table.
    /// </summary>
    private static DataModelDocumentVirtual GetConvertedModel(DataModelDocumentVirtual sourceModel, string fileName)
    {
        var edmModelBuilder = new EdmModelBuilder(sourceModel, fileName);
        var dataModelBuilder = new DataModelBuilder(edmModelBuilder.Build(), null);
        var tables = dataModelBuilder.BuildTables().ToList();
        var newModel = new DataModelDocumentVirtual();

        var reverseEngineer = new Model2ReverseEngineer(sourceModel.DbInfo, newModel);
        reverseEngineer.ReverseEngineer(tables);

        foreach (var table in tables)
        {
            // Looks up each rebuilt table's action by table name, so reverse engineering must have
            // added an action under every table's name.
            newModel.BuildADMLayout(newModel.CacheInfo, newModel.Actions[table.Name].Name);
        }

        return newModel;
    }

    /// <summary>
    /// Columns are matched by exact name, and each non-null difference from GetPropertyDifference
    /// adds one row naming the column and the difference.
    /// </summary>
    private static void VerifyColumns(Table sourceTable, Table newTable, List<string> lines, string fileName)
    {
        foreach (TableColumn sourceCol in sourceTable.Columns)
        {
            var newCol = newTable.Columns.FirstOrDefault(o => o.Name == sourceCol.Name);

            var diff = sourceCol.GetPropertyDifference(newCol);
            if (diff != null)
            {
                lines.Add($"{fileName}, {sourceTable.Name}, {sourceCol.Name}, {diff}");
            }
        }
    }

    private static void VerifyRelationships(Table sourceTable, Table newTable, List<string> lines, string fileName)
    {
        foreach (ForeignKey fk in sourceTable.ForeignKeys)
        {
            // Keys are matched by parent alias, referenced table name and owning table name, not
            // by key name, so a key with the same ends but a different name still matches.
            var newFK = newTable.ForeignKeys.FirstOrDefault(o =>
                o.ParentAlias == fk.ParentAlias
                && o.ReferencedTable.Name == fk.ReferencedTable.Name
                && o.Table.Name == fk.Table.Name);

            // A missing match, or one that IsDifferent reports, adds a row with the source key's
            // name and ForeignKey as the difference.
            if (newFK == null || newFK.IsDifferent(fk, false))
            {
                lines.Add($"{fileName}, {sourceTable.Name}, {fk.Name}, ForeignKey");
            }
        }

        // Same check for keys in other tables that reference this table.
        foreach (ForeignKey rfk in sourceTable.ReferencingForeignKeys)
        {
            var newFK = newTable.ReferencingForeignKeys.FirstOrDefault(o =>
                o.ParentAlias == rfk.ParentAlias
                && o.ReferencedTable.Name == rfk.ReferencedTable.Name
                && o.Table.Name == rfk.Table.Name);

            if (newFK == null || newFK.IsDifferent(rfk, false))
            {
                lines.Add($"{fileName}, {sourceTable.Name}, {rfk.Name}, ForeignKey");
            }
        }
    }

    [Category("QA")]
    [Function]
    public static string GetAqlValidationMessage(string aql)
    {
        // Null means the AQL is valid; blank AQL also gives null, because BuildODataUrlFromAql
        // returns before any conversion.
        try
        {
            BuildODataUrlFromAql(aql);
            return null;
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
    }

    [Category("QA")]
    [Function]
    public static string GetODataUriValidationMessage(string odataUri)
    {
        try
        {
            BuildAqlFromODataUrl(odataUri);
            return null;
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
    }

    private static ODataDbProvider GetDbProvider()
    {
        // The direct cast throws InvalidCastException if the OData entry holds another provider
        // type.
        var dbProvider = JaldaLinContext.DbProviders[DataProviderType.OData];
        return (ODataDbProvider)dbProvider;
    }

    [Category("QA")]
    [Function("Function to generate SQL from AQL. For data models that map a single instance sql.")]
    public static string AdmAqlToSqlBuilder(string aql, string dataProviderType)
    {
        try
        {
            // Enum.Parse with this overload is case-sensitive and throws for unknown names; the
            // catch below turns that into the returned message.
            var dataProvider = (DataProviderType)Enum.Parse(typeof(DataProviderType), dataProviderType);

            var model = (AdmDbServer)JaldaLinContext.GetInstance().AdmDbServer;
            // A cast keeps null as null, so this check still detects a server that was never set.
            if (model is null)
            {
                throw new CPException("Adm Server is not initialized");
            }

            var context = new AdmRuntimeContext(model.DataModels[TestModel], aql);
            var sqlBuilder = new AdmSqlBuilder(context);

            var sqlQuery = sqlBuilder.Build();
            var provider = new DatabaseInfo { DataProvider = dataProvider };
            return provider.GenerateSql(sqlQuery);
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
    }

    [Category("QA")]
    [Function(
        "Converts an expression to SQL expression",
        Description = "Works only with constant expressions. Used for testing pushdown function mapping")
    ]
    public static string ConvertExpressionToSql(string expression, string dataProviderType)
    {
        // Unlike most functions here, parse and conversion errors are not caught and reach the
        // caller.
        var dataProvider = (DataProviderType)Enum.Parse(typeof(DataProviderType), dataProviderType);
        var provider = new DatabaseInfo() { DataProvider = dataProvider };

        var aeExpression = LangProcessor.BuildAndTypeCheckExpression(expression);

        var context = new ExpressionToSqlConverter(provider, false);

        var sql = context.Build(aeExpression);
        return provider.GenerateSql(sql);
    }
}
