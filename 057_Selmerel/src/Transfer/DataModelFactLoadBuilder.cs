/*
 * Generates a dataflow that loads one fact or aggregate table of a dimensional data model. A
 * database destination receives each fact column either straight from the "$Output" passthrough
 * or, for foreign keys, from a dimension lookup or a date-to-integer function. AddFactLoadActions
 * runs the build in a fixed order: the destination and a "Passthru" input action, then the
 * foreign-key set, direct maps, date-dimension functions, general dimension lookups, rerouting of
 * "$Output" into the input action, an optional aggregate and finally the write flags. The input
 * action's layout gathers the inbound fields, so GetInboundLayout runs the same build in layout
 * mode just to read that layout. In layout mode the entity settings' maps no longer decide which
 * fields and dimensions are included, and the aggregate step is skipped.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public class DataModelFactLoadBuilder : DimensionalModelFlowBuilderBase
{
    /// <summary>
    /// Suffix of the input field that feeds a dimension's business key; CanAddDimension looks for
    /// the same suffix in the settings maps.
    /// </summary>
    private const string LOOKUPINPUT = "Lookup_Input";
    /// <summary>
    /// Suffix of the "Today()" input field used when the fact has no transaction-date field.
    /// </summary>
    private const string EFFECTIVEDATE = "Lookup_EffectiveDate";
    /// <summary>
    /// Insert port of the destination; maps into the fact table end at
    /// "{DestAction.Name}.Input_Insert.{field}".
    /// </summary>
    private const string INPUTINSERT = "Input_Insert";
    /// <summary>
    /// Prefix of every dimension lookup action name; AddAggregate finds the lookups by this prefix.
    /// </summary>
    private const string DIMLKUP = "DimLkp";

    private FlowDocumentItemAction DestAction = null!;
    private FlowDocumentItemAction FactTableAction = null!;
    private DataModelItemDataEntityTable FactTableItemData = null!;
    /// <summary>
    /// Fact child-element names that appear in any relationship, each keyed to the first
    /// relationship listing it; these fields get no direct map.
    /// </summary>
    private readonly Dictionary<string, FlowDocumentItemRelationship> ForeignKeyFields = new();
    /// <summary>
    /// Item data of the "Passthru" action named "$Input"; its layout gathers the inbound fields and
    /// is still read after the action is removed from the document.
    /// </summary>
    private DataflowItemDataWithLayout InputAction = null!;

    public DataModelFactLoadBuilder(DataModelSyncGeneratorContext context, DataModelInfo model, string actionName)
        : base(context, model, actionName)
    {
    }

    /// <summary>
    /// Null when the model document is not a DataModelDocument; members below use it with the
    /// null-forgiving operator.
    /// </summary>
    protected DataModelDocument? DataModel => ModelInfo.ModelDocument as DataModelDocument;

    protected override DataflowDocument BuildFlow()
    {
        return BuildFlow(false);
    }

    /// <summary>
    /// Builds into a fresh SubDataflowDocument; GetInboundLayout passes true for layout mode.
    /// </summary>
    protected DataflowDocument BuildFlow(bool buildingForLayout)
    {
        var document = new SubDataflowDocument();
        BuildFlow(document, buildingForLayout);
        return document;
    }

    public override void BuildFlow(DataflowDocument document)
    {
        BuildFlow(document, false);
    }

    public void BuildFlow(DataflowDocument document, bool buildingForLayout)
    {
        // Document must be set first because every helper adds actions and maps to it.
        Document = document;
        AddFactLoadActions(buildingForLayout);
    }

    private void AddFactLoadActions(bool buildingForLayout)
    {
        FactTableAction = DataModel!.Actions[ActionName];
        FactTableItemData = (DataModelItemDataEntityTable)FactTableAction.ItemData!;
        DestAction = BuildTableDestination(ActionName, WritePortType.OneForEachAction, WritePorts.Insert);

        Document.AddAction(DestAction);

        var inputAction = new FlowDocumentItemAction("Passthru", STR_InputName);
        InputAction = (DataflowItemDataWithLayout)inputAction.ItemData!;
        // The input action takes a copy of the fact table's node bounds, shown expanded.
        inputAction.NodeBounds = new NodeBoundsInfo(FactTableAction.NodeBounds)
        {
            NormalBounds = { IsExpanded = true }
        };
        Document.Actions.Add(inputAction);

        // Must run before AddMapsForNonForeignKeyFields, which excludes the fields recorded here.
        BuildForeignKeyFieldList();

        // Runs before the dimension steps because AddMapToEffectiveDate needs the transaction-date
        // input field and its map into the destination, both made here.
        AddMapsForNonForeignKeyFields(buildingForLayout);
        AddDateDimensionLookups(buildingForLayout);
        AddGeneralDimensionLookups(buildingForLayout);
        // Runs after every step that adds input fields and maps from the input action, so the
        // removal at its end sees all of them.
        MapQueryOutputToPassthru();

        // Layout mode only needs the input layout, so the aggregate rewiring is skipped.
        if (!buildingForLayout)
            AddAggregate();

        UpdateFactProperties();
    }

    private void AddAggregate()
    {
        // Only aggregate entities get an aggregate step; plain facts keep their direct maps.
        if (FactTableItemData.EntityType != DataModelEntityType.Aggregate)
            return;

        var aggregate
            = new FlowDocumentItemAction(STR_AggregateName, STR_AggregateName);
        var itemData = (DataflowItemDataAggregate)aggregate.ItemData!;

        // The aggregate's layout is derived from the fact table layout as an AggregateMapper
        // record.
        itemData.Layout = new LayoutConverter().CreateLayout(
            FactTableItemData.Layout,
            RecordType.AggregateMapper,
            null);

        Document.AddAction(aggregate);

        // Clears every map into the destination's insert port, so all insert fields arrive through
        // the aggregate instead.
        Document.RemoveAllMaps($"{DestAction.Name}.{INPUTINSERT}");

        // Matches the "DimLkp_..." actions made by CreateLookupAction; their outputs feed the
        // aggregate by case-insensitive name.
        var dimLookups   = Document.Actions.Where(action => action.Name.StartsWith(DIMLKUP));
        foreach (var dimLookup in dimLookups)
            Document.AutoMap(
                dimLookup.Name ?? "",
                aggregate.Name ?? "",
                false,
                true,
                autoMapperMatchType: AutoMapperMatchType.CaseInsensitiveMatch);

        // "$Output" fields are named "{ActionName}_{field}" and are paired with aggregate fields
        // by fuzzy rather than exact matching.
        Document.AutoMap(
            STR_OutputName,
            aggregate.Name ?? "",
            false,
            autoMapperMatchType: AutoMapperMatchType.FuzzyMatch);

        Document.AutoMap(
            aggregate.Name ?? "",
            $"{DestAction.Name}.{INPUTINSERT}",
            false,
            autoMapperMatchType: AutoMapperMatchType.CaseInsensitiveMatch);
    }

    private void UpdateFactProperties()
    {
        // If the destination has no layout, nothing is changed.
        var list = ((DataflowItemDataWithLayout?)DestAction.ItemData)?.Layout?.Fields;
        if (list is null)
            return;

        foreach (DbLayoutField field in list)
        {
            // System-generated destination columns that also appear in the input layout are marked
            // not writable there.
            if (field.IsSystemGenerated &&
                InputAction.Layout.Fields.Contains(field.Name))
            {
                var field1 = InputAction.Layout.Fields[field.Name, true]!;
                field1.CanWrite = false;
            }
        }
    }

    private void MapQueryOutputToPassthru()
    {
        // Without a "$Output" action no maps are added and the input action stays in the document.
        if (!Document.Actions.Contains(STR_OutputName))
            return;

        var layout = ((DataflowItemDataWithLayout)
            Document.Actions[STR_OutputName].ItemData!).Layout;

        foreach (var field in layout!.Fields)
        {
            // Output fields are named "{ActionName}_{field}"; for example "Sales_Amount" gives
            // "Amount", the input field added by BuildDirectMapToDestination.
            var fieldName = field.Name.GetRightOf('_');
            Document.Maps.Add(
                $"{STR_OutputName}.{field.Name}",
                $"{InputAction.Name}.{fieldName}");
        }

        // The input action is removed only after the maps into it from "$Output" have been added.
        Document.RemoveActionAndRerouteMaps(InputAction.Name!);
    }

    public BaseLayout GetInboundLayout()
    {
        // Builds a throwaway document in layout mode; the result is read from InputAction, not
        // from the document.
        BuildFlow(true);
        return InputAction.Layout!;
    }

    private void AddGeneralDimensionLookups(bool buildingForLayout)
    {
        // Date dimensions are excluded here because AddDateDimensionLookups handles them with a
        // function instead of a lookup.
        var dimensionRels =
            DataModel!.Relationships
                .GetAllForChildAction(ActionName)
                .Where(item =>
                    !IsDateDimension(item.ParentActionName) &&
                    IsDimension(item.ParentActionName));

        foreach (var rel in dimensionRels)
        {
            // Outside layout mode a dimension is included only if the entity settings map its
            // lookup input.
            if (!CanAddDimension(rel, buildingForLayout))
                continue;

            var dimLookup = DataModel.Actions[rel.ParentActionName];
            AddGeneralDimensionLookup(dimLookup, rel);
        }
    }

    private bool CanAddDimension(
        FlowDocumentItemRelationship rel,
        bool buildingForLayout)
    {
        // Example: child "Sales" with first element "CustomerKey" needs the map key
        // "Sales.CustomerKey_Lookup_Input"; only the first relationship element is checked.
        return buildingForLayout ||
               Context.Setting!.Entities[ActionName]
                   .Maps.Contains($"{rel.ChildActionName}.{rel.Elements[0].ChildElement}_{LOOKUPINPUT}");
    }

    private bool CanAddDateDimension(
        FlowDocumentItemRelationship rel,
        bool buildingForLayout)
    {
        // Date dimensions use the bare key, for example "Sales.OrderDateKey", without the lookup
        // suffix.
        return
            buildingForLayout ||
            Context.Setting!.Entities[ActionName]
                .Maps.Contains($"{rel.ChildActionName}.{rel.Elements[0].ChildElement}");
    }

    private void AddDateDimensionLookups(bool buildingForLayout)
    {
        var dateDimRels =
            DataModel!.Relationships
                .GetAllForChildAction(
                    ActionName)
                .Where(item => IsDateDimension(item.ParentActionName));

        foreach (var rel in dateDimRels)
        {
            if (!CanAddDateDimension(rel, buildingForLayout))
                continue;
            var dateDimLookup = DataModel.Actions[rel.ParentActionName];
            AddDateDimensionFunction(dateDimLookup, rel);
        }
    }

    private bool IsDimension(string actionName)
    {
        // Actions whose item data is not an entity table never count as dimensions.
        var item = DataModel!.Actions[actionName].ItemData as DataModelItemDataEntityTable;
        if (item is null)
            return false;

        return item.EntityType == DataModelEntityType.Dimension;
    }

    private bool IsDateDimension(string actionName)
    {
        // Decided by item-data type, not by EntityType.
        return DataModel!.Actions[actionName].ItemData is DataModelItemDataDateDimension;
    }

    private void AddMapsForNonForeignKeyFields(
        bool buildForLayout)
    {
        IEnumerable<DbLayoutField> fields = FactTableItemData.Layout.Fields.Cast<DbLayoutField>();

        // Every fact field not claimed by a relationship gets a direct map from "$Output".
        foreach (var field in fields.Where(item => !ForeignKeyFields.ContainsKey(item.Name)))
            BuildDirectMapToDestination(field, buildForLayout);
    }

    private void BuildForeignKeyFieldList()
    {
        var rels = DataModel!.Relationships.GetAllForChildAction(FactTableAction.Name);

        foreach (var rel in rels)
        {
            // A child element named by several relationships keeps the first one; later ones are
            // skipped instead of failing on a duplicate key.
            foreach (var element in rel.Elements.Where(element =>
                         !ForeignKeyFields.ContainsKey(element.ChildElement)))
                ForeignKeyFields.Add(element.ChildElement, rel);
        }
    }

    private void AddGeneralDimensionLookup(
        FlowDocumentItemAction lookupEntity,
        FlowDocumentItemRelationship rel)
    {
        var dimension = (DataModelItemDataEntityTable)lookupEntity.ItemData!;

        BaseLayout layout = dimension.Layout;

        // CreateLookupAction also maps the dimension's surrogate key into the fact's foreign-key
        // column.
        FlowDocumentItemAction 
            dimLookup = CreateLookupAction(lookupEntity, rel);

        foreach (DbLayoutField field in layout.Fields)
        {
            // Only business-key, effective-date and expiration-date fields are fed into the
            // lookup; other SCD field types get no map.
            switch (field.ScdFieldType)
            {
                case ScdFieldType.BusinessKey:
                {
                    // Every business-key field is fed from the first relationship element; with no
                    // elements the key is left unmapped.
                    if (rel.Elements.Count > 0)
                        AddMapToBusinessKey(lookupEntity.Name, dimLookup.Name, field, rel.Elements[0].ChildElement);

                    break;
                }

                case ScdFieldType.EffectiveDate:
                case ScdFieldType.ExpirationDate:
                    AddMapToEffectiveDate(lookupEntity, dimLookup.Name, field);
                    break;
            }
        }
    }

    private void AddMapToBusinessKey(
        string? entityName,
        string? lookupName,
        DbLayoutField dimField,
        string destinationFieldName)
    {
        //adds request input(ex: AC_Account_ID) to lookup
        var input = new RecordField(dimField);
        // Example: destination field "CustomerKey" gives "CustomerKey_Lookup_Input", the name
        // CanAddDimension looks for in the settings maps.
        input.Name = destinationFieldName + $"_{LOOKUPINPUT}";
        // A dimension with several business-key fields adds one input field per key, each name
        // passed through GetUniqueName first.
        input.Name = InputAction.Layout.GetUniqueName(input.Name);
        AddInputField(input);

        var startElement = $"{InputAction.Name}.{input.Name}";
        var destinationElement = $"{lookupName}.{dimField.Name}";

        var dimensionMap = new FlowDocumentItemMap
                           {
                               Start = startElement,
                               End = destinationElement
                           };
        Document.Maps.Add(dimensionMap);
    }

    private void AddInputField(RecordField field)
        => InputAction.Layout!.Fields.Add(field);

    private void AddMapToEffectiveDate(
        INamed? lookupEntity,
        string? lookupName,
        IMetaElement dimField)
    {
        // A field with the TxnDate role chooses the branch: the fact's own transaction date versus
        // today's date.
        var sourceDateField =
            FactTableItemData.DbFields.FirstOrDefault(item => item.DataModelRole == DataModelFieldRole.TxnDate);

        if (sourceDateField is not null)
        {
            //sourceDate NOT null, so use Fact date instead of Today()
            BaseField? dateField = InputAction.Layout.Fields[sourceDateField.Name, true];
            // The transaction-date field must already be in the input layout, where
            // BuildDirectMapToDestination puts it; otherwise no map is added.
            if (dateField is null)
                return;

            var inputDestination = $"{InputAction.Name}.{dateField.Name}";
            var existingDateMap =
                Document.Maps.FirstOrDefault(item =>
                    item.End == $"{DestAction.Name}.{INPUTINSERT}.{dateField.Name}");

            // If the transaction date is not mapped into the destination, no effective-date map is
            // added at all.
            if (existingDateMap is null)
                return;

            var dimensionMap = new FlowDocumentItemMap
                               {
                                   Start = inputDestination,
                                   End = $"{lookupName}.{dimField.Name}"
                               };

            Document.Maps.Add(dimensionMap);
        }
        else
        {
            // In this branch the effective-date and expiration-date fields each get their own
            // "Today()" input field.
            var field = new RecordField(dimField);
            // Example: entity "Customer" gives "Customer_Lookup_EffectiveDate".
            field.Name = $"{lookupEntity.Name}_{EFFECTIVEDATE}";
            field.Name = InputAction.Layout.GetUniqueName(field.Name);
            field.Expression = "Today()";

            AddInputField(field);

            var dimensionMap = new FlowDocumentItemMap
                               {
                                   Start = $"{InputAction.Name}.{field.Name}",
                                   End = $"{lookupName}.{dimField.Name}"
                               };
            Document.Maps.Add(dimensionMap);
        }
    }

    private void AddDateDimensionFunction(
        INamed? lookupEntity,
        FlowDocumentItemRelationship rel)
    {
        // Date dimensions are not looked up; the fact date is turned into the integer key by this
        // function.
        const string functionName = "DateToIntegerYYYYMMDD";

        // Example: entity "DimDate" with element "OrderDateKey" gives the action name
        // "$DimDate_OrderDateKey".
        var action =
            new FlowDocumentItemAction(
                "Function",
                $"${lookupEntity.Name}_{rel.Elements.First().ChildElement}");
        var itemData = (DataflowItemDataFunctionMap)action.ItemData!;
        var function = JaldaLinContext.Functions.Functions.GetFunction(functionName).First();

        // The fact column named by the first relationship element; the null-forgiving operator
        // assumes it exists.
        var field = FactTableItemData.DbLayout.Fields[rel.Elements[0].ChildElement, true]!;

        itemData.Function = function.Display;
        Document.AddAction(action, false);

        action.NodeBounds.NormalBounds.IsExpanded = true;
        action.NodeBounds.NormalBounds.Width = 200;
        action.NodeBounds.NormalBounds.Height = 150;

        // Referenced meta 0 and 1 supply the function's input parameter and output result.
        var paramInfo = itemData.DisplayMeta.GetReferencedAt(0).Elements[0];
        var resultInfo = itemData.DisplayMeta.GetReferencedAt(1).Elements[0];

        //add a date input field for calling the function
        var dateInput = new RecordField(field) { DataType = DataType.StringDate };
        AddInputField(dateInput);

        var dateToIntMap = new FlowDocumentItemMap
                           {
                               Start = $"{InputAction.Name}.{dateInput.Name}",
                               End = $"{action.Name}.Input.{paramInfo!.Name}"
                           };

        // The integer result goes straight into the fact's foreign-key column.
        var mapToResult = new FlowDocumentItemMap
                          {
                              Start = $"{action.Name}.Output.{resultInfo.Name}",
                              End = $"{DestAction.Name}.{INPUTINSERT}.{rel.Elements[0].ChildElement}"
                          };

        Document.Maps.Add(dateToIntMap);
        Document.Maps.Add(mapToResult);
    }

    private FlowDocumentItemAction CreateLookupAction(
        FlowDocumentItemAction lookupEntity,
        FlowDocumentItemRelationship rel)
    {
        FlowDocumentItemAction originalLookup = lookupEntity;
        var dimension = (DataModelItemDataEntityTable)lookupEntity.ItemData!;

        // Named "DimLkp_{dimension}", the prefix AddAggregate searches for.
        var lookup = new FlowDocumentItemAction("DBLookup2", $"{DIMLKUP}_{originalLookup.Name}");
        var itemData = (DataflowItemDataDimLookup)lookup.ItemData!;

        itemData.Layout = dimension.Layout.CloneWithXmlSerialization(false);
        itemData.DbInfo = DataModel!.DbInfo;
        itemData.TableInfo = dimension.TableInfo;
        itemData.CacheType = LookupCacheType.Static;

        Document.AddAction(lookup);

        // Despite the variable name, this picks the dimension's surrogate key field.
        var effectiveDate =
            itemData.Layout.Fields
                .Cast<DbLayoutField>()
                .FirstOrDefault(item => item.ScdFieldType == ScdFieldType.SurrogateKey);

        // The surrogate key is what the fact row stores as its foreign key; with no surrogate key
        // or no relationship element nothing is mapped out of the lookup.
        if (effectiveDate != null && rel.Elements.Count > 0)
        {
            var effectiveDateToFactMap = new FlowDocumentItemMap
                                         {
                                             Start = $"{lookup.Name}.{effectiveDate.Name}",
                                             End = $"{DestAction.Name}.{INPUTINSERT}.{rel.Elements[0].ChildElement}"
                                         };
            Document.Maps.Add(effectiveDateToFactMap);
        }
        
        return lookup;
    }

    private void BuildDirectMapToDestination(DbLayoutField field, bool buildForLayout)
    {
        // Entities absent from the settings get no direct maps, even in layout mode.
        if (!Context.Setting!.Entities.Contains(ActionName))
            return;

        var fieldMap =
            Context.Setting.Entities[ActionName].Maps.Contains($"{ActionName}.{field.Name}")
                ? Context.Setting.Entities[ActionName].Maps[$"{ActionName}.{field.Name}"]
                : null;

        // Outside layout mode only fields with a settings map are loaded.
        if (fieldMap is null && !buildForLayout)
            return;

        // Example: ActionName "Sales" and field "Amount" give "$Output.Sales_Amount".
        var passThroughName = $"{STR_OutputName}.{ActionName}_{field.Name}";

        var destination = new FlowDocumentItemMap
        {
            Start = passThroughName,
            End = $"{DestAction.Name}.{INPUTINSERT}.{field.Name}"
        };


        // Calculated maps are checked against the source entity's meta-object tree, declared in a
        // NetInterpreter under the tree's name.
        if (fieldMap is not null && !buildForLayout)
        {
            var source = Context.Setting.Entities[ActionName].SourceEntity;
            var sourceTree = Context.Setting.SourceDataModel.GetMetaObjectTree(source);

            var interpreter = new NetInterpreter(false);
            
            interpreter.Declare(sourceTree.Name, sourceTree, false);

            // Plain column maps need nothing more; for a calculation the "$Output" field receives
            // the rewritten expression text.
            if (DataModelFieldMap.IsMapCalculation(fieldMap.Source, interpreter))
            {
                var passthroughOutputLayout
                    = ((IHasLayout)Document.Actions[STR_OutputName].ItemData!).Layout;

                // "$Output.Sales_Amount" gives "Sales_Amount"; the "$Output" action is expected to
                // hold that field.
                var modifiedPassthroughFieldName = passThroughName.GetRightOf('.');

                var passthroughOutputField = passthroughOutputLayout?.Fields[modifiedPassthroughFieldName, true];
                passthroughOutputField!.Expression = GetMappedExpressionText(fieldMap.Source, interpreter);
            }
        }
        
        // The input field is added in both modes; in layout mode this is part of what
        // GetInboundLayout returns.
        AddInputField(new RecordField(field));
        Document.Maps.Add(destination);
    }

    private string GetMappedExpressionText(string source, NetInterpreter interpreter)
    {
        // Replaces each dependency's dotted text with underscores to match the "{entity}_{field}"
        // naming of "$Output" fields; for example "Orders.Qty * 2" becomes "Orders_Qty * 2" when
        // "Orders.Qty" is a dependency.
        DependencyList dependencies = interpreter.GetDependencies(source);

        foreach (var dependency in dependencies)
            source = source.Replace(dependency.ToString(), dependency.ToString().Replace('.', '_'));

        return source;
    }

    public BaseLayout GetInputLayout()
    {
        // Throws TransferException when the entity is not a Fact; returns a
        // CloneWithXmlSerialization copy of its DbLayout.
        var fact = GetFactItemData();
        var input = fact.DbLayout.CloneWithXmlSerialization(false);
        return input;
    }

    private DataModelItemDataEntityTable GetFactItemData()
    {
        var actual = DataModel!.Actions[ActionName];
        var actualItemData = (DataModelItemDataEntityTable)actual.ItemData!;

        // The property pattern also rejects null item data; item data of another type fails the
        // cast above first.
        if (actualItemData is not { EntityType: DataModelEntityType.Fact })
            throw new TransferException(string.Format(Localizable.Messages.EntityP0IsNotADimension.Text, ActionName));

        return actualItemData;
    }
}
