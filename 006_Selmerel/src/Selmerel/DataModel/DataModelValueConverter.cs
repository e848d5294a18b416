/*
 * Decides whether a value of one DataType may be converted to another by checking a fixed rule
 * table. Two general rules run before the per-source switch: equal types and an Unknown
 * destination are always accepted. Numeric sources and Boolean convert among themselves, String
 * and Unknown sources go anywhere, and Guid and Binary only become String.
 */
using System;
using Selmerel.Core;

namespace Selmerel.DataModel
{
    public abstract class DataModelValueConverter
    {
        public static bool IsConversionAllowed(DataType source, DataType destination)
        {
            // Equal types pass here, so Guid to Guid is true even though the Guid case lists only
            // String.
            if (source == destination) 
                return true;

            // An Unknown destination accepts every source, even an enum value that would otherwise
            // hit the default case.
            if (destination == DataType.Unknown)
                return true;

            switch (source)
            {
                case DataType.Integer:
                    return destination is DataType.Integer or DataType.Real or DataType.Decimal or DataType.Boolean;

                case DataType.Real:
                    return destination is DataType.Integer or DataType.Real or DataType.Decimal or DataType.Boolean;

                case DataType.Decimal:
                    return destination is DataType.Integer or DataType.Real or DataType.Decimal or DataType.Boolean;

                case DataType.String:
                    return true;

                case DataType.Unknown:
                    return true;

                case DataType.Boolean:
                    // Boolean is the only numeric-like source that may also become a String;
                    // Integer, Real and Decimal may not.
                    return destination is DataType.String or DataType.Integer or DataType.Real or DataType.Decimal or DataType.Boolean;

                case DataType.Date:
                    return destination is DataType.String or DataType.Date or DataType.Time;

                case DataType.Time:
                    // Date and Time convert to each other, and Time to Time is accepted by the
                    // equality check above.
                    return destination is DataType.String or DataType.Date;

                case DataType.Guid:
                    return destination == DataType.String;

                case DataType.Binary:
                    return destination == DataType.String;

                // A source enum value with no case here can still convert to itself or to Unknown.
                default:
                    return false;
            }
        }
    }
}
