using System.Collections.Generic;

namespace Selmerel.Transfer
{
    /// <summary>
    /// A step whose parameters are described at run time rather than by attributed properties.
    /// </summary>
    public interface ISupportsDynamicParameters
    {
        IEnumerable<ParameterInfoBase> DynamicParameters { get; }
    }
}
