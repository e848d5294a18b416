/*
 * A named meta member that describes a value both by its DataType and by its CLR Type.
 */
using System;

namespace Selmerel.Core;

public interface IMetaElementMember : IMetaMember, INamed
{
    DataType DataType
    {
        get;
    }

    Type Type
    {
        get;
    }
}
