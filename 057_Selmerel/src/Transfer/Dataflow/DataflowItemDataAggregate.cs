/*
 * Configures an aggregate step in a dataflow. Its layout holds AggregateMapperField entries, each
 * either marked GroupBy or given another aggregate function. The indexes of the GroupBy fields
 * drive validation, scope output counts, key comparers and the choice of processor. Verify checks
 * combinations of options, and CreateProcessor picks a scoped, incremental, sorted or general
 * processor from the same settings. GetState, GetSchemaForAction and SetState expose the settings
 * as an AggregateActionState object, so they can be read and written as JSON.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Server;
using NJsonSchema;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("Aggregate")]
    public class DataflowItemDataAggregate : DataflowItemDataRecordTransformation,
        ISupportsScope, IOutputsOrderedRecords, ICanControlSortOptimization, 
        INeedsInplaceSorting, IRequiresOrderedInput, ISupportSortingOptions, ISupportMcpTool
    {
        /// <summary>
        /// Defaults to an empty FilePath rather than null; the FilePath property below still guards
        /// against a null assigned later and then yields null.
        /// </summary>
        public FilePath IncrementalAggregateFilePath { get; set; } = new FilePath();

        public DataflowItemDataAggregate()
        {
            Layout = new AggregateMapperLayout();
        }
        /// <summary>
        /// Typed view of Layout; the cast holds for the AggregateMapperLayout that the constructor
        /// assigns.
        /// </summary>
        private AggregateMapperLayout AggregateLayout => (AggregateMapperLayout)Layout;

        protected override RecordType RecordType => RecordType.AggregateMapper;

        public bool IsCaseSensitive { get; set; } = false;

        public AggregateSortType SortType { get; set; }

        public override FieldPropertyTypes[] SupportedFieldProperties =>
            new[] {
                FieldPropertyTypes.Name,
                FieldPropertyTypes.DataType,
                FieldPropertyTypes.AggregateFunction,
                FieldPropertyTypes.Calculation,
                FieldPropertyTypes.Description
            };

        public bool UseIncrementalAggregate { get; set; } = false;


        [Parameterize]
        public bool PerformFullLoad { get; set; } = false;

        /// <summary>
        /// Null when IncrementalAggregateFilePath is null; Verify and ResetFile both work from this
        /// UNC path.
        /// </summary>
        public string FilePath => IncrementalAggregateFilePath?.UncPath;

        #region Implementation of INeedsInplaceSorting

        /// <summary>
        /// Exposes the sort choice as a one-element array: the getter reports true only for
        /// InplaceSort, and the setter reads just the first element, switching to InplaceSort on
        /// true and leaving SortType unchanged on false.
        /// </summary>
        public bool[] PerformInplaceSort
        {
            get { return new[] { SortType == AggregateSortType.InplaceSort }; }
            set
            {
                if (value[0])
                    SortType = AggregateSortType.InplaceSort;
            }
        }

        /// <summary>
        /// Yields one sort key per layout field, by name and in layout order, so every output field
        /// counts toward the declared order, not just the GroupBy fields.
        /// </summary>
        SortKey[] IOutputsOrderedRecords.OrderElements => Layout.Fields.Cast<AggregateMapperField>().Select(item => new SortKey(item.Name)).ToArray();

        /// <summary>
        /// Output is declared ordered whatever SortType is set.
        /// </summary>
        bool IOutputsOrderedRecords.IsOrdered => true;

        public override bool IsBlocking => true;
        #endregion

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            // In-place sort is flagged when no field uses GroupBy, which is when
            // GetGroupByFieldIndexes returns an empty array.
            if (SortType == AggregateSortType.InplaceSort && GetGroupByFieldIndexes().Length == 0)
                verifier.AddMessage(name, Messages.InPlaceSortOptionIsNotValidWhenNumberOfGroupByFieldsIsZero.Text);

            // Incremental aggregation adds three checks: a valid incremental file path, a sort
            // option other than Unsorted, and the step not being scoped; each failure only adds a
            // message, and none of them stops Verify.
            if (UseIncrementalAggregate)
            {
                this.VerifyIncrementalFilePath(name, FilePath, verifier);
                //Incremental Aggregation can only be used with Sorted/Presorted/In-Place sorted inputs
                if (SortType == AggregateSortType.Unsorted)
                    verifier.AddMessage(Name, Messages.IncrementalAggregationCannotBeUsedWithUnsortedData_PleaseSelectAnotherSortOption.Text);

                if (verifier.IsScoped(Name))
                    verifier.AddMessage(Name, Messages.IncrementalAggregationCannotBeUsedWithScopedTransformation.Text);
            }
        }

        #region ISupportsScope implementation

        public ScopedTransformationOutputCount OutputCount
        {
            get
            {
                // With GroupBy fields, each anchor can yield one record per group; without them,
                // an anchor's input folds into at most one record.
                if (GetGroupByFieldIndexes().Length > 0)
                    return ScopedTransformationOutputCount.ZeroOrMorePerAnchor;
                return ScopedTransformationOutputCount.ZeroOrOnePerAnchor;
            }
        }

        public override bool CanAddElement(string objectPath) => true;

        /// <summary>
        /// Keeps the layout's name equal to the item's name after a rename.
        /// </summary>
        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);

            Layout.Name = newName;
        }

        /// <summary>
        /// Copies the template into a new field, prefixes its name when a prefix is given and makes
        /// the name unique in the layout meta; for example, prefix "src_" with template "Amount"
        /// gives "src_Amount", or a unique variant if that name is taken.
        /// </summary>
        public override IMetaElement AddElement(string objectPath, IMetaElement template, string prefix = null)
        {
            var element = new AggregateMapperField(template);
            var fieldName = prefix == null ? element.Name : prefix + element.Name;
            element.Name = Layout.Meta.GetUniqueName(fieldName);
            Layout.Fields.Add(element);
            // Integer, Boolean and String fields default to First, and fields of any other data
            // type default to GroupBy; the function is set after the field is already in the
            // layout.
            element.AggregateFunction = (element.DataType == DataType.Integer || element.DataType == DataType.Boolean || element.DataType == DataType.String) ?
                                        AggregateMapFunctionType.First : AggregateMapFunctionType.GroupBy;
            return element;
        }

        #endregion

        #region Implementation of IDataFlowItemDataWithLayout

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            // The checks run in order, so a scoped context wins over incremental mode, and
            // incremental mode wins over sorting. For example, SortType Presorted with no GroupBy
            // fields falls through to AggregateMapProcessor2, as does any Unsorted setting.
            if (context.IsScopedTransformation)
                return new AggregateProcessorScoped(this, context);
            else if (UseIncrementalAggregate)
                return new AggregateProcessorIncremental(this, context);
            else if (SortType != AggregateSortType.Unsorted && GetGroupByFieldIndexes().Length > 0)
                return new AggregateProcessorSorted(this, context);

            return new AggregateMapProcessor2(this, context);
        }

        /// <summary>
        /// Returns, in layout order, the positions of fields whose function is GroupBy; fields
        /// [Region GroupBy, Total First, City GroupBy] give [0, 2], and an empty array comes back
        /// when there are none. Verify, OutputCount, CreateProcessor and GetComparers all rely on
        /// this.
        /// </summary>
        public int[] GetGroupByFieldIndexes()
        {
            var indices = new List<int>();
            for (int i = 0; i < AggregateLayout.Fields.Count; i++)
            {
                var field = (AggregateMapperField)AggregateLayout.Fields[i];
                if (field.AggregateFunction == AggregateMapFunctionType.GroupBy)
                    indices.Add(i);
            }
            return indices.ToArray();
        }

        public void ResetFile() => this.ResetFile(FilePath);

        public override bool RefreshDependent() => true;
        #endregion

        #region ICanControlSortOptimization Implementation

        public InputOrderType InputOrder
        {
            // Only Presorted reports sorted input; every other SortType reports None.
            get { return SortType == AggregateSortType.Presorted ? InputOrderType.Sorted : InputOrderType.None; }
        }

        public bool EnableSortOptimization { get; set; }

        #endregion

        #region Implementation of IRequiresOrderedInput

        public KeyComparer[] GetComparers()
        {
            // Builds a single comparer over the GroupBy field indexes, with case sensitivity
            // following IsCaseSensitive; with no GroupBy fields it receives an empty index array.
            return new[] { KeyComparer.Create(GetGroupByFieldIndexes(), IsCaseSensitive) };
        }

        #endregion

        public virtual string GetSchemaForAction()
        {
            // Generates the schema from AggregateActionState through NJsonSchema, so the schema
            // follows that class's properties.
            var jsonSchema = JsonSchema.FromType<AggregateActionState>();
            return jsonSchema.ToJson();
        }

        public virtual object GetState()
        {
            // Null expressions and descriptions become empty strings, and SortType is reported by
            // its enum name.
            var aggregateFields = AggregateLayout.Fields.Cast<AggregateMapperField>().Select(field => new AggregateFieldState()
            {
                Name = field.Name,
                DataType = field.DataType,
                AggregateFunction = field.AggregateFunction,
                Calculation = field.Expression ?? string.Empty,
                Description = field.Description ?? string.Empty
            }).ToList();

            return new AggregateActionState()
            {
                IsCaseSensitive = IsCaseSensitive,
                SortType = SortType.ToString(),
                UseIncrementalAggregate = UseIncrementalAggregate,
                PerformFullLoad = PerformFullLoad,
                IncrementalAggregateFilePath = IncrementalAggregateFilePath.UncPath,
                EnableSortOptimization = EnableSortOptimization,
                Fields = aggregateFields.ToList()
            };
        }

        public virtual McpSetStateResponse SetState(string state)
        {
            try
            {
                // MissingMemberHandling.Error makes any JSON property that AggregateActionState
                // lacks throw during deserialization, which the catch turns into a Schema failure.
                var settings = new JsonSerializerSettings()
                {
                    MissingMemberHandling = MissingMemberHandling.Error
                };

                AggregateActionState desiredState = null;

                // Blank input, and JSON that deserializes to null, leave desiredState null and
                // lead to the schema failure below.
                if (!string.IsNullOrWhiteSpace(state))
                {
                    desiredState = JsonConvert.DeserializeObject<AggregateActionState>(state, settings);
                }

                if (desiredState == null)
                {
                    return McpSetStateResponse.CreateFailure(
                        new { error = "ValidationError", message = "SetState failed: The provided state does not follow the required schema.", details = "State object is null or could not be deserialized" },
                        McpStateErrorType.Schema
                    );
                }

                var checkDiff = GetState();

                // Settings are applied one by one as they are read, so values assigned before a
                // validation error stay in place even when the method returns failure.
                IsCaseSensitive = desiredState.IsCaseSensitive;

                var validationErrors = new List<string>();

                // A blank SortType keeps the current one. Otherwise the name is parsed ignoring
                // case, so "presorted" matches Presorted, and an unknown name records an error
                // that lists the enum names.
                if (!string.IsNullOrWhiteSpace(desiredState.SortType))
                {
                    if (Enum.TryParse(desiredState.SortType, true, out AggregateSortType sortType))
                    {
                        SortType = sortType;
                    }
                    else
                    {
                        var validValues = string.Join(", ", Enum.GetNames(typeof(AggregateSortType)));
                        validationErrors.Add($"Invalid SortType '{desiredState.SortType}'. Possible values are: {validValues}");
                    }
                }

                UseIncrementalAggregate = desiredState.UseIncrementalAggregate;
                PerformFullLoad = desiredState.PerformFullLoad;

                // A blank path keeps the current IncrementalAggregateFilePath instead of clearing
                // it.
                if (!string.IsNullOrWhiteSpace(desiredState.IncrementalAggregateFilePath))
                    IncrementalAggregateFilePath = new FilePath(desiredState.IncrementalAggregateFilePath);

                EnableSortOptimization = desiredState.EnableSortOptimization;

                // Fields are merged, not replaced: each named field is matched by exact,
                // case-sensitive name and updated, unmatched names are appended, and layout fields
                // absent from the state stay untouched.
                if (desiredState.Fields != null && desiredState.Fields.Count > 0)
                {
                    foreach (var fieldState in desiredState.Fields.OfType<AggregateFieldState>())
                    {
                        // An invalid name is recorded and skipped, and the rest of the list is
                        // still processed.
                        if (!Common.IsValidName(fieldState.Name))
                        {
                            validationErrors.Add(string.Format(Messages.ConditionNameP0IsInvalid_AConditionNameMustBeginWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacters.Text, fieldState.Name));
                            continue;
                        }

                        var existingField = AggregateLayout.Fields.OfType<AggregateMapperField>().FirstOrDefault(f => f.Name == fieldState.Name);
                        if (existingField == null)
                        {
                            existingField = new AggregateMapperField() { Name = fieldState.Name };
                            Layout.Fields.Add(existingField);
                        }

                        existingField.DataType = fieldState.DataType;
                        existingField.AggregateFunction = fieldState.AggregateFunction;

                        // A blank calculation or description keeps the field's current value, so
                        // SetState cannot clear either one.
                        if (!string.IsNullOrWhiteSpace(fieldState.Calculation))
                            existingField.Expression = fieldState.Calculation;

                        if (!string.IsNullOrWhiteSpace(fieldState.Description))
                            existingField.Description = fieldState.Description;
                    }
                }

                // Any collected error turns the result into a Properties failure carrying every
                // message and their count.
                if (validationErrors.Any())
                {
                    return McpSetStateResponse.CreateFailure(
                        new { error = "ValidationError", message = $"SetState completed with {validationErrors.Count} validation errors", errors = validationErrors.ToArray() },
                        McpStateErrorType.Properties
                    );
                }

                return McpSetStateResponse.CreateSuccess();
            }
            catch (Exception exp)
            {
                // Deserialization exceptions, and any other exception thrown while the state is
                // applied, are reported as Schema failures with the exception text.
                return McpSetStateResponse.CreateFailure(
                    new { error = "DeserializationError", message = "SetState failed: The provided state does not follow the required schema. " + exp.Message, details = exp.ToString() },
                    McpStateErrorType.Schema
                );
            }
        }
    }
}
