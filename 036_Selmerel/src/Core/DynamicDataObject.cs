using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;

namespace Selmerel.Core
{
    /// <summary>
    /// The constructor ignores meta and keeps no state.
    /// </summary>
    public class DynamicDataObject : DynamicObject
    {
        public DynamicDataObject(IMetaObject meta)
        {
        }

    }

    /// <summary>
    /// Defines dynamic, runtime, behavior for a IMetaObject wrapper around objects, so that 
    /// elements, children and referenced objects can be read and set by name.
    /// </summary>
    public class DynamicMeta : DynamicMetaObject
    {
        private readonly IMetaObject Meta;

        public DynamicMeta(IMetaObject meta, Expression expression, BindingRestrictions restrictions)
            : base(expression, restrictions)
        {
            Meta = meta;
        }

        public DynamicMeta(IMetaObject meta, Expression expression, BindingRestrictions restrictions, object value)
            : base(expression, restrictions, value)
        {
            Meta = meta;
        }

        /// <summary>
        /// Returns null for names that are not an element, child or referenced item.
        /// </summary>
        public override DynamicMetaObject BindGetMember(GetMemberBinder binder)
        {
            var memberType = Meta.GetMemberType(binder.Name);

            var outObj = memberType switch
            {
                MemberType.Element => BindGetElement(binder),
                MemberType.Child => BindGetChild(binder),
                MemberType.Referenced => BindGetRefefenced(binder),
                _ => null
            };

            return outObj;
        }

        /// <summary>
        /// The index is looked up once, at bind time, and stored as a constant in the expression
        /// tree.
        /// </summary>
        private DynamicMetaObject BindGetRefefenced(GetMemberBinder binder)
        {
            // Find the property for the given accessor 

            var index = Meta.GetReferencedIndex(binder.Name);

            // Return the new "Constant Expression" and have it
            // evaluate the function to get the result
            return CallGetMethod("GetReferenced", Expression.Constant(index));
        }

        private DynamicMetaObject BindGetChild(GetMemberBinder binder)
        {
            // Find the property for the given accessor 

            var index = Meta.GetChildIndex(binder.Name);

            // Return the new "Constant Expression" and have it
            // evaluate the function to get the result
            return CallGetMethod("GetChild", Expression.Constant(index));
        }


        /// <summary>
        /// The index is fixed when the call site binds, so reordering the elements afterwards would
        /// read the wrong one.
        /// </summary>
        private DynamicMetaObject BindGetElement(GetMemberBinder binder)
        {
            // Find the property for the given accessor            

            var index = Meta.GetElementIndex(binder.Name);

            // Return the new "Constant Expression" and have it
            // evaluate the function to get the result, that's is
            // done by converting the call to the "IDataObject.GetValue" method with the
            // element index as its constant parameter
            return CallGetMethod("GetValue", Expression.Constant(index));
        }

        /// <summary>
        /// Casts the target to LimitType and calls the named IDataObject method; the type
        /// restriction makes the binding rebind when the runtime type changes.
        /// </summary>
        private DynamicMetaObject CallGetMethod(string methodName, params Expression[] parameters)
        {
            var out1 = new DynamicMetaObject(
                          Expression.Call(
                              Expression.Convert(Expression, LimitType),
                              typeof(IDataObject).GetMethod(methodName),
                              parameters),
                          BindingRestrictions.GetTypeRestriction(Expression, LimitType));
            return out1;
        }

        /// <summary>
        /// The listed names are elements, then children, then referenced items, with "Parent" added
        /// at the end.
        /// </summary>
        public override IEnumerable<string> GetDynamicMemberNames()
        {
            var items = Meta.Elements.Cast<INamed>()
                .Concat(Meta.Children.Cast<INamed>())
                .Concat(Meta.Referenced.Cast<INamed>());
            var names = items.Select(item => item.Name);

            var metaObjects = new string[] { "Parent" };

            return names.Concat(metaObjects);
        }

        public override DynamicMetaObject BindSetMember(SetMemberBinder binder, DynamicMetaObject value)
        {
            // Setting a child returns null, so only elements and referenced items can be assigned.
            var memberType = Meta.GetMemberType(binder.Name);

            var outObj = memberType switch
            {
                MemberType.Element => BindSetElement(binder, value),
                MemberType.Child => null,
                MemberType.Referenced => BindSetRefefenced(binder, value),
                _ => null
            };

            return outObj;
        }

        private DynamicMetaObject BindSetRefefenced(SetMemberBinder binder, DynamicMetaObject value)
        {
            string methodName = nameof(IEditableObject.SetReferenced);
            var restrictions = BindingRestrictions.GetTypeRestriction(Expression, LimitType);
            // The same value is passed twice, once as object and once converted to int, so a value
            // that cannot convert to int fails at run time.
            var parameters = new Expression[] { Expression.Constant(binder.Name), Expression.Convert(value.Expression, typeof(object)), Expression.Convert(value.Expression, typeof(int)) };

            var out1 = new DynamicMetaObject(
                          Expression.Call(Expression.Convert(Expression, LimitType), typeof(IEditableObject).GetMethod(methodName), parameters), restrictions);

            return out1;
        }

        private DynamicMetaObject BindSetElement(SetMemberBinder binder, DynamicMetaObject value)
        {
            // Create a Binding restriction (expression) that is bound to the type of the Dynamic Object
            BindingRestrictions restrictions = BindingRestrictions.GetTypeRestriction(Expression, LimitType);
            var memberMethodName = nameof(IEditableObject.SetValue);
            // Gives -1 when the name is not in Elements; that index is passed on unchanged.
            var index = Meta.Elements.IndexOf(binder.Name);

            var args = new Expression[] { Expression.Constant(binder.Name), Expression.Convert(Expression.Constant(index), typeof(int)), Expression.Convert(value.Expression, typeof(object)) };

            var out1 = new DynamicMetaObject(
                          Expression.Call(
                              Expression.Convert(Expression, LimitType),
                                  typeof(IEditableObject).GetMethod(memberMethodName),
                              args),
                          restrictions);

            return out1;
        }

        public override DynamicMetaObject BindSetIndex(SetIndexBinder binder, DynamicMetaObject[] indexes, DynamicMetaObject value)
        {
            return base.BindSetIndex(binder, indexes, value);
        }

        public override DynamicMetaObject BindGetIndex(GetIndexBinder binder, DynamicMetaObject[] indexes)
        {
            return base.BindGetIndex(binder, indexes);
        }

        public override DynamicMetaObject BindCreateInstance(CreateInstanceBinder binder, DynamicMetaObject[] args)
        {
            return base.BindCreateInstance(binder, args);
        }
    }
}
