/*
 * Configures and checks a dataflow step that picks records from a tree layout. It also supplies
 * the processor that filters, sorts, de-duplicates and trims a list of those records. Verify runs
 * the expression, sort-key and count checks, and along the way builds the design-time expressions,
 * sets each sort key's Path and records an anchor path. At run time TreeNodeQueryProcessor
 * rebuilds the filter and distinct expressions from their text in OnInitialize and makes the sort
 * comparer from the action's sort keys, so these must exist before the list helpers run. Two plain
 * settings classes for joins, holding key pairs, join type and flags, come last.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("TreeNodeQuery")]
    public class DataflowItemDataTreeNodeQuery : DataflowItemDataRecordTransformation, IRequiresScope, ISupportsScope
    {
        public DataflowItemDataTreeNodeQuery()
        {
            // Starts with an empty record layout so the action has a layout before any fields are
            // added.
            Layout = new RecordLayout();
        }

        /// <summary>
        /// Stored filter text; FilterExpression is built from it only when Verify runs and the text
        /// is non-empty.
        /// </summary>
        public string FilterExpressionText { get; set; }
        [XmlIgnore]
        internal ExpressionTransformation FilterExpression { get; private set; }

        /// <summary>
        /// Text of the expression whose value marks duplicates; both the check and the processor
        /// skip text that is blank after trimming.
        /// </summary>
        public string DistinctValueExpressionText { get; set; }
        [XmlIgnore]
        internal ExpressionTransformation DistinctValueExpression { get; private set; }

        /// <summary>
        /// Sort keys; VerifyOrderByPaths parses each FieldName into the key's Path.
        /// </summary>
        public SortKeyList SortKeys { get; set; } = new SortKeyList();

        public TreeNodeQueryReturnType ItemReturnType { get; set; }

        /// <summary>
        /// Count for ReturnFirstN and ReturnLastN; it must be positive to pass verification, though
        /// the processor treats 0 as no limit.
        /// </summary>
        public int MaxItemsToReturn { get; set; }

        /// <summary>
        /// Zero-based index used by ReturnNthRecord; verification accepts 0 and rejects negative
        /// values.
        /// </summary>
        public int ItemPosition { get; set; }

        /// <summary>
        /// Passed to the sort comparer to choose case-sensitive or case-insensitive key comparison.
        /// </summary>
        public bool IsCaseSensitive { get; set; }

        /// <summary>
        /// Common ancestor of the paths of the last expression checked; each VerifyCardinality call
        /// overwrites it, so when a distinct expression is set it wins over the filter.
        /// </summary>
        private ObjectPath Anchor { get; set; }

        public override bool SupportsTreeLayout => true;

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SetTransformation;

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            // Order matters: the filter and distinct checks create their expressions, and the
            // sort-key check assigns each key's Path.
            VerifyFilterExpression(verifier);
            VerifyDistinctValueExpression(verifier);
            VerifyOrderByPaths(verifier);
            VerifyCounts(verifier);
        }

        public ScopedTransformationOutputCount OutputCount
        {
            get
            {
                // At most one record per anchor results when a single position is picked or when
                // first or last N is capped at 1; every other mode gives zero or one per source
                // record. Because && binds tighter than ||, each MaxItemsToReturn test applies
                // only to its own return type.
                if (ItemReturnType == TreeNodeQueryReturnType.ReturnNthRecord ||
                    ItemReturnType == TreeNodeQueryReturnType.ReturnFirstN && MaxItemsToReturn == 1 ||
                    ItemReturnType == TreeNodeQueryReturnType.ReturnLastN && MaxItemsToReturn == 1)
                {
                    return ScopedTransformationOutputCount.ZeroOrOnePerAnchor;
                }

                return ScopedTransformationOutputCount.ZeroOrOnePerSource;
            }
        }

        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);

            // Sort-key paths rooted at this action are rewritten so they still resolve after the
            // rename.
            RenameOrderByPaths(newName);
        }

        private void RenameOrderByPaths(string newName)
        {
            foreach (var sortKey in SortKeys)
            {
                // Only names with two or more dot-separated nodes are rewritten, by replacing node
                // 0 with the new name; a single-node name is left unchanged.
                if (!string.IsNullOrWhiteSpace(sortKey.FieldName) && sortKey.FieldName.GetNodeCount('.') >= 2)
                {
                    sortKey.FieldName = sortKey.FieldName.ReplaceNode(0, newName, '.');
                }
            }
        }

        private void VerifyCounts(FlowDocumentVerifier verifier)
        {
            // First N and last N need a positive count, while Nth only needs a non-negative
            // position because it is used as a zero-based index; one message covers all three
            // cases.
            if ((ItemReturnType == TreeNodeQueryReturnType.ReturnFirstN ||
                ItemReturnType == TreeNodeQueryReturnType.ReturnLastN) && MaxItemsToReturn <= 0
                || ItemReturnType == TreeNodeQueryReturnType.ReturnNthRecord && ItemPosition < 0)
            {
                verifier.AddMessage(Name, Messages.YouMustSpecifyAPositiveValueForIndexOrNumberOfRecordsToReturn.Text);
            }
        }

        protected override NetInterpreter CreateInterpreter()
        {
            var inter = new NetInterpreter(false);
            // Declares this action's name bound to its outbound layout, so expressions can reach
            // fields through it.
            inter.Declare(Name, OutboundMeta, true);
            return inter;
        }

        private void VerifyOrderByPaths(FlowDocumentVerifier verifier)
        {
            foreach (var sortKey in SortKeys)
            {
                try
                {
                    // A blank field name is reported and skipped, and that key's Path keeps
                    // whatever value it had.
                    if (string.IsNullOrWhiteSpace(sortKey.FieldName))
                    {
                        verifier.AddMessage(Name, Messages.SortKeyMustSpecifyAFieldName.Text);
                        continue;
                    }
                    // Parse and validation failures arrive as CPException and become a verifier
                    // message, so the remaining keys are still checked.
                    sortKey.Path = new ObjectPath(sortKey.FieldName);
                    sortKey.Path.Validate(OutboundMeta, Name, true);
                }
                catch (CPException ex)
                {
                    var message = string.Format(Messages.AnchorP0_OrderByPathP1IsInvalid_P2.Text, Name, sortKey.Path, ex.Message);
                    verifier.AddMessage(Name, message);
                }
            }
        }

        private void VerifyFilterExpression(FlowDocumentVerifier verifier)
        {
            // No filter text means every record passes, so nothing is built or checked.
            if (string.IsNullOrEmpty(FilterExpressionText))
            {
                return;
            }

            FilterExpression = new ExpressionTransformation(Name, FilterExpressionText);
            // The filter must evaluate to Boolean, which matches the processor's cast of its
            // result.
            VerifyExpression(Name, verifier, FilterExpressionText, DataType.Boolean);
            VerifyCardinality(verifier, Name, FilterExpression);
        }

        public void VerifyDistinctValueExpression(FlowDocumentVerifier verifier)
        {
            if (string.IsNullOrEmpty(DistinctValueExpressionText) || string.IsNullOrEmpty(DistinctValueExpressionText.Trim()))
            {
                return;
            }

            DistinctValueExpression = new ExpressionTransformation(Name, DistinctValueExpressionText);
            // DataType.Unknown lets the distinct key be of any result type.
            VerifyExpression(Name, verifier, DistinctValueExpressionText, DataType.Unknown);
            VerifyCardinality(verifier, Strings.DistinctValueExpression, DistinctValueExpression);
        }

        private void VerifyCardinality(FlowDocumentVerifier verifier, string description, ExpressionTransformation expressionTransformation)
        {
            var message = string.Empty;

            var paths = expressionTransformation.GetPaths(CreateInterpreter(verifier), InboundMeta);
            // The object paths the expression reads are gathered, and their common ancestor
            // becomes the anchor; if they share none, no cardinality check is made.
            Anchor = ObjectPath.FindCommonAncestor(paths);
            if (Anchor == null)
            {
                return;
            }

            foreach (var cp in paths)
            {
                // Only the first path whose cardinality disagrees with the anchor is reported,
                // after which the loop stops.
                if (!Anchor.IsCardinalityConsistent(cp))
                {
                    message = string.Format(Messages.AnchorForP0ObjectPathP1UsedInP2HasInconsistentCardinalityWithAnchorSourceP3.Text, Name, cp, description, Anchor);
                    verifier.AddMessage(Name, message);
                    break;
                }
            }
        }

        internal KeyComparer CreateComparer()
        {
            // The comparer uses the sort keys' paths relative to the outbound layout, their
            // descending flags and the case-sensitivity setting.
            return KeyComparer.Create(SortKeys.GetPaths(new ObjectPath(OutboundMeta)), IsCaseSensitive, SortKeys.GetDescending());
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new TreeNodeQueryProcessor(context, this);
        }

        public override bool CanAddElement(string objectPath)
        {
            // Any element or object may be added to this action's layout.
            return true;
        }

        public override bool CanAddObject(string containerPath)
        {
            return true;
        }
    }


    /// <summary>
    /// Keeps the runtime filter, distinct and sort logic and applies it in place to a list of
    /// records; each helper does nothing when its setting is absent.
    /// </summary>
    class TreeNodeQueryProcessor : AsyncSetProcessorBase
    {
        private readonly DataflowItemDataTreeNodeQuery Query;
        private KeyComparer Comparer;
        private ExpressionTransformation DistinctValueExpression;
        private ExpressionTransformation FilterExpression;

        public TreeNodeQueryProcessor(DataflowRuntimeContext context, DataflowItemDataTreeNodeQuery query)
            : base(query.Name)
        {
            Context = context;
            Query = query;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The expressions are rebuilt from text with the runtime context instead of reusing
            // those made by Verify. Whitespace-only text means no expression, which turns the
            // matching helper into a no-op.
            if (!string.IsNullOrWhiteSpace(Query.FilterExpressionText))
            {
                FilterExpression = new ExpressionTransformation(Query.Name, Query.FilterExpressionText, Context);
                FilterExpression.Initialize(Query.CreateInterpreter(Context));
            }

            if (!string.IsNullOrWhiteSpace(Query.DistinctValueExpressionText))
            {
                DistinctValueExpression = new ExpressionTransformation(Query.Name, Query.DistinctValueExpressionText, Context);
                DistinctValueExpression.Initialize(Query.CreateInterpreter(Context));
            }

            // The comparer is created only when sort keys exist, the same condition ApplySort
            // checks before using it.
            if (Query.SortKeys.Count > 0)
            {
                Comparer = Query.CreateComparer();
            }
        }

        public override void Process(IDataflowTask task)
        {
        }

        private void ApplyFilter(IFlowRuntimeContext context, List<IDataObject> toReturn)
        {
            if (FilterExpression == null)
            {
                return;
            }

            // Walks backwards so RemoveAt never shifts an index that has not been visited yet.
            for (var i = toReturn.Count - 1; i >= 0; i--)
            {
                if (!MeetsFilter(context, toReturn[i]))
                {
                    toReturn.RemoveAt(i);
                }
            }
        }

        private bool MeetsFilter(IFlowRuntimeContext context, IDataObject recordObject)
        {
            try
            {
                var runtimeInterpreter = Query.CreateRuntimeInterpreter(context, recordObject);
                var res = FilterExpression.Run(runtimeInterpreter);
                // A null result counts as failing the filter.
                return res != null && (bool)res;
            }
            catch (LangException ex)
            {
                // Expression errors are rewrapped as TransferException, which ends the filter
                // pass.
                throw new TransferException(ex.Message, ex);
            }
        }

        private void ApplySort(List<IDataObject> toReturn)
        {
            if (Query.SortKeys.Count == 0)
            {
                return;
            }

            // List.Sort is not stable, so records with equal keys may change their relative order.
            toReturn.Sort(Comparer);
        }

        private void ApplyDistinct(List<IDataObject> toReturn)
        {
            if (DistinctValueExpression == null)
            {
                return;
            }

            // Keys rely on the values' own Equals and GetHashCode; IsCaseSensitive is not applied
            // here.
            var distinctValues = new Dictionary<object, object>();

            // Scanning from the end keeps, for each value, the record nearest the end of the list
            // and drops the earlier ones; records whose value is null are always dropped. Example:
            // values A, B, A keep indexes 1 and 2.
            for (var i = toReturn.Count - 1; i >= 0; i--)
            {
                var val = Query.RunExpression(DistinctValueExpression, toReturn[i]);
                if (val == null || distinctValues.ContainsKey(val))
                {
                    toReturn.RemoveAt(i);
                    continue;
                }
                distinctValues.Add(val, val);
            }
        }

        private void ApplyReturnType(List<IDataObject> toReturn)
        {
            if (Query.ItemReturnType == TreeNodeQueryReturnType.ReturnAll)
            {
                return;
            }

            if (Query.ItemReturnType == TreeNodeQueryReturnType.ReturnNthRecord)
            {
                // A position past the end leaves nothing. For example, with 3 records,
                // ItemPosition 3 clears the list and ItemPosition 2 keeps only the last record.
                if (toReturn.Count <= Query.ItemPosition)
                {
                    toReturn.Clear();
                    return;
                }

                var targetObject = (RecordObject)toReturn[Query.ItemPosition];
                toReturn.Clear();
                toReturn.Add(targetObject);
                return;
            }

            // A count of zero means no limit for first N or last N.
            if (Query.MaxItemsToReturn == 0)
            {
                return;
            }

            if (Query.ItemReturnType == TreeNodeQueryReturnType.ReturnFirstN)
            {
                // Example: with 5 records and N=2, indexes 4, 3 and 2 are removed and 0 and 1
                // remain; when N is at least Count, nothing is removed.
                for (var i = toReturn.Count - 1; i >= Query.MaxItemsToReturn; i--)
                {
                    toReturn.RemoveAt(i);
                }
                return;
            }

            if (Query.ItemReturnType == TreeNodeQueryReturnType.ReturnLastN)
            {
                // Example: with 5 records and N=2, start is 3, so indexes 2, 1 and 0 go and 3 and
                // 4 remain; with fewer records than N, start is at most 0 and nothing is removed.
                var start = toReturn.Count - Query.MaxItemsToReturn;

                for (var i = start - 1; i >= 0; i--)
                {
                    toReturn.RemoveAt(i);
                }
            }
        }
    }

    // -- Join Processing -- //
    public class JoinActionState
    {
        /// <summary>
        /// Settings for a relational join: left/right key pairs, the join type, case sensitivity,
        /// whether to join in the database and whether each input is sorted.
        /// </summary>
        public List<JoinKey> JoinKeys { get; set; } = new List<JoinKey>();

        public RelationalJoinType JoinType { get; set; }

        public bool JoinInDatabase { get; set; }

        public bool CaseSensitive { get; set; }

        public bool SortLeftInput { get; set; }

        public bool SortRightInput { get; set; }
    }

    public class JoinKey
    {
        public string LeftKey { get; set; } = string.Empty;

        public string RightKey { get; set; } = string.Empty;
    }
}
