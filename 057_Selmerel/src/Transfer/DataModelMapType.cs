/*
 * How a data model field is mapped, where None is the default.
 */
using System;

namespace Selmerel.Transfer;

[Serializable]
public enum DataModelMapType
{
    None,
    Direct,
    Constant,
    Expression,
    Either,
    Function
}
