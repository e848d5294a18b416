/*
 * Two parameter contracts that share the same base interfaces. One processes parameters against a
 * context and exposes parameter XML, parameter meta and an in-place property option. The other
 * gets, updates and stores action parameter info.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer;

public interface IHasResolvableParameters : IFlowItemData, IEntityNamed, INamed, ICloneable, IHasFilePaths, ISupportsLineage
{
    void ProcessParameters(ParameterContext context);
    PropertyParameterOption PropertyParameterOption { get; }
    string ParameterXml { get; set; }

    IMetaObject ParameterMeta { get; }
}

public interface ISupportsParameters : IFlowItemData, IEntityNamed, INamed, ICloneable, IHasFilePaths, ISupportsLineage
{
    ActionParameterInfo GetParameters();

    void UpdateParameters(ActionParameterInfo parameters);

    ActionParameterInfo ActionParameters { get; set; }
}
