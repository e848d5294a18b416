/*
 * Supplies the items a parameter offers, identifying the parameter by a property lambda expression
 * and accepting any untyped IEnumerable as the source.
 */
using Selmerel.Core;
using System;
using System.Collections;
using System.Linq.Expressions;

namespace Selmerel.Transfer
{
    public interface IParameterItemsSourceStateSetter : IParameterStateDelegate<IParameterItemsSourceStateSetter>
    {
        void SetItemSource<T>(Expression<Func<T>> propertyExpression, IEnumerable items);
    }
}
