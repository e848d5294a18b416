/*
 * Configures a single-input merge step over a ReconcileLayout and hands runtime work to
 * Merge2Processor. The layout's fields carry record-key, version, survivor-value, precedence,
 * condition and expression settings. SortInput controls sorting and is exposed to the sort
 * interfaces through PerformInplaceSort and InputOrder. GetComparers builds one comparer over the
 * key field indexes. Verify checks the field settings against each other and against their data
 * types, and reports each problem found through the verifier.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("Merge2")]
    public class DataflowItemDataMerge2 : DataflowItemDataWithLayout, INeedsInplaceSorting, IRequiresOrderedInput, ICanControlSortOptimization
    {
        public DataflowItemDataMerge2()
        {
            Layout = new ReconcileLayout();
        }

        public override bool SupportsTreeLayout => false;

        public bool IsCaseSensitive { get; set; }

        public bool SortInput { get; set; }

        public bool IsVersionOrderDescending { get; set; } = false;

        public override FieldPropertyTypes[] SupportedFieldProperties => new[]
        {
            FieldPropertyTypes.Name,
            FieldPropertyTypes.DataType,
            FieldPropertyTypes.PrimaryKey,
            FieldPropertyTypes.MergeRecordVersion,
            FieldPropertyTypes.MergeSurvivorValue,
            FieldPropertyTypes.MergeSurvivorValuePrecedence,
            FieldPropertyTypes.Condition,
            FieldPropertyTypes.Expression
        };

        protected override RecordType RecordType => RecordType.Reconcile;

        public bool EnableSortOptimization { get; set; }

        public bool[] PerformInplaceSort
        {
            // The single SortInput flag is exposed as a one-element array; the setter reads only
            // element 0.
            get => new[] { SortInput };
            set => SortInput = value[0];
        }

        /// <summary>
        /// When the item sorts its own input, it only needs the upstream sequence kept; otherwise
        /// it reports that its input must already arrive sorted.
        /// </summary>
        public virtual InputOrderType InputOrder => SortInput
            ? InputOrderType.MaintainPriorStepSequence
            : InputOrderType.Sorted;

        public KeyComparer[] GetComparers()
        {
            var indexes = Layout.KeyFieldIndexes.ToArray();
            // A single comparer covers all key fields; the last argument is -1, whereas the
            // two-input merge passes 0 and 1.
            var comparer = KeyComparer.Create(indexes, IsCaseSensitive, default, -1);

            return new[] { comparer };
        }

        public override bool CanAddElement(string objectPath)
        {
            return true;
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new Merge2Processor(context, this);
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);
            // Three rules apply: at most one version field, at least one key field, and no field
            // that is both. Each rule adds its own error, so all three failures can be reported
            // together.
            var versionFieldsCount =
                Layout.Fields.Cast<ReconcileField>().Count(item => item.IsRecordVersionField);

            if (versionFieldsCount > 1)
                verifier.AddError(name,
                    Localization.Localizable.Messages
                        .OnlyOneFieldCanBeMarkedAsVersion.Text);

            if (!Layout.Fields.Cast<ReconcileField>().Any(item => item.IsPrimaryKey))
                verifier.AddError(name,
                    Localization.Localizable.Messages
                        .AtLeastOneFieldMustBeMarkedAsRecordKeyField.Text);

            if (Layout.Fields.Cast<ReconcileField>().Any(item =>
                    item.IsPrimaryKey && item.IsRecordVersionField))
                verifier.AddError(name,
                    Localization.Localizable.Messages
                        .AFieldCannotBeMarkedAsVersionAndPrimaryKeyAtTheSameTime.Text);

            // These checks run even when the rules above failed, so one Verify call reports every
            // problem it finds.
            VerifyPrecedenceOrders(name, verifier);
            VerifyConditions(name, verifier);
            VerifyExpressions(name, verifier);
            VerifyDataTypes(name, verifier);
        }

        private void VerifyDataTypes(string name, FlowDocumentVerifier verifier)
        {
            foreach (var field in Layout.Fields.Cast<ReconcileField>())
            {
                // A field has only one survivor type, so it can fail at most one of these two
                // checks: comma-separated values need a String field, and Sum needs a numeric one.
                if (field.DataType != DataType.String &&
                    field.MergeSurvivedValueType ==
                    MergeSurvivedValueType.CommaSeparatedValues)
                {
                    verifier.AddError(name, Localization.Localizable.Messages.FieldP0SurvivorTypeP1CanOnlyBeUsedWithStringFields.Text, field.Name,
                        MergeSurvivedValueType.CommaSeparatedValues.GetDescription());
                }

                if (field.MergeSurvivedValueType == MergeSurvivedValueType.Sum &&
                    !field.DataType.IsNumeric())
                {
                    verifier.AddError(name, Localization.Localizable.Messages.FieldP0SurvivorTypeP0CanOnlyBeUsedWithNumericFields.Text, field.Name,
                        field.MergeSurvivedValueType);
                }
            }
        }

        private void VerifyPrecedenceOrders(string name, FlowDocumentVerifier verifier)
        {
            // Fields with blank precedence are skipped. A precedence is a comma-separated list of
            // non-zero integers: "1,2,-1" passes, "1,x" fails the integer check and "2,0" fails
            // the zero check, while empty entries such as those in "1,,2" are dropped first.
            foreach (var field in Layout.Fields.Cast<ReconcileField>()
                         .Where(item =>
                             !string.IsNullOrWhiteSpace(item.MergeSurvivedValuePrecedence)))
            {
                var tokens = field.MergeSurvivedValuePrecedence.Split(',',
                    StringSplitOptions.RemoveEmptyEntries);

                if (tokens.Any(token => !Common.IsDataValidForType(token, typeof(int))))
                {
                    verifier.AddError(name, Localization.Localizable.Messages.FieldP0SurvivedValuePrecedenceOrderP1IsInvalid_PrecedenceOrderIsACommaSeparatedListOfIntegersEachOfWhichRepresentsRecordIndex_IndexesFromTheBottomAreRepresentedByNegativeNumbers.Text, field.Name,
                        field.MergeSurvivedValuePrecedence);
                    // The continue skips the zero check for a field that already failed, so
                    // int.Parse only sees tokens that passed the integer check, and each field
                    // gets at most one precedence error.
                    continue;
                }

                if (tokens.Any(item => int.Parse(item.Trim()) == 0))
                {
                    verifier.AddError(name, Localization.Localizable.Messages.FieldP0SurvivedValuePrecedenceOrderP1IsInvalid_PrecedenceOrderIsACommaSeparatedListOfIntegersEachOfWhichRepresentsRecordIndex_IndexesFromTheBottomAreRepresentedByNegativeNumbers.Text, field.Name,
                        field.MergeSurvivedValuePrecedence);
                    continue;
                }
            }
        }

        private void VerifyConditions(string name, FlowDocumentVerifier verifier)
        {
            foreach (var field in Layout.Fields.Cast<ReconcileField>()
                         .Where(field => !string.IsNullOrWhiteSpace(field.Condition)))
            {
                // A condition must evaluate to Boolean.
                VerifyExpression(name, verifier, field.Condition, DataType.Boolean);
            }
        }

        private void VerifyExpressions(string name, FlowDocumentVerifier verifier)
        {
            foreach (var field in Layout.Fields.Cast<ReconcileField>()
                         .Where(field => !string.IsNullOrWhiteSpace(field.Expression)))
            {
                // An expression must produce the field's own DataType.
                VerifyExpression(name, verifier, field.Expression, field.DataType);
            }
        }
    }
}
