/*
 * Dynamic binding for DynamicDataObject: a `dynamic` member get or set is turned into an
 * expression tree call on the object. Element names are resolved to their index once, at bind
 * time, and compiled as a call to GetValue or SetValue with that index as a constant. Referenced
 * and child names go through the string indexer by name instead. The member names it lists come
 * from the same meta, in the order elements, referenced, children.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;

namespace Selmerel.Core
{
    public class DataObjectMetaObject : DynamicMetaObject
    {
        /// <summary>
        /// Meta of the wrapped object; all name lookups during binding use it.
        /// </summary>
        private readonly IMetaObject _meta;

        public DataObjectMetaObject(Expression expression, DynamicDataObject value, IMetaObject meta)
            : base(expression, BindingRestrictions.Empty, value)
        {
            _meta = meta;
        }

        public override DynamicMetaObject BindGetMember(GetMemberBinder binder)
        {
            // The rule is tied only to the object's runtime type, not to its meta.
            var restrictions = BindingRestrictions.GetTypeRestriction(Expression, LimitType);

            // A result of -1 means the name is not an element; any other value is baked into the
            // compiled call.
            var elementIndex = _meta.GetElementIndex(binder.Name);
            if (elementIndex != -1)
            {
                var getValueExpr = Expression.Call(
                    Expression.Convert(Expression, typeof(DynamicDataObject)),
                    typeof(DynamicDataObject).GetMethod(nameof(DynamicDataObject.GetValue)),
                    Expression.Constant(elementIndex)
                );

                return new DynamicMetaObject(getValueExpr, restrictions);
            }

            // Both indexes are looked up before either is tested; only whether each is -1 is used,
            // never the index itself.
            var referencedIndex = _meta.GetReferencedIndex(binder.Name);
            var childIndex = _meta.GetChildIndex(binder.Name);
            
            if (referencedIndex != -1 || childIndex != -1)
            {
                // get_Item is the getter of this[string]. It creates a missing referenced object
                // on demand and returns a new DynamicDataCollection for child names.
                var objValueExpr = Expression.Call(
                    Expression.Convert(Expression, typeof(DynamicDataObject)),
                    typeof(DynamicDataObject).GetMethod("get_Item", new[] { typeof(string) }),
                    Expression.Constant(binder.Name)
                );

                return new DynamicMetaObject(objValueExpr, restrictions);
            }

            // Names not found in any list fall back to the binder's own handling.
            return base.BindGetMember(binder);
        }

        public override DynamicMetaObject BindSetMember(SetMemberBinder binder, DynamicMetaObject value)
        {
            var restrictions = BindingRestrictions.GetTypeRestriction(Expression, LimitType);

            var elementIndex = _meta.GetElementIndex(binder.Name);
            if (elementIndex != -1)
            {
                // DynamicDataObject.SetValue returns the stored value, so this call already yields
                // the object result that a set-member binding has to produce.
                var setValueExpr = Expression.Call(
                    Expression.Convert(Expression, typeof(DynamicDataObject)),
                    typeof(DynamicDataObject).GetMethod(nameof(DynamicDataObject.SetValue)),
                    Expression.Constant(elementIndex),
                    Expression.Convert(value.Expression, typeof(object))
                );
				
                return new DynamicMetaObject(setValueExpr, restrictions);
            }

            // Everything that is not an element goes to the indexer setter. It handles referenced
            // names and throws KeyNotFoundException for child and unknown names at run time.
            var setterExpr = Expression.Call(
                Expression.Convert(Expression, typeof(DynamicDataObject)),
                typeof(DynamicDataObject).GetMethod("set_Item", new[] { typeof(string), typeof(object) }),
                Expression.Constant(binder.Name),
                Expression.Convert(value.Expression, typeof(object))
            );

            // set_Item returns void, so the block ends with the value itself to give the
            // assignment its result.
            return new DynamicMetaObject(
                Expression.Block(setterExpr, Expression.Convert(value.Expression, typeof(object))),
                restrictions);
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            var names = _meta.Elements.Cast<IMetaElement>().Select(element => element.Name).ToList();
            names.AddRange(_meta.Referenced.Cast<IMetaObject>().Select(referenced => referenced.Name));
            names.AddRange(_meta.Children.Cast<IMetaObject>().Select(child => child.Name));
            return names;
        }
    }
}
