/*
 * Registers a layout tree's field expressions with the TreeExpressionExecutionProcessor base. It
 * walks the layout's own fields, then its referenced layouts, then its children, and each nested
 * layout extends the path by its name. A field takes part only when its expression is not blank
 * and, if a filter was given, the filter accepts it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    [ExcludeFromCodeCoverage]
    internal class LayoutExpressionExecutionProcessor : TreeExpressionExecutionProcessor
    {
        private readonly Func<BaseField, bool> Filter;
        private readonly BaseLayout Layout;

        public LayoutExpressionExecutionProcessor(BaseLayout layout, IRuleFunction[] actionFunctions,
                                                  Func<BaseField, bool> filter = null) : 
                                        base (layout, actionFunctions)
        {
            Layout = layout;
            Filter = filter;
        }

        protected override void AddElements()
        {
            // The walk starts from a path rooted at the top layout; nested calls extend that path
            // rather than replace it.
            var path = new ObjectPath(Layout);
            AddExpressions(Layout, path);
        }

        private void AddExpressions(BaseLayout layout, ObjectPath path)
        {
            var eligible =
                from field in layout.Fields.Cast<BaseField>()
                where IsEligible(field)
                select field;

            foreach (var field in eligible)
            {
                AddElement(path, field.Name, field.Expression);
            }

            // Referenced layouts are visited before children, so their elements are added first.
            foreach (BaseLayout referenced in layout.Referenced)
            {
                AddExpressions(referenced, new ObjectPath(path, referenced.Name));
            }
            
            foreach (BaseLayout child in layout.Children)
            {
                AddExpressions(child, new ObjectPath(path, child.Name));
            }
        }

        private bool IsEligible(BaseField field)
        {
            // Blank covers null, empty and whitespace-only expressions, and such fields never
            // reach the filter.
            if (string.IsNullOrWhiteSpace(field.Expression))
            {
                return false;
            }

            if (Filter == null)
            {
                return true; // No filter evaluation else default implementation returns true
            }

            return Filter(field);
        }
    }
}
