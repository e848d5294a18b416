/*
 * Named aggregate with parameter types, fed value arrays through Next, with Reset and a Result
 * getter.
 */
namespace Selmerel.Core;

public interface IRuleAggregateFunction
{
    string Name { get; }
    Type[] ParameterTypes { get; }

    object Result { get; }
    void Reset();
    void Next(object[] values);
}
