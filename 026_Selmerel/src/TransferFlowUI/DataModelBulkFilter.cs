/*
 * Evaluates a condition string against a data model document. ApplyFilter builds one
 * FilterProperties per entity/field pair, compiles the condition once against the filter metadata,
 * and keeps the items whose per-item runtime interpreter makes the expression true.
 * ApplyRelationshipFilter follows the same path over the document's relationships. The expression
 * and document are fixed at construction, and each call rebuilds the candidate list from the
 * current document.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using System.Collections.Generic;
using System.Linq;


namespace Selmerel.TransferFlowUI
{
    public class DataModelBulkFilter
    {
        private readonly string _expression;
        private readonly DataModelDocument _document;

        public DataModelBulkFilter(string expression, DataModelDocument document)
        {
            _expression = expression;
            _document = document;
        }

        public IEnumerable<FilterProperties> ApplyFilter()
        {
            try
            {
                // Only entities whose ItemData is a DataModelItemDataEntityTable take part.
                // DefaultIfEmpty gives a field-less entity one candidate with a null field, so
                // entities with two fields and zero fields produce three candidates.
                var filteredAttributes = _document.Entities
                    .Select(e => e.ItemData)
                    .OfType<DataModelItemDataEntityTable>()
                    .SelectMany(entity => entity.DbFields.DefaultIfEmpty(),
                               (entity, field) => new FilterProperties(entity, _document.Relationships, field, null, null, null))
                    .ToList();

                return ResolveByCondition(filteredAttributes, _expression);
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        public IEnumerable<RelationshipFilterProperties> ApplyRelationshipFilter()
        {
            try
            {
                var filteredRelationships = _document.Relationships
                    .Select(relationship => new RelationshipFilterProperties(relationship))
                    .ToList();

                return ResolveRelationshipByCondition(filteredRelationships, _expression);
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        private static FilterProperties[] ResolveByCondition(IEnumerable<FilterProperties> entityFilterProperties, string condition)
        {
            // The expression is parsed once per call and reused for every item.
            var expression = BuildExpression(condition);

            return entityFilterProperties.Where(item => AttributeMeetsCondition(item, expression)).ToArray();
        }

        private static RelationshipFilterProperties[] ResolveRelationshipByCondition(IEnumerable<RelationshipFilterProperties> relationshipFilterProperties, string condition)
        {
            var expression = BuildRelationshipExpression(condition);

            return relationshipFilterProperties.Where(item => RelationshipMeetsCondition(item, expression)).ToArray();
        }

        private static Expression BuildExpression(string condition)
        {
            var Interpreter = new NetInterpreter(FilterProperties.BuildFilterPropertiesMeta());
            var expression = new Expression(condition, false);

            // The expression must be initialised against the compile-time interpreter before Run
            // is called on it.
            expression.Initialize(Interpreter);

            return expression;
        }

        private static Expression BuildRelationshipExpression(string condition)
        {
            var Interpreter = new NetInterpreter(RelationshipFilterProperties.BuildRelationshipFilterPropertiesMeta());
            var expression = new Expression(condition, false);

            expression.Initialize(Interpreter);

            return expression;
        }

        private static bool AttributeMeetsCondition(FilterProperties properties, Expression exp)
        {
            var interpreter = properties.BuildRuntimeInterpreter();

            // The result is unboxed to bool, so a non-boolean result throws InvalidCastException.
            return (bool)exp.Run(interpreter);
        }

        private static bool RelationshipMeetsCondition(RelationshipFilterProperties properties, Expression exp)
        {
            var interpreter = properties.BuildRuntimeInterpreter();

            return (bool)exp.Run(interpreter);
        }
    }
}
