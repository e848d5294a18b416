using System;
using Selmerel.Core;

namespace Selmerel.DataModel
{
    /// <summary>
    /// Decides only whether a conversion between two value types is permitted; it performs no
    /// conversion itself.
    /// </summary>
    public abstract class DataModelValueConverter
    {
        public static bool IsConversionAllowed(DataType source, DataType destination)
        {
            // Identity conversions are always allowed, so the per-type lists below need not
            // include the source type.
            if (source == destination) 
                return true;

            // Any source may be converted to Unknown, which is checked before the switch so no
            // case has to list it.
            if (destination == DataType.Unknown)
                return true;

            switch (source)
            {
                case DataType.Int32:
                    return destination is DataType.Int32 or DataType.Double or DataType.Decimal or DataType.Boolean;

                case DataType.Double:
                    return destination is DataType.Int32 or DataType.Double or DataType.Decimal or DataType.Boolean;

                case DataType.Decimal:
                    return destination is DataType.Int32 or DataType.Double or DataType.Decimal or DataType.Boolean;

                // String and Unknown sources accept every destination.
                case DataType.String:
                    return true;

                case DataType.Unknown:
                    return true;

                case DataType.Boolean:
                    // Boolean is the only numeric-like source that may also become a String;
                    // Int32, Double and Decimal may not.
                    return destination is DataType.String or DataType.Int32 or DataType.Double or DataType.Decimal or DataType.Boolean;

                case DataType.DateTime:
                    return destination is DataType.String or DataType.Date or DataType.Time;

                case DataType.Time:
                    return destination is DataType.String or DataType.DateTime;

                case DataType.Guid:
                    return destination == DataType.String;

                // The small integer types convert only among themselves, and only Int16 may also
                // become a String.
                case DataType.Byte:
                    return destination is DataType.SByte or DataType.Int16;

                case DataType.Int16:
                    return destination is DataType.Byte or DataType.SByte or DataType.String;

                case DataType.SByte:
                    return destination is DataType.Int16 or DataType.Byte;

                case DataType.Binary:
                    return destination == DataType.String;

                case DataType.Date:
                    return destination is DataType.String or DataType.DateTime;

                // Source types with no case here allow no conversion except to themselves or to
                // Unknown.
                default:
                    return false;
            }
        }
    }
}
