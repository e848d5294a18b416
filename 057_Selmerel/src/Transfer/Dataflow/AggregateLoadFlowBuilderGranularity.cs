/*
 * Builds the dataflow pieces that fill an aggregate's date-dimension columns at the granularity
 * chosen in the aggregate wizard. AddGranularityMaps selects the relationships that run from a
 * date dimension to the selected fact and, for each field kept in the final layout, picks a case
 * by granularity name. At day level it only returns a direct map. At year, week, month or quarter
 * level it writes a chain straight into _AggregateDocument: an optional lookup on the date
 * dimension, an optional expression action that builds an integer key, a lookup on the granularity
 * table, and a map into the aggregate field. Expression actions get unique names from the
 * document, while every granularity lookup is named from DateDimTable.ActionName.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.RulesEngine;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.Dataflow;

    /// <summary>
    /// Relies on the base class for _DataModelInfo, _AggregateDocument, DataModel and
    /// CreateDbLookupAction; its methods mutate the shared _AggregateDocument instead of returning
    /// what they build.
    /// </summary>
    internal class AggregateLoadFlowBuilderGranularity : AggregateLoadFlowBuilderDbLookupBase
    {
        public AggregateLoadFlowBuilderGranularity(DataModelInfo dataModelInfo, DataflowDocument aggregateDocument) : base(dataModelInfo, aggregateDocument)
        {
        }

        #region Add Fact Maps for Granularity.

        /// <summary>
        /// Only the "DimDate" case adds to the returned list; the other granularities add their
        /// actions and maps to _AggregateDocument directly, so for them the list comes back empty.
        /// </summary>
        public List<FlowDocumentItemMap> AddGranularityMaps(DataModelItemAggregateWizard _itemData, FlowDocumentItemAction source)
        {
            var maps = new List<FlowDocumentItemMap>();
            var selectedFact = _itemData.GetSelectedFact(_DataModelInfo.ModelDocument);
            var dataModelDocument = (DataModelDocument)_DataModelInfo.ModelDocument;
            // A relationship qualifies when its parent action holds date-dimension item data, its
            // child is the selected fact and it is not a business-rule relationship.
            var relationships = dataModelDocument.Relationships.Where(x =>
                dataModelDocument.Actions[x.ParentActionName].ItemData is AbstractDataModelItemDataDateDimension &&
                x.ChildActionName == selectedFact.Name && x.RelationshipType != RelationshipType.BusinessRule);

            foreach (var relationship in relationships)
            {
                // Only the first element of each relationship is used; a fact named Sales with
                // child element OrderDate gives the aggregate field name Sales_OrderDate.
                var child = $"{selectedFact.Name}_" + relationship.Elements[0].ChildElement;

                // Relationships whose prefixed field was dropped from the final layout produce
                // nothing.
                if (!_itemData.FinalLayout.Fields.Contains(child))
                    continue;

                // A granularity name matching none of the cases adds no map and no action for that
                // relationship.
                switch (_itemData.SelectedGranularity)
                {
                    case "DimDate":
                        // Day granularity needs no key conversion, so the source column feeds the
                        // aggregate field unchanged.
                        maps.Add(new FlowDocumentItemMap { Start = source.Name + "." + relationship.Elements[0].ChildElement,
                            End = _itemData.Name + "." + child });
                        break;

                    case "DimDateYear":
                        AddDbYearlyLookup(relationship, _itemData, source.Name);
                        break;

                    case "DimDateWeek":
                        AddDbWeeklyLookup(relationship, _itemData, source.Name);
                        break;

                    case "DimDateMonth":
                        AddDbMonthlyLookup(relationship, _itemData, source.Name);
                        break;

                    case "DimDateQuarter":
                        AddDbQuarterlyLookup(relationship, _itemData, source);
                        break;
                }
            }

            return maps;
        }

        /// <summary>
        /// The source date feeds the date-dimension lookup's Key, the lookup's Year output feeds
        /// the granularity lookup's YearKey, and YearKey feeds the aggregate field; no expression
        /// is needed because Year is used as the key as is. A new date-dimension lookup is created
        /// on every call.
        /// </summary>
        private void AddDbYearlyLookup(FlowDocumentItemRelationship relationship, DataModelItemAggregateWizard _itemData, string sourceActionName)
        {
            var selectedFact = _itemData.GetSelectedFact(_DataModelInfo.ModelDocument);

            var lookupInfo = new LoadLookupInfo
            {
                Relationship = relationship,
                DimLayout = _itemData.FinalLayout
            };

            // The chained assignment stores the created action both on lookupInfo and in the local
            // used to name the maps.
            var lookup = lookupInfo.LookupAction = CreateDbLookupAction(lookupInfo);

            // Connect Dimension Business Key to 'Date' field.
            _AggregateDocument.Maps.Add(new FlowDocumentItemMap {
                Start = sourceActionName + "." + relationship.Elements[0].ChildElement, End = lookup.Name + ".Key" });

            var dbLookupGranularityInfo = SetGranularityLookupInfo(_itemData);

            _AggregateDocument.Maps.Add(new FlowDocumentItemMap { Start = lookup.Name + ".Year",
                End = dbLookupGranularityInfo.Name + ".YearKey" });
            _AggregateDocument.Maps.Add(new FlowDocumentItemMap { Start = dbLookupGranularityInfo.Name + ".YearKey",
                End = $"{_itemData.Name}.{selectedFact.Name}_{relationship.Elements[0].ChildElement}" });
        }

        /// <summary>
        /// Same lookup-then-granularity chain as the yearly case, but the key is composed from the
        /// date dimension's Year and Quarter by an expression action.
        /// </summary>
        private void AddDbQuarterlyLookup(FlowDocumentItemRelationship relationship, DataModelItemAggregateWizard _itemData, FlowDocumentItemAction source)
        {
            var selectedFact = _itemData.GetSelectedFact(_DataModelInfo.ModelDocument);

            var lookupInfo = new LoadLookupInfo
            {
                Relationship = relationship,
                DimLayout = _itemData.FinalLayout
            };

            // When the document's actions contain lookupInfo.EntityName, the action stored under
            // lookupInfo.Name is used; otherwise a new date-dimension lookup is created.
            var lookup = lookupInfo.LookupAction = _AggregateDocument.Actions.Contains(lookupInfo.EntityName)
                ? _AggregateDocument.Actions[lookupInfo.Name]
                : CreateDbLookupAction(lookupInfo);

            // Connect Dimension Business Key to 'Date' field.
            _AggregateDocument.Maps.Add(new FlowDocumentItemMap { Start = source.Name + "." + relationship.Elements[0].ChildElement, End = lookup.Name + ".Key" });

            FlowDocumentItemAction dbLookupItemAction = SetGranularityLookupInfo(_itemData);

            // The quarter expression reads Year and Quarter from the date-dimension lookup, and
            // its Output is mapped to the granularity lookup's QuarterKey.
            var quarterFunction = AddQuarterFunction(lookup.Name);
            var Lookup2QuarterMap = new FlowDocumentItemMap { Start = quarterFunction.Name + ".Output", End = dbLookupItemAction.Name + ".QuarterKey" };
            // AddMap returns a task, and Wait blocks until the map is added before the method goes
            // on.
            _AggregateDocument.AddMap(Lookup2QuarterMap).Wait();
            var Quarter2FactMap = new FlowDocumentItemMap { Start = dbLookupItemAction.Name + ".QuarterKey",
                End = _itemData.Name + "." + selectedFact.Name + "_" + relationship.Elements[0].ChildElement };
            _AggregateDocument.AddMap(Quarter2FactMap).Wait();
        }

        /// <summary>
        /// Unlike the other cases, no date-dimension lookup is used: the month key is cut directly
        /// from the source value's text by an expression action.
        /// </summary>
        private void AddDbMonthlyLookup(FlowDocumentItemRelationship relationship, DataModelItemAggregateWizard _itemData, string sourceActionName)
        {
            var selectedFact = _itemData.GetSelectedFact(_DataModelInfo.ModelDocument);

            // Add lookup to granularity table here i.e DimMonth / DimWeek / DimQuarter.
            var dbLookupItemAction = SetGranularityLookupInfo(_itemData);

            // Add Month Expression for Monthly Lookup here.
            FlowDocumentItemAction expressionAction = AddExpressionForMonthly();

            // Three maps form the chain: source column to expression Input, expression Output to
            // the granularity lookup's MonthKey, and MonthKey to the aggregate field.
            var factToMonthMap = new FlowDocumentItemMap { Start = sourceActionName + "." + relationship.Elements[0].ChildElement, End = expressionAction.Name + ".Input" };
            var monthToLookupMap = new FlowDocumentItemMap { Start = expressionAction.Name + ".Output", End = dbLookupItemAction.Name + ".MonthKey" };
            var lookupToFactMap = new FlowDocumentItemMap { Start = dbLookupItemAction.Name + ".MonthKey", End = _itemData.Name + "." + selectedFact.Name + "_" + relationship.Elements[0].ChildElement };

            _AggregateDocument.Maps.Add(factToMonthMap);
            _AggregateDocument.Maps.Add(monthToLookupMap);
            _AggregateDocument.Maps.Add(lookupToFactMap);
        }

        /// <summary>
        /// Like the quarterly case, but the key is built from the date dimension's Year, Month and
        /// WeekOfMonth and is read from the expression's Result field.
        /// </summary>
        private void AddDbWeeklyLookup(FlowDocumentItemRelationship relationship, DataModelItemAggregateWizard _itemData, string sourceName)
        {
            var selectedFact = _itemData.GetSelectedFact(_DataModelInfo.ModelDocument);

            var lookupInfo = new LoadLookupInfo
            {
                Relationship = relationship,
                DimLayout = _itemData.FinalLayout
            };

            // When the document's actions contain lookupInfo.EntityName, the action stored under
            // lookupInfo.Name is used; otherwise a new date-dimension lookup is created.
            var lookup = lookupInfo.LookupAction = _AggregateDocument.Actions.Contains(lookupInfo.EntityName)
                ? _AggregateDocument.Actions[lookupInfo.Name]
                : CreateDbLookupAction(lookupInfo);

            // Connect Dimension Business Key to 'Date' field.
            _AggregateDocument.Maps.Add(new FlowDocumentItemMap { Start = sourceName + "." + relationship.Elements[0].ChildElement, End = lookup.Name + ".Key" });

            FlowDocumentItemAction dbLookupItemAction = SetGranularityLookupInfo(_itemData);

            // The weekly expression is wired to the lookup's Year, Month and WeekOfMonth outputs
            // inside AddExpressionForWeekly.
            FlowDocumentItemAction expressionWorkflow = AddExpressionForWeekly(lookup);

            _AggregateDocument.Maps.Add(new FlowDocumentItemMap { Start = expressionWorkflow.Name + ".Result", End = dbLookupItemAction.Name + ".WeekKey" });
            _AggregateDocument.Maps.Add(new FlowDocumentItemMap { Start = dbLookupItemAction.Name + ".WeekKey", 
                End = _itemData.Name + "." + selectedFact.Name + "_" + relationship.Elements[0].ChildElement });
        }

        #region Functions

        /// <summary>
        /// Creates an Expression action with non-output Year and Quarter inputs and an Output field
        /// holding the quarter key expression, then maps the named lookup's Year and Quarter to
        /// those inputs.
        /// </summary>
        private FlowDocumentItemAction AddQuarterFunction(string dateDimensionLookupName)
        {
            var expressionActionName = _AggregateDocument.Actions.GetUniqueName("QuarterExpression");

            var quarterFunction = new FlowDocumentItemAction("Expression", expressionActionName);
            // The cast assumes an "Expression" action's item data implements IHasLayout; otherwise
            // it throws InvalidCastException.
            var quarterHasLayout = (IHasLayout)quarterFunction.ItemData;

            quarterHasLayout.Layout.Fields.Add(new RecordField(new MetaElement("Year")) {IsOutput = false });
            quarterHasLayout.Layout.Fields.Add(new RecordField(new MetaElement("Quarter")) { IsOutput = false });

            var expression = BuildExpressionForQuarter();

            var outputField = new RecordField(new MetaElement("Output"))
            {
                Expression = expression,
                IsOutput = true,
            };

            quarterHasLayout.Layout.Fields.Add(outputField);

            var dbLookup2Quarter_LookupYear = new FlowDocumentItemMap { Start = dateDimensionLookupName + ".Year", End = quarterHasLayout.Name + ".Year" };
            var dbLookup2Quarter_LookupQuarter = new FlowDocumentItemMap { Start = dateDimensionLookupName + ".Quarter", End = quarterHasLayout.Name + ".Quarter" };

            // The action goes into the document first, and its two input maps are added after it.
            _AggregateDocument.Actions.Add(quarterFunction);
            _AggregateDocument.AddMap(dbLookup2Quarter_LookupYear).Wait();
            _AggregateDocument.AddMap(dbLookup2Quarter_LookupQuarter).Wait();
            return quarterFunction;
        }

        /// <summary>
        /// Composes ToInteger(Concatenate(ToString(Year), ToString(Quarter))) with no padding, so
        /// Year 2001 and Quarter 4 give the text "20014" and the key 20014.
        /// </summary>
        private static string BuildExpressionForQuarter()
        {

            var quarterString = new AeFunction("ToString", new AeConstant("Quarter"));
            var yearString = new AeFunction("ToString", new AeConstant("Year"));
            var yearQuarter = new AeFunction("Concatenate", yearString, quarterString);
            string expression = $"ToInteger({yearQuarter})";
            return expression;
        }

        /// <summary>
        /// Creates an Expression action with one non-output Input field and an Output field holding
        /// the month expression; unlike the quarter and week builders, it adds no maps itself.
        /// </summary>
        private FlowDocumentItemAction AddExpressionForMonthly()
        {
            var expressionActionName = _AggregateDocument.Actions.GetUniqueName("MonthExpression");

            var monthFunction = new FlowDocumentItemAction("Expression", expressionActionName);
            var monthFunctionHasLayout = (IHasLayout)monthFunction.ItemData;

            monthFunctionHasLayout.Layout.Fields.Add(new RecordField(new MetaElement("Input")) { IsOutput = false });

            var expression = BuildExpressionForMonth();

            var outputField = new RecordField(new MetaElement("Output"))
            {
                Expression = expression,
                IsOutput = true,
            };

            monthFunctionHasLayout.Layout.Fields.Add(outputField);
            _AggregateDocument.Actions.Add(monthFunction);
            return monthFunction;
        }

        /// <summary>
        /// Takes the first six characters of the input's text and converts them to an integer, so
        /// an input whose text is 12345678 gives "123456" and then 123456.
        /// </summary>
        private static string BuildExpressionForMonth()
        {
            var inputAsString = new AeFunction("ToString", new AeConstant("Input"));
            var substring = new AeFunction("Substring", inputAsString, new AeConstant(0), new AeConstant(6));
            string expression = $"ToInteger({substring})";
            return expression;
        }

        /// <summary>
        /// The action is added to the document before its fields are set. Year, Month and
        /// WeekOfMonth inputs are filled from the given lookup's outputs of the same names, and
        /// Result carries the week key.
        /// </summary>
        private FlowDocumentItemAction AddExpressionForWeekly(FlowDocumentItemAction lookup)
        {
            var expressionActionName = _AggregateDocument.Actions.GetUniqueName("WeekExpression");

            var weeklyFunction = new FlowDocumentItemAction("Expression", expressionActionName);
            _AggregateDocument.Actions.Add(weeklyFunction);

            var weeklyFunctionHasLayout = (IHasLayout)weeklyFunction.ItemData;
            weeklyFunctionHasLayout.Layout.Fields.Add(new RecordField(new MetaElement("Year")));
            weeklyFunctionHasLayout.Layout.Fields.Add(new RecordField(new MetaElement("Month")));
            weeklyFunctionHasLayout.Layout.Fields.Add(new RecordField(new MetaElement("WeekOfMonth")));

            var expression = BuildExpressionForWeek();

            var outputField = new RecordField(new MetaElement("Result"))
            {
                Expression = expression,
                IsOutput = true,
            };

            weeklyFunctionHasLayout.Layout.Fields.Add(outputField);

            var dbLookup2Function_LookupYear = new FlowDocumentItemMap { Start = lookup.Name + ".Year", End = weeklyFunction.Name + ".Year" };
            var dbLookup2Function_LookupMonth = new FlowDocumentItemMap { Start = lookup.Name + ".Month", End = weeklyFunction.Name + ".Month" };
            var dbLookup2Function_LookupBusinessKey = new FlowDocumentItemMap { Start = lookup.Name + ".WeekOfMonth", End = weeklyFunction.Name + ".WeekOfMonth" };

            // These maps go through Maps.Add directly rather than through the awaited AddMap used
            // by the quarter function.
            _AggregateDocument.Maps.Add(dbLookup2Function_LookupYear);
            _AggregateDocument.Maps.Add(dbLookup2Function_LookupMonth);
            _AggregateDocument.Maps.Add(dbLookup2Function_LookupBusinessKey);
            return weeklyFunction;
        }

        /// <summary>
        /// Concatenates Year, Month and WeekOfMonth as text without padding before converting, so
        /// Year 2001, Month 7 and WeekOfMonth 2 give "200172" and the key 200172.
        /// </summary>
        private static string BuildExpressionForWeek()
        {
            var yearAsString = new AeFunction("ToString", new AeConstant("Year"));
            var monthAsString = new AeFunction("ToString", new AeConstant("Month"));
            var yearMonth = new AeFunction("Concatenate", yearAsString, monthAsString);
            var weekOfMonthAsString = new AeFunction("ToString", new AeConstant("WeekOfMonth"));
            var yearMonthWeek = new AeFunction("Concatenate", yearMonth, weekOfMonthAsString);
            string expression = $"ToInteger({yearMonthWeek})";
            return expression;
        }

        #endregion

        /// <summary>
        /// Creates a Function action, sets its function to the display form of the last function
        /// registered under that name, and adds it to the document expanded to 200 by 150.
        /// </summary>
        private FlowDocumentItemAction CreateLastFunction(string functionName)
        {
            FlowDocumentItemAction function = new FlowDocumentItemAction("Function", functionName);

            var itemData = (DataflowItemDataFunctionMap)function.ItemData;

            // Last throws if GetFunction yields no function for the name.
            var functionItem = JaldaLinContext.Functions.Functions.GetFunction(functionName).Last();
            itemData.Function = functionItem.Display;
            _AggregateDocument.AddAction(function, false);
            function.NodeBounds.NormalBounds.IsExpanded = true;
            function.NodeBounds.NormalBounds.Width = 200;
            function.NodeBounds.NormalBounds.Height = 150;

            return function;
        }

        /// <summary>
        /// Creates the lookup on the granularity table with a static cache and adds it to the
        /// document. The table name and schema come from the granularity dimension chosen for the
        /// wizard, and the action name comes from DateDimTable.ActionName.
        /// </summary>
        private FlowDocumentItemAction SetGranularityLookupInfo(DataModelItemAggregateWizard _itemData)
        {
            FlowDocumentItemAction lookup = new FlowDocumentItemAction("DBLookup",
                "DbLookup_" + _itemData.DateDimTable.ActionName);

            var lookupInfoData = (DataflowItemDataDbLookupMap)lookup.ItemData;
            // Connection info comes from the base class's DataModel rather than from the
            // granularity dimension.
            lookupInfoData.NeedsRebuildingLayout = true;
            lookupInfoData.DbInfo = this.DataModel.DbInfo;

            var granularityDimension = DataModelItemEntityAggregateFactSupport.GetGranularityDimension(_DataModelInfo.ModelDocument, _itemData);
            // A new TableInfo is built from only the dimension table's name and schema.
            lookupInfoData.TableInfo =
                 new Selmerel.Core.TableInfo(granularityDimension.TableInfo.Name, granularityDimension.TableInfo.Schema);

            lookupInfoData.CacheType = LookupCacheType.Static;

            _AggregateDocument.AddAction(lookup, false);
            return lookup;
        }

        #endregion
    }
