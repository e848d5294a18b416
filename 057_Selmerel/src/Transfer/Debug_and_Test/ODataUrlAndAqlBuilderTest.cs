/*
 * Provides QA rule functions that convert AQL to an OData URL and back through the current
 * tenant's OData provider. It also checks data models by converting each .vmdl model to an EDM
 * model and back, then comparing tables, columns and foreign keys. Other functions generate SQL
 * from AQL or from a constant expression for a named provider type. The validation functions call
 * the converters and turn any exception into a message. VerifyModelConversion collects
 * comma-separated report lines.
 */
using Selmerel.Core;
using Selmerel.Database;
using static Selmerel.Localization.Localizable;
using Selmerel.OData.Ado;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;
using Selmerel.Transfer.AdmServer;
using Selmerel.Transfer.Dataflow;
using Microsoft.OData.Edm;

namespace Selmerel.Transfer.Debug_and_Test;

[RuleFunctionClass]
public static class ODataUrlAndAqlBuilderTest
{
    /// <summary>
    /// Both the URI prefix and the ADM model lookup use this name, so those functions need a model
    /// called this on the server.
    /// </summary>
    private const string TestModel = "Northwind";
    /// <summary>
    /// The host is looked up again on each access using the current tenant name, so results follow
    /// whichever tenant is active at call time.
    /// </summary>
    private static IServerComponentHost? Host => JaldaLinContext.GetInstance(TenantContext.TenantName);

    [Category("QA")]
    [Function]
    public static string? BuildODataUrlFromAql(string aql)
    {
        // Blank AQL returns null without contacting the provider.
        if (String.IsNullOrWhiteSpace(aql))
            return null;

        var dbProvider = GetDbProvider();

        return dbProvider.GetUriString(aql);
    }


    [Category("QA")]
    [Function]
    public static string BuildAqlFromODataUrl(string uri)
    {
        if (string.IsNullOrWhiteSpace(uri))
            return string.Empty;

        // For example, "Customers?$top=5" becomes "Northwind/Customers?$top=5" before it is passed
        // to GetAqlFromUri along with Host.
        var prependedString = $"{TestModel}/{uri}";

        var dbProvider = GetDbProvider();

        return ODataQueryProcessor.GetAqlFromUri(Host, prependedString);
    }

    [Category("QA")]
    [Function]
    [Parameter("regressionDirectory", "Specify the source directory for data model to edm model conversion and comparison.")]
    public static string VerifyModelConversion(string regressionDir)
    {
        // The header comes first. Each later line holds the file name, table, object and
        // difference, separated by commas.
        var lines = new List<string>();
        lines.Add(Strings.ModelNameTableNameObjectDiffProperty);
        // Every .vmdl file under the directory and its subdirectories is checked.
        var files = FilePath.GetFiles(regressionDir, "*.vmdl", SearchOption.AllDirectories);

        foreach (var file in files)
        {
            var fileName = FilePath.GetFileNameWithoutExtension(file);

            // A failure in one file adds a single line holding the exception message and moves on
            // to the next file.
            try
            {
                var persister = new DataModelDocumentVirtualPersister();
                var model = persister.LoadXmlFromFile(file);

                var newModel = GetConvertedModel(model, fileName);

                foreach (var table in model.TableInfos)
                {
                    var oldTable = model.GetTable(table.Name);
                    var newTable = newModel.GetTable(table.Name);

                    // A table with no counterpart in the converted model is reported as "file,
                    // Table, , FullName", and its columns and keys are then skipped.
                    if (newTable == null)
                    {
                        lines.Add(fileName + ", " + oldTable.Name + ", " + ", FullName");
                        continue;
                    }

                    VerifyColumns(oldTable, newTable, lines, fileName);
                    VerifyRelationships(oldTable, newTable, lines, fileName);
                }
            }
            catch (Exception e)
            {
                lines.Add(fileName + ", " + ", , " + e.Message);
            }
        }

        return string.Join("\n", lines);
    }

    /// <summary>
    /// The source model is turned into an EDM model, and tables are rebuilt from that EDM model.
    /// The rebuilt tables are reverse-engineered into a new empty model that uses the source's
    /// DbInfo, and a layout is then built for each table. VerifyModelConversion compares the result
    /// with the source.
    /// </summary>
    private static DataModelDocumentVirtual GetConvertedModel(DataModelDocumentVirtual sourceModel, string fileName)
    {
        var builder = new EdmModelBuilder(sourceModel, fileName);
        var edmModel = builder.Build();
        var tableBuilder = new DataModelBuilder(edmModel, null);
        var tables = tableBuilder.BuildTables().ToList();
        var newModel = new DataModelDocumentVirtual();

        var reverseEngineer = new Model2ReverseEngineer(sourceModel.DbInfo, newModel);
        reverseEngineer.ReverseEngineer(tables, 0, 0);


        // Each table's layout is built in turn on the same newModel.
        foreach (var table in tables)
        {
            // Actions is looked up by each table's name, so this relies on ReverseEngineer having
            // registered an action under that name.
            newModel.BuildADMLayout(newModel.CacheInfo, newModel.Actions[table.Name].Name);
        }
        
        return newModel;
    }

    private static void VerifyColumns(Table sourceTable, Table newTable, List<string> lines, string fileName)
    {
        foreach (TableColumn sourceCol in sourceTable.Columns)
        {
            // Columns are matched by exact name, and targetCol is null when the converted table
            // lacks the column. Only a non-null difference produces a line.
            var targetCol = newTable.Columns.FirstOrDefault(o => o.Name == sourceCol.Name);

            var diffs = sourceCol.GetPropertyDifference(targetCol);
            if (diffs != null)
                lines.Add($"{fileName}, {sourceTable.Name}, {sourceCol.Name}, {diffs}");
        }
    }

    private static void VerifyRelationships(Table sourceTable, Table newTable, List<string> lines, string fileName)
    {
        foreach (ForeignKey fk in sourceTable.ForeignKeys)
        {
            // A foreign key counts as the same one when its parent alias, referenced table name
            // and owning table name all match. A missing match or an IsDifferent result adds one
            // "ForeignKey" line.
            var newFk = newTable.ForeignKeys.FirstOrDefault(o =>
                o.ParentAlias == fk.ParentAlias && o.ReferencedTable.Name == fk.ReferencedTable.Name &&
                o.Table.Name == fk.Table.Name);


            if (newFk == null || newFk.IsDifferent(fk))
            {
                lines.Add($"{fileName}, {sourceTable.Name}, {fk.Name}, ForeignKey");
            }
        }

        // The same check is repeated for foreign keys in other tables that reference this table.
        foreach (ForeignKey rfk in sourceTable.ReferencingForeignKeys)
        {
            var newFk = newTable.ReferencingForeignKeys.FirstOrDefault(o =>
                o.ParentAlias == rfk.ParentAlias && o.ReferencedTable.Name == rfk.ReferencedTable.Name &&
                o.Table.Name == rfk.Table.Name);

            if (newFk == null || newFk.IsDifferent(rfk))
            {
                lines.Add($"{fileName}, {sourceTable.Name}, {rfk.Name}, ForeignKey");
            }
        }
    }

    [Category("QA")]
    [Function]
    public static string? GetAqlValidationMessage(string aql)
    {
        try
        {
            // The URL itself is discarded, and null means valid. Because blank AQL returns null
            // without throwing, blank input is also reported as valid.
            var _ = BuildODataUrlFromAql(aql);
            return null;
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
    }

    [Category("QA")]
    [Function]
    public static string? GetODataUriValidationMessage(string odataUri)
    {
        try
        {
            // The same applies here: a blank URI returns empty without throwing, so it is reported
            // as valid.
            var _ = BuildAqlFromODataUrl(odataUri);
            return null;
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
    }
    
    private static ODataDbProvider GetDbProvider()
    {
        // The cast throws InvalidCastException if the provider registered for OData is not an
        // ODataDbProvider.
        return (ODataDbProvider)Host.DbProviders.GetDbProvider(DataProviderType.OData);
    }

    [Category("QA")]
    [Function("Function to generate SQL from AQL. For data models that map a single instance sql.")]
    public static string AdmAqlToSqlBuilder(string aql, string dataProviderType)
    {
        try
        {
            // Enum.Parse is case-sensitive here, so the name has to match a DataProviderType
            // member exactly. An unknown name throws, and the catch below returns its message.
            var dataProvider = (DataProviderType)Enum.Parse(typeof(DataProviderType), dataProviderType);
            
            var dbServer = (AdmDbServer?)JaldaLinContext.GetInstance().AdmDbServer;

            if (dbServer is null)
                throw new CPException(Messages.AdmServerIsNotInitialized.Text);

            // The AQL is resolved against TestModel and passes through a runtime context and
            // AdmSqlBuilder into a query model, from which SQL is generated for the chosen
            // provider.
            var model = dbServer.DataModels[TestModel];
            
            var aqlTree = new AdmRuntimeContext(model, aql);

            var admToDbLogicalAqlConverter = new AdmSqlBuilder(aqlTree);

            var queryModel = admToDbLogicalAqlConverter.Build();

            var databaseInfo = new DatabaseInfo
            {
                DataProvider = dataProvider
            };

            var sql = databaseInfo.GenerateSql(queryModel);

            return sql;
        }
        catch (Exception e)
        {
            // Errors come back as the returned string in place of SQL.
            return e.Message;
        }
    }

    [Function("Converts an expression to SQL expression", Description = "Works only with constant expressions. Used for testing pushdown function mapping")]
    [Category("QA")]
    public static string ConvertExpressionToSql(string expression, string dataProviderType)
    {
        // Unlike AdmAqlToSqlBuilder, there is no catch here, so errors from parsing the provider
        // name, type-checking or conversion reach the caller.
        var dataProvider = (DataProviderType)Enum.Parse(typeof(DataProviderType), dataProviderType);
        var databaseInfo = new DatabaseInfo{ DataProvider = dataProvider };

        var sqlBuilder = new ExpressionToSqlConverter(databaseInfo, false);

        var aeExpression = LangProcessor.BuildAndTypeCheckExpression(expression);
  
        var sqlExpression = sqlBuilder.Build(aeExpression);
    
        return databaseInfo.GenerateSql(sqlExpression);
    }

}
