/*
 * Compares two data models and counts their differences. Compare reports entities and
 * relationships present in one model but not the other. It then compares the layouts of entities
 * found in both through DbLayoutComparison. Every reported message goes to the runtime context's
 * trace and adds one to DifferenceCount, together with the counts from the layout comparisons.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using ModelContextProtocol;
using System;
using System.Linq;

namespace Selmerel.Transfer
{
    public class DataModelComparison
    {
        private readonly DataModelDocument _first;
        private readonly DataModelDocument _second;
        private readonly IFlowRuntimeContext _context;

        public DataModelComparison(IFlowRuntimeContext context, DataModelDocument first, DataModelDocument second)
        {
            _first = first;
            _second = second;
            _context = context;
        }

        /// <summary>
        /// Compare never resets this, so a second call adds to the earlier total.
        /// </summary>
        public int DifferenceCount { get; set; }

        /// <summary>
        /// Each traced message counts as exactly one difference.
        /// </summary>
        void AddTrace(string message)
        {
            _context.AddTrace(message);
            DifferenceCount++;
        }

        public int Compare()
        {
            // Presence is tested by Contains on the other document's Actions using the entity item
            // itself.
            _first.Entities.Where(item => !_second.Actions.Contains(item)).ForEach(ReportMissingInSecond);
            _second.Entities.Where(item => !_first.Actions.Contains(item)).ForEach(ReportMissingInFirst);

            // Only first-model entities that also exist in the second are compared field by field.
            _first.Entities.Where(item => _second.Actions.Contains(item)).ForEach(CompareEntity);

            _first.Relationships.Where(item => !RelationshipExists(item, _second)).ForEach(ReportMissingInSecond);
            _second.Relationships.Where(item => !RelationshipExists(item, _first)).ForEach(ReportMissingInFirst);

            DifferenceCount += _first.Relationships.Where(item => RelationshipExists(item, _second))
                .Select(item => CompareRelationships(item.ParentActionName, item.ChildActionName)).Sum(item => item);

            return DifferenceCount;
        }

        int CompareRelationships(string itemParentActionName, string itemChildActionName)
        {
            return 0;
        }

        void ReportMissingInFirst(FlowDocumentItemRelationship obj)
        {
            AddTrace($"Relationship '{obj.ParentActionName}->{obj.ChildActionName}' is missing in the first data model.");
        }

        void ReportMissingInSecond(FlowDocumentItemRelationship obj)
        {
            AddTrace($"Relationship '{obj.ParentActionName}->{obj.ChildActionName}' is missing in the second data model.");
        }

        bool RelationshipExists(FlowDocumentItemRelationship item, DataModelDocument document)
        {
            // Any relationship in the document with the same parent and child names counts as a
            // match, whatever its elements or type.
            var relationships = document.Relationships.GetAllForParentAndChild(item.ParentActionName, item.ChildActionName).ToArray();

            return relationships.Length != 0;
        }

        void CompareEntity(FlowDocumentItemAction obj)
        {
            var firstLayout = _first.GetDbLayout(obj.Name);
            var secondLayout = _second.GetDbLayout(obj.Name);

            var comparer = new DbLayoutComparison(_context, firstLayout, secondLayout);

            comparer.Compare();

            // DbLayoutComparison traces its own findings; only its count is added here.
            DifferenceCount += comparer.DifferenceCount;

        }

        void ReportMissingInFirst(FlowDocumentItemAction obj)
        {
            AddTrace($"Entity '{obj.Name}' is missing in the first data model.");
        }

        void ReportMissingInSecond(FlowDocumentItemAction obj)
        {
            AddTrace($"Entity '{obj.Name}' is missing in the second data model.");
        }
    }
}
