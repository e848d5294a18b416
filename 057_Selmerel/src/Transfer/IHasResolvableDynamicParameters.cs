/*
 * Contract holding an unresolved where-clause string that is resolved against a parameter context.
 */
namespace Selmerel.Transfer;

public interface IHasResolvableDynamicParameters
{
    string UnResolvedWhereClause { get; set; }

    void Resolve(ParameterContext context);
}
