/*
 * Builds FlowDocumentItemAction nodes for a dataflow diagram from database tables, files and SQL
 * text. Every public method ends in CreateAction, which records toolbox usage for the template,
 * names the action and sets its node bounds. The template name chosen decides what type ItemData
 * has, and the helpers then cast ItemData to that type and fill it in. Database helpers build a
 * DbLayout from the table metadata. Delimited and Excel helpers build a layout from the file and
 * then attach it according to the ActionType.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer;

public static class DynamicActionBuilder
{
    /// <summary>
    /// The name is "FactLoad_" plus the table name, so table Orders gives "FactLoad_Orders" before
    /// MakeValidName runs. A DbLayout is attached only when one could be built.
    /// </summary>
    public static FlowDocumentItemAction CreateFactLoader(DatabaseInfo dbInfo, TableInfo tableInfo)
    {
        return CreateLoaderAction(dbInfo, tableInfo, "FactLoad");
    }

    /// <summary>
    /// The name follows the same rule as the fact loader, so table Customer gives "SCD_Customer".
    /// The layout is also flagged to allow SCD3 and SCD6 field roles.
    /// </summary>
    public static FlowDocumentItemAction CreateDimensionLoader(DatabaseInfo dbInfo, TableInfo tableInfo)
    {
        return CreateLoaderAction(dbInfo, tableInfo, "SCD");
    }

    /// <summary>
    /// The name is "DataModelSource_" plus the table name, and the data model is loaded from the
    /// database while the action is being created.
    /// </summary>
    public static FlowDocumentItemAction CreateDataModelQuery(DatabaseInfo dbInfo, TableInfo tableInfo)
    {
        return CreateDataModelAction(dbInfo, tableInfo, "DataModelSource");
    }

    /// <summary>
    /// Unlike the loaders, the source node is named after the table alone, with no template prefix.
    /// </summary>
    public static FlowDocumentItemAction CreateDbSource(DatabaseInfo dbInfo, TableInfo tableInfo)
    {
        return CreateDbAction(dbInfo, tableInfo, "DatabaseSource");
    }
    
    /// <summary>
    /// The destination writes into the existing table (CreateNewTable is false). Key fields and
    /// upsert are set only when the provider supports upsert.
    /// </summary>
    public static FlowDocumentItemAction CreateDbDestination(DatabaseInfo dbInfo, TableInfo tableInfo)
    {
        return CreateDbAction(dbInfo, tableInfo, "DatabaseDest");
    }
    
    /// <summary>
    /// The lookup receives its own new DatabaseInfo and TableInfo built from the ones passed in.
    /// </summary>
    public static FlowDocumentItemAction CreateDbLookup(DatabaseInfo dbInfo, TableInfo tableInfo)
    {
        return CreateDbAction(dbInfo, tableInfo, "DBLookup");
    }

    /// <summary>
    /// When options is null, a default DelimitedReaderOptions is created. A caller's options object
    /// has its FilePath overwritten with filePath.
    /// </summary>
    public static FlowDocumentItemAction CreateCsvSource(string filePath, 
                                                         DelimitedReaderOptions options = null, 
                                                         IFlowContext context = null)
    {
        return CreateCsvAction(0, 0, filePath, ActionType.Source, options, context);
    }
    
    /// <summary>
    /// Only the action name comes from the path, because CreateAction receives nothing else. These
    /// three file sources are placed at (10, 10), while every other helper here uses the origin.
    /// </summary>
    public static FlowDocumentItemAction CreateParquetSource(string filePath)
    {
        return CreateAction(10, 10, "ParquetSource", filePath.GetFileNameWithoutExtension().MakeValidName());
    }
    
    public static FlowDocumentItemAction CreateAvroSource(string filePath)
    {
        return CreateAction(10, 10, "AvroSource", filePath.GetFileNameWithoutExtension().MakeValidName());
    }
    
    /// <summary>
    /// This overload builds no layout. The overload near the end of the class, which takes an
    /// IFlowContext, also stores the path and builds the layout.
    /// </summary>
    public static FlowDocumentItemAction CreateFixedLengthSource(string filePath)
    {
        return CreateAction(10, 10, "FixedLengthSource", filePath.GetFileNameWithoutExtension().MakeValidName());
    }

    /// <summary>
    /// The layout is built by the same builder as the CSV source, with default options and no
    /// context.
    /// </summary>
    public static FlowDocumentItemAction CreateCsvDestination(string filePath)
    {
        return CreateCsvAction(0, 0, filePath, ActionType.Destination);
    }

    /// <summary>
    /// No layout is built: the action takes the template name as its name and only the file path is
    /// set.
    /// </summary>
    public static FlowDocumentItemAction CreateEmptyCsvDestination(string filePath)
    {
        return CreateEmptyFileAction(filePath, "DelimitedDest");
    }
    
    public static FlowDocumentItemAction CreateEmptyParquetDestination(string filePath)
    {
        return CreateEmptyFileAction(filePath, "ParquetDest");
    }
    
    public static FlowDocumentItemAction CreateEmptyAvroDestination(string filePath)
    {
        return CreateEmptyFileAction(filePath, "AvroDest");
    }
    
    public static FlowDocumentItemAction CreateEmptyExcelDestination(string filePath)
    {
        return CreateEmptyFileAction(filePath, "ExcelDest");
    }
    
    /// <summary>
    /// The cast succeeds only if the "SQLLookup" template yields a
    /// DataflowItemDataSqlStatementMap2; any other item data type throws InvalidCastException.
    /// </summary>
    public static FlowDocumentItemAction CreateSqlStatementLookup(DatabaseInfo dbInfo,
                                                                  string sqlText,
                                                                  string name)
    {
        var action   = CreateAction(0, 0, "SQLLookup", name);
        var itemData = (DataflowItemDataSqlStatementMap2)action.ItemData;

        itemData.DbInfo       = dbInfo;
        itemData.SqlStatement = sqlText;

        return action;
    }

    public static FlowDocumentItemAction CreateParametersAction(string name)
    {
        var action =  CreateAction(0, 0, "Parameters", name);
        
        return action;
    }

    /// <summary>
    /// The action is named "DatabaseDest" because no name is passed. No layout is built, and
    /// CreateNewTable is true, unlike CreateDbDestination.
    /// </summary>
    public static FlowDocumentItemAction CreateEmptyDbTableDestination(DatabaseInfo dbInfo,
                                                                       TableInfo tableInfo)
    {
        var action   = CreateAction(0, 0, "DatabaseDest");
        var itemData = (DataflowItemDataDestinationDatabase)action.ItemData;

        itemData.DbWriterOptions.DbInfo              = dbInfo;
        itemData.DbWriterOptions.TableInfo.Name      = tableInfo.Name;
        itemData.DbWriterOptions.TableInfo.Schema    = tableInfo.Schema;
        // The whole tableInfo is stored on the DatabaseInfo that was just assigned to the writer
        // options, so its TableInfo matches the name and schema set above.
        itemData.DbWriterOptions.DbInfo.TableInfo    = tableInfo;
        itemData.DbWriterOptions.CreateNewTable      = true;

        return action;
    }

    /// <summary>
    /// Shared by the four CreateEmpty*Destination methods. The template's item data must be a
    /// DataflowItemDataDestinationFile or the cast throws.
    /// </summary>
    private static FlowDocumentItemAction CreateEmptyFileAction(string filePath, string templateName)
    {
        var action   = CreateAction(0, 0, templateName);
        var itemData = (DataflowItemDataDestinationFile)action.ItemData;
        itemData.FilePath = filePath;

        return action;
    }

    public static FlowDocumentItemAction CreateExcelSource(string filePath, string sheetName = null)
    {
        return CreateExcelAction(0, 0, filePath, ActionType.Source, sheetName);
    }

    public static FlowDocumentItemAction CreateExcelDestination(string filePath)
    {
        return CreateExcelAction(0, 0, filePath, ActionType.Destination);
    }

    private static FlowDocumentItemAction CreateLoaderAction(DatabaseInfo dbInfo,
                                                             TableInfo tableInfo,
                                                             string templateName)
    {
        var name = templateName + "_" + tableInfo.Name;
        var action   = CreateAction(0, 0, templateName, name.MakeValidName());
        // The layout is built before the item data is touched and may come back null. The switch
        // below handles that case.
        var layout   = (DbLayout)new DbLayoutBuilder(dbInfo, tableInfo).BuildRecordLayout(dbInfo.GetProvider(), true, null, false);
        var itemData = (DataflowItemDataWriteStrategyDb)action.ItemData;

        itemData.DbInfo = dbInfo;
        // The chained assignment gives the item data and its DatabaseInfo the same tableInfo
        // instance.
        itemData.TableInfo = itemData.DbInfo.TableInfo = tableInfo;
        // The SCD case matches only with a non-null layout, and the fact load case checks for null
        // itself. A null layout therefore leaves either kind without one, and other item data
        // types get nothing beyond the db and table info.
        switch (action.ItemData)
        {
            case DataflowItemDataScd scd when layout != null:
                layout.AllowsScd3AndScd6FieldRoles = true;
                scd.Layout = layout;
                break;
            case DataflowItemDataFactLoad factLoad:
            {
                if (layout != null)
                {
                    factLoad.Layout = layout;
                }

                break;
            }
        }

        return action;
    }
    private static FlowDocumentItemAction CreateDataModelAction(DatabaseInfo dbInfo,
                                                                TableInfo tableInfo,
                                                                string templateName)
    {
        var name = templateName + "_" + tableInfo.Name;
        var action = CreateAction(0, 0, templateName, name.MakeValidName());

        var itemData = (DataflowItemDataSourceDataModel)action.ItemData;
        // The cast assumes the template's layout derives from DataModelLayoutBase.
        var layout   = (DataModelLayoutBase)itemData.Layout;

        itemData.DbInfo               = dbInfo;
        itemData.DbInfo.TableInfo     = tableInfo;
        layout.BaseObjectName         = tableInfo.Name;

        // The model is loaded last, once the db info, its table and BaseObjectName are already in
        // place.
        layout.DataModel = layout.LoadDataModel(dbInfo);

        return action;
    }
    private static FlowDocumentItemAction CreateDbAction(DatabaseInfo dbInfo,
                                                         TableInfo tableInfo,
                                                         string templateName)
    {

        // These are new instances built from the caller's objects. The property assignments below
        // therefore change these objects, not the ones passed in.
        var copiedDbInfo = new DatabaseInfo(dbInfo) {TableInfo = new TableInfo(tableInfo)};
        var action         = CreateAction(0, 0, templateName, tableInfo.Name.MakeValidName());
        var layout         = (DbLayout)new DbLayoutBuilder(copiedDbInfo).BuildRecordLayout(dbInfo.GetProvider(), true, null, false);
        // The reader and writer options point at the same copied info and the same table name and
        // schema, so reading and writing through this layout target one table.
        layout.ReaderOptions.DbInfo = layout.DbInfo = copiedDbInfo;
        layout.ReaderOptions.TableName = layout.WriterOptions.TableInfo.Name = tableInfo.Name;
        layout.ReaderOptions.DbInfo.TableSchema = layout.WriterOptions.TableInfo.Schema = tableInfo.Schema;
        layout.WriterOptions.CreateNewTable = false;

        // The item data type produced by the template picks the branch. Sources get only the
        // layout, destinations also get writer options and possibly upsert, and lookups get only
        // the db and table info.
        switch (action.ItemData)
        {
            case DataflowItemDataSource source:
                source.Layout = layout;
                break;
            case DataflowItemDataDestinationDatabase destination:
                destination.Layout           = layout;
                destination.DbWriterOptions.DbInfo = copiedDbInfo;
                destination.DbWriterOptions.TableInfo = new TableInfo(tableInfo);

                // Each primary key column name is appended to KeyFields, so key columns Id and
                // Region add "Id" and "Region", and the write ports become Upsert. Without upsert
                // support, the template's own write ports stay.
                if (destination.DbInfo.GetProvider().SupportsUpsert)
                {
                    layout.PrimaryKeyFields.ForEach(field =>
                                              {
                                                  destination.DbWriterOptions.KeyFields.Add(field.ColumnName);
                                              });
                    destination.WritePorts = WritePorts.Upsert;
                }
            
                break;
            case DataflowItemDataDbLookupMap lookupMap:
                lookupMap.DbInfo = copiedDbInfo;
                lookupMap.TableInfo = new TableInfo(tableInfo);
                break;
        }

        return action;
    }

    public static FlowDocumentItemAction CreateAction(double x,
                                                      double y,
                                                      string taskTemplate,
                                                      string name = null)
    {
        // Usage is recorded on every call, before the action is constructed.
        UsageTracker.UpdateToolboxItemUsage(taskTemplate);
        
        // With a null name, the action takes the template name; for example, "ConstantValue"
        // produces an action named "ConstantValue".
        var action = name == null ? CreateNewAction(taskTemplate) : new FlowDocumentItemAction(taskTemplate, name);
        // The node bounds are computed by the action itself from the given x and y.
        action.NodeBounds = action.GetBoundsInfo(x, y);

        return action;
    }

    private static FlowDocumentItemAction CreateNewAction(string actionTemplateName)
    {
        var action = new FlowDocumentItemAction(actionTemplateName, actionTemplateName);

        return action;
    }

    private static FlowDocumentItemAction CreateCsvAction(double x,
                                                          double y, 
                                                          string file,
                                                          ActionType actionType,
                                                          DelimitedReaderOptions options = null,
                                                          IFlowContext context = null)
    {
        // The caller's options object, when given, is changed here rather than copied.
        options ??= new DelimitedReaderOptions();
        options.FilePath = file;
        var builder = new DelimitedLayoutBuilder(options);

        // The cast requires the builder to return a DelimitedLayout for this file.
        var layout = (DelimitedLayout) builder.Build(context);
        layout.WriterOptions.FilePath = layout.ReaderOptions.FilePath = @file;
        return CreateCsvAction(ref x, ref y, @file, actionType, layout);
    }

    public static FlowDocumentItemAction CreateCsvAction(ref double x, 
                                                         ref double  y, 
                                                         string      file, 
                                                         ActionType  actionType,
                                                         DelimitedLayout layout, 
                                                         string name = "")
    {
        // Source maps to DelimitedSource and Lookup to FileLookup. Every other ActionType, not
        // only Destination, falls to DelimitedDest.
        var taskTemplate = actionType switch
        {
            ActionType.Source  => "DelimitedSource",
            ActionType.Lookup    => "FileLookup",
            _                    => "DelimitedDest"
        };
        
        var itemData = layout.ReaderOptions;
        layout.WriterOptions.FilePath = itemData.FilePath = @file;
        // A null or empty name is taken from the file name without extension, so "orders.csv"
        // yields "orders" before MakeValidName runs.
        if (string.IsNullOrEmpty(name))
        {
            name = @file.GetFileNameWithoutExtension().MakeValidName();
        }
        var action = CreateAction(x, y, taskTemplate, name);
        
        switch (actionType)
        {
            case ActionType.Source:
                ((DataflowItemDataSourceDelimited)action.ItemData).Layout = layout;
                break;
            // The lookup branch does not attach the layout. It records only the file type and the
            // path on the lookup map.
            case ActionType.Lookup:
                var lookupMap = (DataflowItemDataFileLookupMap)action.ItemData;
                lookupMap.LookupFileType = LookupFileType.Delimited;
                lookupMap.FilePath.SetPath(file, true);
                break;
            default:
                ((DataflowItemDataDestinationDelimited)action.ItemData).Layout = layout;
                break;
        }
        
        return action;
    }

    private static FlowDocumentItemAction CreateExcelAction(double x, 
                                                            double y, 
                                                            string file,
                                                            ActionType actionType,
                                                            string sheetName = null)
    {
        var options = new ExcelReaderOptions();

        // A null or empty sheetName leaves options.Sheet at its default.
        if (!string.IsNullOrEmpty(sheetName))
        {
            options.Sheet = sheetName;
        }

        var builder = new ExcelSingleSheetLayoutBuilder(file, options, null);

        var layout = (ExcelLayout) builder.Build(null);
        layout.WriterOptions.FilePath = layout.ReaderOptions.FilePath = @file;
        return CreateExcelAction(ref x, ref y, @file, actionType, layout);
    }

    public static FlowDocumentItemAction CreateExcelAction(ref double x, 
                                                           ref double  y, 
                                                           string      file, 
                                                           ActionType  actionType,
                                                           ExcelLayout layout,
                                                           string name = "")
    {
        // The mapping works as in the delimited case: any ActionType other than Source or Lookup
        // becomes an Excel destination.
        var taskTemplate = actionType switch
        {
            ActionType.Source  => "ExcelSource",
            ActionType.Lookup  => "FileLookup",
            _                  => "ExcelDest"
        };

        var itemData = layout.ReaderOptions;
        layout.WriterOptions.FilePath = itemData.FilePath = @file;

        var action = CreateAction(x, y, taskTemplate, 
            string.IsNullOrEmpty(name) ? @file.GetFileNameWithoutExtension().MakeValidName() : name);

        switch (actionType)
        {
            case ActionType.Source:
                ((DataflowItemDataSourceExcel)action.ItemData).Layout = layout;
                break;
            // As with delimited files, the lookup keeps only the path and LookupFileType.Excel,
            // not the layout.
            case ActionType.Lookup:
                var lookupMap = (DataflowItemDataFileLookupMap)action.ItemData;
                lookupMap.LookupFileType = LookupFileType.Excel;
                lookupMap.FilePath.SetPath(file, true);
                break;
            default:
                ((DataflowItemDataDestinationExcel)action.ItemData).Layout = layout;
                break;
        }

        return action;
    }

    /// <summary>
    /// The action gets no configuration and takes the template name as its name.
    /// </summary>
    public static FlowDocumentItemAction CreateConstantMapSource()
    {
        var actionItem = CreateAction(0, 0, "ConstantValue");
        return actionItem;
    }

    public static FlowDocumentItemAction CreateExpressionMap()
    {
        var actionItem = CreateAction(0, 0, "Expression");
        return actionItem;
    }

    /// <summary>
    /// Only the database info is set; the query text is not.
    /// </summary>
    public static FlowDocumentItemAction CreateSqlQuerySource(DatabaseInfo dbInfo, string name)
    {
        var expressionMapItem = CreateAction(0, 0, "SQLQuerySource", name);
        var itemData = (DataflowItemDataSourceSqlQuery)expressionMapItem.ItemData;
        itemData.DbInfo = dbInfo;

        return expressionMapItem;
    }

    /// <summary>
    /// As with the SQL query source, only the database info is set here.
    /// </summary>
    public static FlowDocumentItemAction CreateSqlQueryDestination(DatabaseInfo dbInfo, string name)
    {
        var expressionMapItem = CreateAction(0, 0, "SQLStatementDestination", name);
        var itemData = (DataflowItemDataDestinationSqlQuery)expressionMapItem.ItemData;
        itemData.DbInfo = dbInfo;

        return expressionMapItem;
    }

    public static FlowDocumentItemAction CreateFixedLengthSource(string filePath, IFlowContext context)
    {
        var layoutName = filePath.GetFileNameWithoutExtension().MakeValidName();

        // The nested initializer Layout = { ... } assigns the options onto the Layout object the
        // new item data already holds; it does not create a new Layout.
        var layout = new DataflowItemDataSourceFixed()
        {
            Name = layoutName,
            Layout =
            {
                WriterOptions = new FixedWriterOptions(),
                ReaderOptions = new FixedReaderOptions()
            },
            FilePath = filePath
        };
        
        // The layout is built with the given context before any action exists.
        layout.BuildLayout(context, LayoutBuildingModes.Default);

        var expressionMapItem = CreateAction(0, 0, "FixedLengthSource", layoutName);
        // The item data produced by the template is replaced by the object built above.
        expressionMapItem.ItemData = layout;

        return expressionMapItem;
    }
}
