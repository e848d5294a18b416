/*
 * Compares two input streams of hierarchical records as a full outer join and emits one output
 * record per matched, left-only or right-only pair. Each pair is walked recursively: elements are
 * compared and merged into the output, referenced records are paired by index, and child
 * collections are paired by sorted key when they have key elements and by position otherwise. Slot
 * 0 of every output node first holds a ReconcileResultType; SetChangeStatus then promotes parents
 * of changed nodes to Updated, the record and node filters drop unwanted parts, and finally each
 * result is replaced by its description text. Expressions compiled once at initialization supply
 * survived values at run time, and key comparers are cached per child container.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using ValueConverter = Selmerel.Core.ValueConverter;

namespace Selmerel.Transfer.Dataflow
{
    internal class ReconcileProcessor : RelationalJoinProcessorBase, INotifiesCompletion
    {
        /// <summary>
        /// Settings of the reconcile item: layout, output type, case sensitivity, and the record
        /// and node filters.
        /// </summary>
        protected readonly DataflowItemDataReconcile Reconcile;
        private ValueComparer ValueComparer;
        /// <summary>
        /// Compiled survived-value expressions, keyed by layout field; left empty for side-by-side
        /// output.
        /// </summary>
        private readonly Dictionary<IMetaElement, ExpressionTransformation> Expressions 
            = new Dictionary<IMetaElement, ExpressionTransformation>();

        /// <summary>
        /// Per-container key information, built on first use and reused for every later record.
        /// </summary>
        private readonly ConcurrentDictionary<IMetaObject, MetaInfo> MetaInfos
            = new ConcurrentDictionary<IMetaObject, MetaInfo>();
        
        public ReconcileProcessor(DataflowRuntimeContext context, DataflowItemDataReconcile reconcile) 
            : base(context, reconcile, RelationalJoinType.FullOuter)
        {
            Reconcile = reconcile;
        }

        public override void Process(IDataflowTask task)
        {
            // Map group 0 feeds the left arm with the task's first referenced record, and any
            // other group feeds the right arm with the second.
            if (task.MapGroupIndex == 0)
            {
                LeftArm.Process(task.Mapped.GetReferenced(0));
            }
            else
            {
                RightArm.Process(task.Mapped.GetReferenced(1));
            }
        }

        protected override void OnInitialize()
        {
            // Base initialization runs every time; the comparer and expressions below are built
            // only on the first initialization and reused afterwards.
            base.OnInitialize();

            if (EverInitialized)
            {
                return;
            }

            ValueComparer = new ValueComparer(Reconcile.IsCaseSensitive);
            InitializeExpressions();
        }

        private void InitializeExpressions()
        {
            bool IsExpression(ReconcileField field) 
                => field.SurvivedValueType == SurvivedValueType.Expression && !string.IsNullOrWhiteSpace(field.Expression);
            
            // Side-by-side output copies raw left and right values and never computes survived
            // values, so no expressions are compiled.
            if (Reconcile.OutputType == ReconcileOutputType.SideBySideElementWithChangeFlag)
            {
                return;
            }

            // Only fields set to Expression with non-blank text get a compiled transformation;
            // other Expression fields later yield null in GetExpressionValue.
            var interpreter = CreateCompileInterpreter();
            var expressionFields = Reconcile.Layout.Fields
                .Cast<ReconcileField>()
                .Where(IsExpression);

            foreach (var field in expressionFields)
            {
                var expression = new ExpressionTransformation(field.Name, field.Expression, Context);
                expression.Initialize(interpreter);
                Expressions[field] = expression;
            }
        }

        protected override RecordObject BuildOutputRecord(RecordObject left, RecordObject right)
        {
            // No record is produced when neither arm supplied one.
            if (left == null && right == null)
            {
                return null;
            }
            
            // The display record wraps the real result, which is built against the display meta's
            // first referenced meta.
            var result = Context.GetFromCacheOrCreate(JoinMerge.DisplayMeta);
            var referenced = result.Meta.GetReferencedAt(0);

            if (left != null)
            {
                // The inputs are re-pointed at the reconcile layout so their elements can be read
                // as ReconcileField in SetElements.
                left.Meta = Reconcile.Layout;
            }

            if (right != null)
            {
                right.Meta = Reconcile.Layout;
            }

            var outputRecord = BuildOutputRecord(left, right, referenced);
            // Status propagation must run before the record filter so a record whose own values
            // match but whose children changed is judged as Updated.
            SetChangeStatus(outputRecord);

            var reconcileResult = (ReconcileResultType)outputRecord.GetValue(0);

            // The whole record is dropped when its top-level result is not among the flags in
            // RecordFilter.
            if (!Reconcile.RecordFilter.HasFlag(reconcileResult))
            {
                return null;
            }

            FilterNodes(outputRecord, Reconcile.NodeFilter);
            // The result is read again because SetChangeStatus may have rewritten it; it is then
            // stored as its description text, e.g. an Updated node is written back as Updated's
            // description.
            reconcileResult = (ReconcileResultType)outputRecord.GetValue(0);
            
            outputRecord.SetValue(0, reconcileResult.GetDescription());
            result.SetReferenced(outputRecord);
            result.Meta = JoinMerge.DisplayMeta;
            
            return result;
        }
        
        /// <summary>
        /// Builds one output node recursively: elements first (reporting whether any differ), then
        /// referenced records, then child collections, then the node's own result in slot 0.
        /// </summary>
        protected RecordObject BuildOutputRecord(RecordObject left, RecordObject right, IMetaObject outputMeta)
        {
            var result = Context.GetFromCacheOrCreate(outputMeta);
            var changedElementsPresent = SetElements(left, right, result);
            
            if (left == null && right == null)
            {
                return result;
            }
            
            // Set referenced.

            BuildReferenced(left, right, outputMeta, result);

            // Set children.

            BuildChildren(left, right, outputMeta, result);

            // Set ReconcileResult

            var reconcileResult = SetReconcileResult(left, right, changedElementsPresent);
            // Slot 0 holds the enum at this stage; SetChangeStatus and FilterNodes later rely on
            // reading it back as ReconcileResultType.
            result.SetValue(0, reconcileResult);

            return result;
        }

        /// <summary>
        /// Prunes the tree to nodes whose result matches the filter flags and turns each kept
        /// node's slot 0 into description text; the caller converts the root's own slot.
        /// </summary>
        protected void FilterNodes(RecordObject obj, ReconcileResultType filter)
        {
            void FilterChildren(IList childCollection)
            {
                // Iterates backwards so RemoveAt does not shift the indices of items not yet
                // visited.
                for (var i = childCollection.Count - 1; i >= 0; i--)
                {
                    var child = (RecordObject)childCollection[i];
                    // Modified-element entries carry an element name and values instead of a
                    // result, so they are neither filtered nor converted.
                    if (child.Meta.Name == "$ModifiedElements")
                    {
                        continue;
                    }

                    var keep = HasChange(child);

                    if (!keep)
                    {
                        childCollection.RemoveAt(i);
                    }
                    else
                    {
                        FilterChildNodes(child);
                    }
                }
            }

            void FilterChildNodes(RecordObject ro)
            {
                FilterNodes(ro, filter);
                var reconcileResult = (ReconcileResultType)ro.GetValue(0);
                ro.SetValue(0, reconcileResult.GetDescription());
            }

            bool HasChange(IDataObject childOrRef)
            {
                var reconcileResult = (ReconcileResultType)childOrRef.GetValue(0);
                return filter.HasFlag(reconcileResult);
            }

            // A referenced record that fails the filter is cleared to null; a kept one is filtered
            // recursively and converted to text.
            for (var i = 0; i < obj.Referenced.Length; i++)
            {
                if (obj.IsReferencedNull(i))
                {
                    continue;
                }

                var reference = (RecordObject)obj.GetReferenced(i);
                var referenceHasChange = HasChange(reference);
                
                if (!referenceHasChange)
                {
                    obj.SetReferenced(null, i);
                }
                else
                {
                    FilterChildNodes(reference);
                }
            }

            foreach (var child in obj.Children)
            {
                FilterChildren(child);
            }
        }

        /// <summary>
        /// Recursively settles each node's result and returns it: Inserted and Deleted nodes, and
        /// nodes with no referenced or child slots, keep their own result; any other node becomes
        /// Updated when any referenced record or child is not Unchanged.
        /// </summary>
        protected ReconcileResultType SetChangeStatus(RecordObject obj)
        {
            if (obj.Meta.Name == "$ModifiedElements")
            {
                // Modified-element entries count as changes, so a node that lists changed elements
                // under it is reported as Updated.
                return ReconcileResultType.Updated;
            }
            
            var thisNodeResult = (ReconcileResultType)obj.GetValue(0);
            
            if (thisNodeResult is ReconcileResultType.Deleted or ReconcileResultType.Inserted || 
                obj.Referenced.Length == 0 && obj.Children.Length == 0)
            {
                obj.SetValue(0, thisNodeResult);
                return thisNodeResult;
            }
            
            var changeDetected = ReconcileResultType.Unchanged;
            
            for (var i = 0; i < obj.Referenced.Length; i++)
            {
                if (obj.IsReferencedNull(i))
                {
                    continue;
                }

                var reference = (RecordObject)obj.GetReferenced(i);
                var referenceResult = SetChangeStatus(reference);
                
                // Only the first non-Unchanged result is kept, but every referenced record and
                // child is still visited so all of their own results get settled.
                if (changeDetected == ReconcileResultType.Unchanged)
                {
                    changeDetected = referenceResult;
                }
            }

            foreach (var child in obj.Children.SelectMany(list => list.Cast<RecordObject>()))
            {
                var childResult = SetChangeStatus(child);
                
                if (changeDetected == ReconcileResultType.Unchanged)
                {
                    changeDetected = childResult;
                }
            }

            // Example: an Unchanged parent with one Deleted child and one Unchanged child becomes
            // Updated, while the child keeps Deleted.
            if (changeDetected != ReconcileResultType.Unchanged)
            {
                thisNodeResult = ReconcileResultType.Updated;
            }

            obj.SetValue(0, thisNodeResult);
            
            return thisNodeResult;
        }

        private void BuildChildren(RecordObject left, RecordObject right, IMetaObject outputMeta, RecordObject result)
        {
            void AddToList(IEnumerable<IDataObject> items, int childIndex)
            {
                foreach (var subChild in items)
                {
                    result.Children[childIndex].Add(subChild);
                }
            }
            
            // Child container layout is read from whichever side exists; both sides share the
            // reconcile layout set earlier.
            var obj = left ?? right;
            
            for (var i = 0; i < obj.Meta.Children.Count; i++)
            {
                var leftCount = left?.GetChild(i).GetCount() ?? 0;
                var rightCount = right?.GetChild(i).GetCount() ?? 0;

                if (leftCount == 0 && rightCount == 0)
                {
                    continue;
                }

                var container = obj.Meta.Children[i];
                var hasKeys = GetMetaInfo(container).HasKeys;
                
                // Key matching needs keys and items on both sides; when one side is empty the
                // positional pairing gives the same one-sided records.
                if (hasKeys && leftCount > 0 && rightCount > 0)
                {
                    var list = KeyBasedChildCompare(left, right, i, outputMeta.GetChildAt(i));
                    AddToList(list, i);
                }
                else
                {
                    var list = SequentialChildCompare(left, right, i, outputMeta.GetChildAt(i));
                    AddToList(list, i);
                }
            }
        }

        private void BuildReferenced(RecordObject left, RecordObject right, IMetaObject outputMeta, RecordObject result)
        {
            var obj = left ?? right;
            
            // Referenced records are paired by index; an index empty on both sides leaves the
            // output slot unset, and otherwise the pair is built recursively.
            for (var i = 0; i < obj.Meta.Referenced.Count; i++)
            {
                var leftRo = left == null || left.IsReferencedNull(i) ? null : (RecordObject)left.GetReferenced(i);
                var rightRo = right == null || right.IsReferencedNull(i) ? null : (RecordObject)right.GetReferenced(i);

                if (leftRo == null && rightRo == null)
                {
                    continue;
                }

                var subResult = BuildOutputRecord(leftRo, rightRo, outputMeta.GetReferencedAt(i));
                result.SetReferenced(subResult, i);
            }
        }
        
        /// <summary>
        /// Merge-joins two child collections after sorting both by key, emitting a paired record
        /// for equal keys and a one-sided record otherwise. Example with left keys 1, 3 and right
        /// keys 2, 3: left 1 is below right 2 and is emitted alone, left 3 is above 2 so right 2 is
        /// emitted alone, then the two 3s are paired, giving (1,-), (-,2), (3,3).
        /// </summary>
        private IEnumerable<IDataObject> KeyBasedChildCompare(RecordObject left, RecordObject right, 
            int i, IMetaObject outputMeta)
        {
            var list = new List<IDataObject>();
            
            var container = (left ?? right).Meta.GetChildAt(i);
            var info = GetMetaInfo(container);
            var comparer = info.KeyComparer;

            var leftChildren = left?.GetChild(i).Cast<RecordObject>().ToArray() ?? RecordObject.EmptyArray;
            // Both arrays must be sorted with the same comparer for the merge below; each call
            // makes its own arrays, so sorting leaves the records' child lists in their original
            // order.
            Array.Sort(leftChildren, comparer);
            
            var rightChildren = right?.GetChild(i).Cast<RecordObject>().ToArray() ?? RecordObject.EmptyArray;
            Array.Sort(rightChildren, comparer);
            
            // Set once the right side runs out, after which every remaining left record is emitted
            // alone without comparing.
            var rightEof = false;
            using var leftReader = new CollectionReader(leftChildren);
            using var rightReader = new CollectionReader(rightChildren);

            RecordObject rightRecord;
            RecordObject leftRecord;
            int comparisonResult;

            // Emits every right record not consumed by the merge as right-only.
            void AddRemainingRight()
            {
                while ((rightRecord = rightReader.Process()) != null)
                {
                    list.Add(BuildOutputRecord(null, rightRecord, outputMeta));
                }
            }
            
            // Called when the current left key is above the next right key: emits right records
            // alone until one equals the left key (paired and consumed) or exceeds it (left
            // emitted alone), or until the right side is exhausted.
            void AddOuterRight()
            {
                do
                {
                    // Consumes the right record that was just compared as smaller than the left
                    // record.
                    list.Add(BuildOutputRecord(null, rightReader.Process(), outputMeta));
                    rightRecord = rightReader.PeekNextRecord();

                    if (rightRecord == null)
                    {
                        rightEof = true;
                        list.Add(BuildOutputRecord(leftRecord, null, outputMeta));
                        return;
                    }

                    comparisonResult = comparer.Compare(leftRecord, rightRecord);

                    if (comparisonResult == 0)
                    {
                        list.Add(BuildOutputRecord(leftRecord, rightReader.Process(), outputMeta));
                    }
                } 
                while (comparisonResult > 0);

                if (comparisonResult < 0)
                {
                    list.Add(BuildOutputRecord(leftRecord, null, outputMeta));
                }
            }
            
            while ((leftRecord = leftReader.Process()) != null)
            {
                if (rightEof)
                {
                    list.Add(BuildOutputRecord(leftRecord, null, outputMeta));
                    continue;
                }

                rightRecord = rightReader.PeekNextRecord();

                if (rightRecord == null)
                {
                    rightEof = true;
                    list.Add(BuildOutputRecord(leftRecord, null, outputMeta));
                    continue;
                }

                comparisonResult = comparer.Compare(leftRecord, rightRecord);

                // Equal keys consume one record from each side, so duplicate keys pair up in
                // sorted order and any surplus becomes one-sided, e.g. two left 1s against one
                // right 1 give (1,1) and (1,-).
                if (comparisonResult == 0)
                {
                    list.Add(BuildOutputRecord(leftRecord, rightReader.Process(), outputMeta));
                }
                else if (comparisonResult < 0)
                {
                    list.Add(BuildOutputRecord(leftRecord, null, outputMeta));
                }
                else
                {
                    AddOuterRight();
                }
            }

            AddRemainingRight();

            return list;
        }

        /// <summary>
        /// Pairs child records by position up to the longer count, so with 3 left and 2 right
        /// items, 3 output records are built and the third is compared against whatever
        /// GetAtOrDefault returns for the short side.
        /// </summary>
        private IEnumerable<IDataObject> SequentialChildCompare(RecordObject left, RecordObject right, int childIndex, IMetaObject outputMeta)
        {
            var leftCollection = left?.GetChild(childIndex).Cast<RecordObject>().ToArray() ?? RecordObject.EmptyArray;
            var rightCollection = right?.GetChild(childIndex).Cast<RecordObject>().ToArray() ?? RecordObject.EmptyArray;
            
            var maxListCount = Math.Max(leftCollection.GetCount(), rightCollection.GetCount());
            var list = new List<IDataObject>();
            
            for (var i = 0; i < maxListCount; i++)
            {
                var leftItem = leftCollection.GetAtOrDefault(i);
                var rightItem = rightCollection.GetAtOrDefault(i);
                var answer = BuildOutputRecord(leftItem, rightItem, outputMeta);
                
                list.Add(answer);
            }
            
            return list;
        }

        // Sets a single record's fields
        private bool SetElements(RecordObject left, RecordObject right, RecordObject result)
        {
            // Adds an entry to the result's last child collection, holding the element name and
            // the two values as text.
            void AddToChangedElementCollection(int elementIndex, object v1, object v2)
            {
                var element = result.Meta.GetElementAt(elementIndex);
                var item = Context.GetFromCacheOrCreate(result.Meta.GetLastChild());
                item.SetValue(0, element.Name);
                item.SetValue(1, v1?.ToString());
                item.SetValue(2, v2?.ToString());
                result.Children[result.Meta.Children.Count - 1].Add(item);
            }

            // Side-by-side layout keeps slot 0 for the result and gives each input element three
            // slots: left, right, then the difference flag, e.g. element 2 uses slots 7, 8 and 9.
            void SetElementSideBySide(int elementIndex, object v1, object v2, bool? areDifferent)
            {
                var recordIndex = 1 + elementIndex * 3;

                result.SetValue(recordIndex, v1);
                result.SetValue(recordIndex + 1, v2);
                result.SetValue(recordIndex + 2, areDifferent);
            }

            // A runtime interpreter is built per record only when expressions exist, binding this
            // pair's records as Input_1 and Input_2.
            var interpreter = Expressions.Count > 0 ? CreateRuntimeInterpreter(left, right) : null;
            var outputMeta = (left ?? right).Meta;
            var changedElementsPresent = false;

            for (var i = 0; i < outputMeta.Elements.Count; i++)
            {
                var leftValue = left?.GetValue(i);
                var rightValue = right?.GetValue(i);
                // The flag stays null when only one side exists, so one-sided records never count
                // as changed elements.
                bool? areDifferent = null;

                if (left != null && right != null) 
                {
                    areDifferent = !Selmerel.Core.ValueConverter.AreValuesEqual(leftValue, rightValue, Reconcile.IsCaseSensitive);
                }

                if (Reconcile.OutputType == ReconcileOutputType.SideBySideElementWithChangeFlag)
                {
                    SetElementSideBySide(i, leftValue, rightValue, areDifferent);
                }
                else
                {
                    var element = (ReconcileField)outputMeta.Elements[i];
                    var value = GetSurvivedValue(element, left, right, interpreter);

                    // Input element i is written to output slot i + 1 because slot 0 holds the
                    // result.
                    result.SetValue(i + 1, value);
                    
                    if (Reconcile.OutputType == ReconcileOutputType.OriginalLayoutWithChangedElementCollection 
                        && right != null && left != null && areDifferent.Value)
                    {
                        // Passes the output slot index, which names the same element in the result
                        // layout because of the one-slot offset.
                        AddToChangedElementCollection(i + 1, leftValue, rightValue);
                    }
                }
                
                // True once any element differs between two present records; SetReconcileResult
                // uses it to choose Updated.
                changedElementsPresent = changedElementsPresent || areDifferent is true;
            }

            return changedElementsPresent;
        }

        private MetaInfo GetMetaInfo(IMetaObject container)
        {
            if (MetaInfos.TryGetValue(container, out var metaInfo))
            {
                return metaInfo;
            }

            metaInfo = new MetaInfo
            {
                KeyComparer = KeyComparer.Create(container),
                HasKeys = container.Elements.OfType<IMetaElementWithKey>().Any()
            };

            metaInfo.KeyComparer.IsCaseSensitive = Reconcile.IsCaseSensitive;
            // TryAdd keeps whichever entry is stored first when two threads build info for the
            // same container.
            MetaInfos.TryAdd(container, metaInfo);

            return metaInfo;
        }

        /// <summary>
        /// Picks the node's own result: a missing left gives Inserted, a missing right gives
        /// Deleted, and two present records give Updated or Unchanged depending on element
        /// differences.
        /// </summary>
        private ReconcileResultType SetReconcileResult(RecordObject left, RecordObject right, bool anyDifferent)
        {
            ReconcileResultType reconcileResult;
            
            if (left == null)
            {
                reconcileResult = ReconcileResultType.Inserted;
            }
            else if (right == null)
            {
                reconcileResult = ReconcileResultType.Deleted;
            }
            else if (anyDifferent)
            {
                reconcileResult = ReconcileResultType.Updated;
            }
            else
            {
                reconcileResult = ReconcileResultType.Unchanged;
            }

            return reconcileResult;
        }
        
        private object GetSurvivedValue(ReconcileField field, IDataObject left, IDataObject right, 
            IRuntimeInterpreter interpreter)
        {
            var leftValue = left?.GetValue(field.Index);
            var rightValue = right?.GetValue(field.Index);
            
            // Ties in Higher and Lower both pick the right value, e.g. left 5 and right 5 yield
            // the right 5; an unknown survived type throws.
            var value = field.SurvivedValueType switch
            {
                SurvivedValueType.Left => leftValue,
                SurvivedValueType.Right => rightValue,
                SurvivedValueType.LeftRightFirstNotNull => leftValue ?? rightValue,
                SurvivedValueType.RightLeftFirstNotNull => rightValue ?? leftValue,
                SurvivedValueType.Higher => ValueComparer.CompareValues(leftValue, rightValue) > 0 ? leftValue : rightValue,
                SurvivedValueType.Lower => ValueComparer.CompareValues(leftValue, rightValue) < 0 ? leftValue : rightValue,
                SurvivedValueType.Expression => interpreter == null ? null : GetExpressionValue(field, interpreter),
                _ => throw new ArgumentOutOfRangeException()
            };

            return value;
        }

        private object GetExpressionValue(ReconcileField field, IRuntimeInterpreter interpreter)
        {
            // Fields without a compiled expression, such as those with blank expression text,
            // survive as null.
            if (!Expressions.TryGetValue(field, out var expression))
            {
                return null;
            }

            var value = expression.Run(interpreter);
            return value;
        }

        private NetInterpreter CreateCompileInterpreter()
        {
            var interpreter = new NetInterpreter(false);
            
            // Both names are declared against the reconcile layout so expressions can refer to
            // either input by element name at compile time.
            interpreter.Declare("Input_1", Reconcile.Layout);
            interpreter.Declare("Input_2", Reconcile.Layout, true);

            return interpreter;
        }
        
        private IRuntimeInterpreter CreateRuntimeInterpreter(IDataObject left, IDataObject right)
        {
            var interpreter = new RuntimeInterpreter();
            
            // A missing side is replaced by the other side's null object so both names stay bound
            // for one-sided records.
            interpreter.Declare("Input_1", left ?? right.Meta.NullObject);
            interpreter.Declare("Input_2", right ?? left.Meta.NullObject, true);

            return interpreter;
        }

        /// <summary>
        /// Cached per child container: whether it has key elements, and the case-aware comparer
        /// that sorts and matches its records by key.
        /// </summary>
        private class MetaInfo
        {
            public bool HasKeys;
            public KeyComparer KeyComparer;
        }
    }
}
