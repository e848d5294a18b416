/*
 * Enables or disables a parameter identified by a property lambda such as () => Timeout, with its
 * own interface as the delegate sender type.
 */
using System;
using System.Linq.Expressions;

namespace Selmerel.Transfer
{
    public interface IParameterEnableStateSetter : IParameterStateDelegate<IParameterEnableStateSetter>
    {
        void SetEnabled<T>(Expression<Func<T>> propertyExpression, bool enabled);
    }
}
