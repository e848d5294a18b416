/*
 * Five broad data kinds, serializable, numbered 0 to 4 in declared order.
 */
using System;

namespace Selmerel.Core
{
    [Serializable]
    public enum GeneralDataType
    {
        Integer,
        Real,
        String,
        Date,
        Boolean
    }
}
