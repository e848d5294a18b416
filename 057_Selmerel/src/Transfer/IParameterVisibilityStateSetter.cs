/*
 * Shows or hides a parameter identified by a property lambda, with its own interface as the
 * delegate sender type.
 */
using System;
using System.Linq.Expressions;

namespace Selmerel.Transfer;

public interface IParameterVisibilityStateSetter : IParameterStateDelegate<IParameterVisibilityStateSetter>
{
    void SetVisibility<T>(Expression<Func<T>> propertyExpression, bool visible);
}
