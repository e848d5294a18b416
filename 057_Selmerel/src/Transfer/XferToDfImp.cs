/*
 * Converts a loaded transfer setting into a dataflow document. It builds a Source and a
 * Destination action from the setting's layouts, then turns each field mapper of the first mapping
 * set into maps and helper actions such as an expression list, a parameter list and lookups. After
 * that it can add validation rule actions and a record-level log action. The fields Source,
 * Destination, _ExpressionList and _ParameterList hold state shared by all of these steps. Source
 * and Destination must be set before any mapper is converted, because GetStartPath and GetEndPath
 * read their names. SQL text is also rewritten so that certain literal comparisons become
 * references to Variables parameters.
 */
using System.Drawing;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Common = Selmerel.Core.Common;

namespace Selmerel.Transfer
{
    internal class XferToDfImp
    {
        /// <summary>
        /// The setting is changed during conversion: SQL statements are rewritten in place, and
        /// validation rule lists are cleared after they move into the dataflow.
        /// </summary>
        private readonly TransferSetting Setting;
        private DataflowDocument Dataflow;
        /// <summary>
        /// Used only to derive the default profile log path.
        /// </summary>
        private string xferFilePath;
        private const string STR_Record = "Record";
        private const string STR_Source = "Source";
        private const string STR_Destination = "Destination";
        private const string STR_Validation = "Validation";
        private const string STR_Out = "Out_";
        private const string STR_Expressions = "Expressions";
        /// <summary>
        /// This is the action name that rewritten SQL refers to in its $(Variables.NAME)
        /// references.
        /// </summary>
        private const string STR_Parameters = "Variables";
        private const string STR_Profile = "Profile";
        /// <summary>
        /// Created lazily by the first expression, after which every expression field goes into
        /// this one action.
        /// </summary>
        private FlowDocumentItemAction _ExpressionList;
        /// <summary>
        /// Created lazily by ConvertConstantMapper or AddParameter and shared by both.
        /// </summary>
        private FlowDocumentItemAction _ParameterList;
        /// <summary>
        /// Item data of the Destination and Source actions; both stay null until ConvertDestination
        /// or ConvertSource matches a layout type.
        /// </summary>
        private DataflowItemDataBase Destination;
        private DataflowItemDataBase Source;
        /// <summary>
        /// Holds the last TableLookupMapper converted for each table. A later mapper for the same
        /// table and the same source field reuses that action instead of adding a new one.
        /// </summary>
        private readonly Dictionary<TableInfo, TableLookupMapper> lookupMappers = new();

        public XferToDfImp(TransferSetting setting, string filePath)
        {
            Setting = setting;
            xferFilePath = filePath;
        }

        /// <summary>
        /// Column names paired with literal values that GetParameterizedSql searches for. param1
        /// and param11 share val1, and param2 and param22 share val2. Each match becomes a
        /// Variables parameter named after the column.
        /// </summary>
        private string param1 = "AQID";
        private string param11 = "ACQ_ID";
        private string val1 = "WCS0216HP1";

        private string param2 = "EVNTCD";
        private string param22 = "EVNT_CL_CD";
        private string val2 = "FN01";
        

        public DataflowDocument CreateDataflow()
        {
            // A new document is built on each call, while the other conversion state stays on the
            // instance.
            Dataflow = new DataflowDocument();

            // The order matters: Source and Destination must exist before ConvertMap builds paths
            // from their names.
            ConvertSource();
            ConvertDestination();
            ConvertMap();

            // Rule actions are added only for layouts that actually carry rules.
            if (Setting.Source.ValidationRules.Count > 0)
                ConvertValidationRules(STR_Source, Setting.Source);
            if (Setting.Destination.ValidationRules.Count > 0)
                ConvertValidationRules(STR_Destination, Setting.Destination);

            // A profile action is added unless logging is Off.
            if (Setting.LogOptions.LogLevel != LogLevelType.Off)
                AddRecordLevelProfile();

            // This runs last, after ConvertDbDestination and GetEndPath have already seen
            // Synchronize and chosen the Upsert port and Input_Upsert paths. Only then is the
            // destination's writer strategy set to AlwaysInsert.
            if ((Setting.Destination as DbLayout) != null &&
                ((Setting.Destination.WriterOptions as DbWriterOptions).WriteStrategy ==
                 DbWriteStrategyType.Synchronize))
                ((Dataflow.Actions[STR_Destination].ItemData as DataflowItemDataDestinationDatabase).DbWriterOptions as
                    DbWriterOptions).WriteStrategy = DbWriteStrategyType.AlwaysInsert;


            return Dataflow;
        }

        private void AddRecordLevelProfile()
        {
            var action = new FlowDocumentItemAction("Log", STR_Profile);
            // The log action is placed directly after the Destination action.
            Dataflow.InsertAction(action, STR_Destination, DropAction.InsertAfter, null, true);

            var itemData = (DataflowItemDataRecordLevelLog)action.ItemData;
            itemData.LogLevel = Setting.LogOptions.LogLevel;
            // Without a configured log path, the transfer file path with a .prof extension is
            // used, so a.xfer gives a.prof.
            itemData.FilePath.SetPath(
                string.IsNullOrEmpty(Setting.LogOptions.LogFilePath)
                    ? FilePath.ChangeExtension(xferFilePath, ".prof")
                    : Setting.LogOptions.LogFilePath, true);
        }

        private void ConvertMap()
        {
            // Only MappingSets[0] is converted.
            foreach (var map in Setting.Mapper.MappingSets[0].FieldMappers)
                ConvertMap(map);
        }

        private void ConvertMap(FieldMapperBase mapper)
        {
            // The destination path is validated against the destination layout, using the first
            // node of the path as the root, before dispatching on the mapper type. A mapper that
            // matches none of the listed types adds nothing.
            mapper.DestinationPath.Validate(Setting.Destination, mapper.DestinationFieldPath.GetFirstNode('.'));

            if (mapper is DirectFieldMapper dfd)
                ConvertDirectMapper(dfd);
            else if (mapper is TableLookupMapper tlm)
                ConvertTableLookupMapper(tlm);
            else if (mapper is CodeLookupMapper clm)
                ConvertCodeLookupMapper(clm);
            else if (mapper is MultiColumnLookupMapper mcm)
                ConvertMultiColumnLookupMapper(mcm);
            else if (mapper is ExpressionMapper xpm)
                ConvertExpressionMapper(xpm);
            else if (mapper is SqlStatementMapper sqm)
                ConvertSqlStatementMapper(sqm);
            else if (mapper is ValueMapper vlm)
                ConvertValueMapper(vlm);
        }

        private void ConvertValueMapper(ValueMapper valueMapper)
        {
            // A null value becomes an empty string before being stored as a string parameter.
            var text = valueMapper.Value ?? "";
            ConvertConstantMapper(text, valueMapper.DestinationFieldPath);
        }

        private void ConvertConstantMapper(string text, string destPath)
        {
            if (_ParameterList == null)
            {
                _ParameterList = new FlowDocumentItemAction("Parameters", STR_Parameters);
                Dataflow.AddAction(_ParameterList, true);
            }

            // Example: destination "Record.City" with value "X" adds parameter City = "X" and a
            // map from the parameter action's City to GetEndPath("Record.City").
            var itemData = (DataflowItemDataParameter)_ParameterList.ItemData;
            ParameterInfoSingleValue param = new()
            {
                Name = destPath.GetLastNode('.'), DataType = DataType.String, CurrentValueStr = text
            };
            itemData.Parameters.Add(param);
            AddRightMap(_ParameterList, destPath.GetLastNode('.'), GetEndPath(destPath));
        }


        private void ConvertDirectMapper(DirectFieldMapper mapper)
        {
            FlowDocumentItemMap map = new();
            // The map runs from the source field to the destination field.
            // ProcessTransformFunction may then change its value type or add an expression route.
            map.Start = GetStartPath(mapper.SourceFieldPath);
            map.End = GetEndPath(mapper.DestinationFieldPath);

            ProcessTransformFunction(mapper, map);
            Dataflow.Maps.Add(map);
        }

        private string GetStartPath(string path)
        {
            // The first node is replaced with the Source action name, so "Record.Id" becomes
            // "<Source.Name>.Id".
            return path.ReplaceNode(0, Source.Name, '.');
        }

        private string GetEndPath(string path)
        {
            var endPath = path;
            // The leading node is dropped only when more than one node exists, so "Record.Id"
            // becomes "Id" while a bare "Id" stays as it is.
            endPath = endPath.GetNodeCount('.') > 1 ? endPath.RemoveNode(0, '.') : endPath;

            // Database destinations are reached through a write port, which matches the port that
            // ConvertDbDestination selects. Example: "Record.Id" with Synchronize gives
            // "<Destination.Name>.Input_Upsert.Id".
            if (Setting.Destination is DbLayout writerOptions)
            {
                if (writerOptions.WriterOptions.WriteStrategy == DbWriteStrategyType.Synchronize)
                    endPath = "Input_Upsert" + "." + endPath;
                else
                    endPath = "Input_Insert" + "." + endPath;
            }

            return Destination.Name + "." + endPath;
        }

        private void ProcessTransformFunction(DirectMapperBase mapper, FlowDocumentItemMap map)
        {
            // A mapper with neither a function name nor expression text leaves the map untouched.
            if (string.IsNullOrEmpty(mapper.TransformFunctionName) &&
                string.IsNullOrEmpty(mapper.TransformExpressionText))
                return;

            var function = new TransformationFunction(mapper,
                mapper.TransformFunctionName, mapper.TransformExpressionText);
            // Special functions change only what the map carries, such as the field name or data
            // type, and produce no expression.
            if (function.IsSpecialFunction())
            {
                map.MapValueType = GetMapValueType(mapper.TransformFunctionName);
                return;
            }

            var x = function.BuildExpression();
            // An empty built expression adds nothing. Otherwise the expression is routed through
            // the shared expression list to the same destination field.
            if (string.IsNullOrEmpty(x)) return;

            ConvertExpressionMapper(x, mapper.DestinationFieldPath);
        }

        private MapValueType GetMapValueType(string functionName)
        {
            // Unrecognised names fall back to MapValueType.Value.
            return functionName switch
            {
                "FieldName" => MapValueType.FieldName,
                "FieldDataType" => MapValueType.FieldDataType,
                "FieldHeader" => MapValueType.FieldHeader,
                _ => MapValueType.Value
            };
        }

        private void ConvertTableLookupMapper(TableLookupMapper mapper)
        {
            // The schema falls back from the mapper to the DbInfo's TableSchema and then to its
            // Schema.
            var layout = new TableInfo(mapper.TableName,
                mapper.Schema ?? mapper.DbInfo.TableSchema ?? mapper.DbInfo.Schema);

            var action = DynamicActionBuilder.CreateDbLookup(mapper.DbInfo, layout);

            // A repeated table with the same source field only gets a new right map from the
            // action name to this destination. If the source field differs, the dictionary entry
            // is overwritten and another lookup action is added.
            if (lookupMappers.TryGetValue(layout, out var key) &&
                key.SourceFieldPath == mapper.SourceFieldPath)
            {
                AddRightMap(action, mapper.ResultValueFieldName, GetEndPath(mapper.DestinationFieldPath));
                return;
            }

            lookupMappers[layout] = mapper;

            Dataflow.Actions.Add(action);
            AddMapsForNewAction(mapper, action, mapper.LookupValueFieldName, mapper.ResultValueFieldName);
        }

        private void AddMapsForNewAction(DirectMapperBase mapper, FlowDocumentItemAction action, string inboundField,
            string outboundField)
        {
            // The left map feeds the source field into the action, and the right map carries the
            // action's output to the destination.
            AddLeftMap(action, GetStartPath(mapper.SourceFieldPath), inboundField);
            AddRightMap(action, outboundField, GetEndPath(mapper.DestinationFieldPath));
        }

        private void AddRightMap(FlowDocumentItemAction action, string startField, string endField)
        {
            FlowDocumentItemMap map = new();
            // The start field is prefixed with the action name, while the end must already be a
            // full path.
            map.Start = action.Name + "." + startField;
            map.End = endField;
            Dataflow.Maps.Add(map);
        }

        private void AddLeftMap(FlowDocumentItemAction action, string startField, string endField)
        {
            FlowDocumentItemMap map = new();
            map.Start = startField;
            // This mirrors AddRightMap: the start is a full path, and the end is prefixed with the
            // action name.
            map.End = action.Name + "." + endField;
            Dataflow.Maps.Add(map);
        }

        private void ConvertCodeLookupMapper(CodeLookupMapper mapper)
        {
            // The action is named after the last node of the destination path and uses Value as
            // both its input and its output field.
            var action = CreateAction("ListLookup", mapper.DestinationFieldPath.GetLastNode('.'));

            var itemData = (DataflowItemDataCodeLookupMap)action.ItemData;
            itemData.LookupList.AddRange(mapper.LookupList);
            itemData.IsCaseSensitive = mapper.IsCaseSensitive;
            itemData.UnmappedValueOption = mapper.UnmappedValueOption;
            itemData.UnmappedValueDefault = mapper.UnmappedValueDefault;

            AddMapsForNewAction(mapper, action, "Value", "Value");
        }

        private void ConvertMultiColumnLookupMapper(MultiColumnLookupMapper mapper)
        {
            var action = CreateAction("DBLookup", Common.MakeValidName(mapper.TableName));
            var itemData = (DataflowItemDataDbLookupMap)action.ItemData;

            itemData.DbInfo = mapper.DbInfo;
            itemData.TableInfo = mapper.DbInfo.TableInfo;

            // Column lookup paths and the output destination path are passed on exactly as the
            // mapper stores them, without GetStartPath or GetEndPath.
            foreach (var column in mapper.Columns)
                AddLeftMap(action, column.LookupFieldName, column.Name);

            AddRightMap(action, Common.MakeValidName(mapper.OutputColumnName), mapper.DestinationFieldPath);
        }

        private void ConvertExpressionMapper(ExpressionMapper expressionMapper)
        {
            var text = expressionMapper.ExpressionText;
            var destPath = expressionMapper.DestinationFieldPath;

            ConvertExpressionMapper(text, destPath);
        }

        private void ConvertExpressionMapper(string text, string destPath)
        {
            if (_ExpressionList == null)
            {
                _ExpressionList = new FlowDocumentItemAction("Expression", STR_Expressions);
                // The expression list is inserted right after the Source action the first time it
                // is needed.
                Dataflow.InsertAction(_ExpressionList, STR_Source, DropAction.InsertAfter, null, true);
            }

            var actionLayout = ((DataflowItemDataExpressionList)_ExpressionList.ItemData).Layout;

            RecordField field = new()
            {
                Name = STR_Out + destPath.GetLastNode('.'),
                DataType = DataType.String
            };

            NetInterpreter interpreter = new(false);

            // References to the source layout's name in the expression text are renamed to the
            // expression list's name, so the expression reads its inputs from that action.
            field.Expression = interpreter.Rename(text, Setting.Source.Name, _ExpressionList.Name);

            actionLayout.Fields.Add(field);

            // Example: destination "Record.Total" adds a string field Out_Total and a map from the
            // expression list's Out_Total to GetEndPath("Record.Total").
            AddRightMap(_ExpressionList, STR_Out + destPath.GetLastNode('.'), GetEndPath(destPath));
        }

        private void ConvertSqlStatementMapper(SqlStatementMapper mapper)
        {
            // The statement is rewritten before the lookup action is created, so the action
            // receives the SQL with the variable references. A match may also create the parameter
            // list.
            mapper.Statement = GetParameterizedSql(mapper.Statement, param1, val1);
            mapper.Statement = GetParameterizedSql(mapper.Statement, param11, val1);
            mapper.Statement = GetParameterizedSql(mapper.Statement, param2, val2);
            mapper.Statement = GetParameterizedSql(mapper.Statement, param22, val2);

            var action = DynamicActionBuilder.CreateSqlStatementLookup(
                mapper.DbInfo, mapper.Statement, mapper.DestinationFieldPath.GetLastNode('.'));

            var itemData = (DataflowItemDataSqlStatementMap2)action.ItemData;
            var layout = itemData.Layout;
            Dataflow.Actions.Add(action);

            var paramseachstring1 = "{Source.LoanNumber}";
            var paramseachstring2 = "{Source.LOANNUMBER}";
            var paramseachstring3 = "{Source.LOANNO}";
            // All three placeholder spellings are tried against the action's SQL.
            AdAtParameter(action, itemData, layout, paramseachstring1);
            AdAtParameter(action, itemData, layout, paramseachstring2);
            AdAtParameter(action, itemData, layout, paramseachstring3);

            if (mapper.SourcePath != null)
            {
                // The source path is validated against the source layout with "Record" as the root
                // before its field is added to the lookup layout.
                mapper.SourcePath.Validate(Setting.Source, "Record");
                layout.Fields.Add(new DbLayoutField
                {
                    Name = mapper.SourceFieldPath.GetLastNode('.'),
                    DataType = mapper.SourcePath.DataType
                });
            }

            layout.Fields.Add(new DbLayoutField
            {
                Name = mapper.DestinationFieldPath.GetLastNode('.'),
                DataType = mapper.DestinationPath.DataType
            });

            // With a source field, the lookup is fed from the source and mapped to the
            // destination. Without one, only the output map is added.
            if (!string.IsNullOrEmpty(mapper.SourceFieldPath))
                AddMapsForNewAction(mapper, action, mapper.SourceFieldPath.GetLastNode('.'),
                    mapper.DestinationFieldPath.GetLastNode('.'));
            else
                AddRightMap(action, mapper.DestinationFieldPath.GetLastNode('.'), GetEndPath(mapper.DestinationFieldPath));
        }

        private void AdAtParameter(FlowDocumentItemAction action, DataflowItemDataSqlStatementMap2 itemData,
            BaseLayout layout, string paramsearchstring1)
        {
            var replacement = "@LOANNUMBER";

            if (itemData.SqlStatement.Contains(paramsearchstring1))
            {
                // Every occurrence of the placeholder becomes @LOANNUMBER, and an input field
                // named IN_LOANNUMBER is added for it.
                itemData.SqlStatement = itemData.SqlStatement.Replace(paramsearchstring1, replacement);
                layout.Fields.Add(new DbLayoutField
                {
                    Name = "IN_LOANNUMBER",
                    DataType = DataType.String,
                    FieldRoles = FieldRoles.Input,
                });
                // The braces are stripped, so "{Source.LoanNumber}" gives a left map from
                // Source.LoanNumber to IN_LOANNUMBER.
                AddLeftMap(action, paramsearchstring1.Trim('{', '}'), "IN_LOANNUMBER");
            }
        }
        

        private void ConvertSource()
        {
            // The checks run in order and the first match wins. A layout type that is not listed
            // creates no Source action.
            if (Setting.Source as SqlQueryLayout != null)
                ConvertSQLSource(Setting.Source, "SQLQuerySource");
            else if (Setting.Source as DbLayout != null)
                ConvertSource(Setting.Source, "DatabaseSource");
            else if (Setting.Source as QueryLayout != null)
                ConvertSource(Setting.Source, "DataModelSource");
            else if (Setting.Source as DelimitedLayout != null)
                ConvertSource(Setting.Source, "DelimitedSource");
            else if (Setting.Source as FixedLayout != null)
                ConvertSource(Setting.Source, "FixedLengthSource");
            else if (Setting.Source as ExcelLayout != null)
                ConvertSource(Setting.Source, "ExcelSource");
            else if (Setting.Source as Selmerel.Transfer.Cobol.CobolLayout != null)
                ConvertSource(Setting.Source, "COBOLSource");
            else if (Setting.Source as XmlLayout != null)
                ConvertSource(Setting.Source, "XmlSource");
        }

        private void ConvertSQLSource(BaseLayout source, string sQLQuerySource)
        {
            var sqlquerylayout = source as SqlQueryLayout;
            // The SQL is rewritten for each column name before the source action takes the layout.
            HandleParameterConversion(sqlquerylayout, param1, val1);
            HandleParameterConversion(sqlquerylayout, param11, val1);
            HandleParameterConversion(sqlquerylayout, param22, val2);
            HandleParameterConversion(sqlquerylayout, param2, val2);
            ConvertSource(source, sQLQuerySource);
        }

        private void HandleParameterConversion(SqlQueryLayout sqlquerylayout, string paramName, string paramvalue)
        {
            sqlquerylayout.SqlStatement = GetParameterizedSql(sqlquerylayout.SqlStatement, paramName, paramvalue);
        }

        private string GetParameterizedSql(string sql, string paramName, string paramvalue)
        {
            // Example: column COL with value V turns "COL = 'V'" or "col = 'V'" into "COL =
            // '$(Variables.COL)'" and adds parameter COL = "V". Matching needs exactly " = '"
            // spacing and the value's exact case.
            var pattern = paramName + " = '" + paramvalue + "'";
            var pattern2 = paramName.ToLower() + " = '" + paramvalue + "'";
            var replacement = paramName + " = '$(Variables." + paramName + ")'";
            if (sql.Contains(pattern))
            {
                AddParameter(paramName, paramvalue);
                sql = sql.Replace(pattern, replacement);
            }

            if (sql.Contains(pattern2))
            {
                AddParameter(paramName, paramvalue);
                sql = sql.Replace(pattern2, replacement);
            }

            return sql;
        }

        private void AddParameter(string paramName, string currentVal)
        {
            if (_ParameterList == null)
            {
                _ParameterList = new FlowDocumentItemAction("Parameters", STR_Parameters);
                Dataflow.AddAction(_ParameterList, true);
            }

            var itemData = (DataflowItemDataParameter)_ParameterList.ItemData;

            // A parameter name that is already present is not added again, so repeated matches
            // keep the first value.
            if (itemData.Parameters.Contains(paramName)) return;

            ParameterInfoSingleValue param = new ParameterInfoSingleValue
            {
                Name = paramName, DataType = DataType.String, CurrentValueStr = currentVal
            };
            itemData.Parameters.Add(param);
        }

        private void ConvertValidationRules(string name, BaseLayout layout)
        {
            var validations = layout.ValidationRules;
            var action = new FlowDocumentItemAction("DataQualityRule", STR_Record);

            // Source rules go before the Source action, and Destination rules go after the
            // Destination action.
            Dataflow.InsertAction(action, name, name == STR_Source ? DropAction.InsertBefore : DropAction.InsertAfter,
                null, true);

            ((DataflowItemDataRules)action.ItemData).RulesList.AddRange(validations);

            // Renames references from the old name, for example "SourceValidation", to the new
            // rule action's name.
            Dataflow.ObjectRenamed(name + STR_Validation, STR_Record);

            // The layout's rules are cleared so that they live only in the rule action.
            layout.ValidationRules.Clear();
        }

        private FlowDocumentItemAction ConvertDestination(BaseLayout layout, string templateName)
        {
            var action = CreateAction(templateName, STR_Destination);
            var data = (DataflowItemDataWithLayout)action.ItemData;
            data.Layout = layout;
            // Recording the item data here is what lets GetEndPath use Destination.Name.
            Destination = data;

            return action;
        }

        private void ConvertSource(BaseLayout layout, string templateName)
        {
            var itemData = (DataflowItemDataWithLayout)CreateAction(templateName, STR_Source).ItemData;
            itemData.Layout = layout;
            Source = itemData;
        }

        private FlowDocumentItemAction CreateAction(string templateName, string actionName)
        {
            var action = new FlowDocumentItemAction(templateName, actionName);
            Dataflow.Actions.Add(action);

            // The node is placed at the origin and expanded.
            action.NodeBounds = action.GetBoundsInfo(PointF.Empty.X, PointF.Empty.Y, action.ActionTemplate);
            action.NodeBounds.NormalBounds.IsExpanded = true;

            return action;
        }

        private void ConvertDbDestination(DbLayout layout)
        {
            var action = ConvertDestination(layout, "DatabaseDest");
            var itemData = (DataflowItemDataDestinationDatabase)action.ItemData;

            // The Upsert port is chosen for Synchronize and the Insert port otherwise, matching
            // the Input_Upsert and Input_Insert prefixes in GetEndPath.
            itemData.PortType = WritePortType.OneForEachAction;

            if (layout.WriterOptions.WriteStrategy == DbWriteStrategyType.Synchronize)
                itemData.WritePorts = WritePorts.Upsert;
            else
                itemData.WritePorts = WritePorts.Insert;

            itemData.DbWriterOptions = layout.WriterOptions;
        }

        private void ConvertDestination()
        {
            // The database layout is checked first, and a destination type that is not listed
            // creates no Destination action.
            if (Setting.Destination as DbLayout != null)
                ConvertDbDestination(Setting.Destination as DbLayout);
            else if (Setting.Destination as DelimitedLayout != null)
                ConvertDestination(Setting.Destination, "DelimitedDest");
            else if (Setting.Destination as FixedLayout != null)
                ConvertDestination(Setting.Destination, "FixedDest");
            else if (Setting.Destination as ExcelLayout != null)
                ConvertDestination(Setting.Destination, "ExcelDest");
            else if (Setting.Destination as XmlLayout != null)
                ConvertDestination(Setting.Destination, "XmlDest");
        }
    }
}
