using System.Reflection;

namespace Selmerel.Core;

public interface IRuleFunction : IMetaFunction
{
    string ClassName { get; }
    string MethodName { get; }
    MethodInfo MethodInfo { get; }
    bool IsWithProperties { get; }
    /// <summary>
    /// Settable so the target object for MethodInfo can be supplied at runtime.
    /// </summary>
    object Instance { get; set; }

    bool IsAggregate { get; }

    /// <summary>
    /// If this is an aggregate function this is the type that
    /// preserves state in a multi-record task (like an
    /// aggregate record processor -- i.e. something that uses the
    /// RuleProcessor at runtime
    /// </summary>
    Type AggregateRuntimeType { get; }

    /// <summary>
    /// If this is a function that can display an object on the screen
    /// this is the metatype of that object
    /// </summary>
    IMetaObject DisplayMeta { get; }

    /// <summary>
    /// True if all arguments are iterators, with some exceptions
    /// </summary>
    bool IsSetProcessor { get; }
}
