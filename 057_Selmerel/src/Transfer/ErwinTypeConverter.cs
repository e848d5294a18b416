/*
 * Maps ERwin data type text onto field settings. SetDataType parses a logical type such as
 * DECIMAL(10,2) into a core database type, a length and a decimal length. GetPhysicalType strips a
 * physical type down to its bare name, and the converter then checks that name against the
 * database provider.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class ErwinTypeConverter
    {
        /// <summary>
        /// Leaves the field unchanged when the type text is blank or has no base name.
        /// </summary>
        public static void SetDataType(DbLayoutField field, string erwinLogicalType)
        {
            if (string.IsNullOrWhiteSpace(erwinLogicalType))
            {
                return;
            }

            // For example, "DECIMAL(10,2)" splits into "DECIMAL", "10", "2" and a trailing empty
            // string, giving Length 10 and DecimalLength 2.
            var split = erwinLogicalType.Split('(', ')', ',');
            if (split.Length == 0 || string.IsNullOrWhiteSpace(split[0]))
            {
                return;
            }

            // A size that fails to convert to an integer leaves the existing length in place.
            if (split.Length > 1 && ValueConverter.TryConvertIncomingData(split[1], typeof(int), out object value1) && value1 is not null)
            {
                field.Length = (int)value1;
            }

            // For "VARCHAR(20)" the third part is the empty string after ')', so only the length
            // is set.
            if (split.Length > 2 && ValueConverter.TryConvertIncomingData(split[2], typeof(int), out object value2) && value2 is not null)
            {
                field.DecimalLength = (int)value2;
            }

            var dataType = split[0];
            var coreDbType = GetCoreDbTypeForErwinLogicalType(dataType);
            field.CoreDbType = coreDbType;
            field.DataType = coreDbType.GetDataType();
        }

        /// <summary>
        /// Matching ignores case and surrounding spaces; the type is NVarChar when the name is not
        /// listed.
        /// </summary>
        private static CoreDbType GetCoreDbTypeForErwinLogicalType(string type)
        {
            switch (type.ToUpper().Trim())
            {
                case "VARCHAR":
                    return CoreDbType.VarChar;
                case "INTEGER":
                    return CoreDbType.Int32;
                case "DATE":
                    return CoreDbType.Date;
                case "CHAR":
                    return CoreDbType.Char;
                case "DECIMAL":
                    return CoreDbType.Decimal;
                case "LARGE BINARY":
                    return CoreDbType.Blob;
                case "BOOLEAN":
                    return CoreDbType.Boolean;
                case "SMALLINT":
                    return CoreDbType.Int16;
                case "LONG":
                    return CoreDbType.Int32;
                case "HUGE":
                    return CoreDbType.Int32;
                case "MONEY":
                    return CoreDbType.Money;
                case "SHORT FLOAT":
                    return CoreDbType.Single;
                case "FLOAT":
                    return CoreDbType.Single;
                case "LONG FLOAT":
                    return CoreDbType.Double;
                case "INTERVAL":
                    return CoreDbType.Interval;
                case "TEXT":
                    return CoreDbType.Text;
                case "TIME":
                    return CoreDbType.Time;
                case "TIMESTAMP":
                    return CoreDbType.DateTime;
                case "BINARY":
                    return CoreDbType.Binary;
                case "VIDEO":
                    return CoreDbType.Blob;
                case "AUDIO":
                    return CoreDbType.Blob;
                case "NCHAR":
                    return CoreDbType.NChar;
                case "NVARCHAR":
                    return CoreDbType.NVarChar;
                case "UNIQUEID":
                    return CoreDbType.Guid;
                case "CURRENCY":
                    return CoreDbType.Money;
                default:
                    return CoreDbType.NVarChar;
            }
        }

        /// <summary>
        /// Returns only the type name, such as "varchar" from "varchar(20)", or null for blank
        /// input; the size is dropped.
        /// </summary>
        public static string GetPhysicalType(string erwinPhysicalType)
        {
            if (string.IsNullOrWhiteSpace(erwinPhysicalType))
            {
                return null;
            }

            var split = erwinPhysicalType.Split('(', ')', ',');
            if (split.Length == 0 || string.IsNullOrWhiteSpace(split[0]))
            {
                return null;
            }

            return split[0];
        }
    }
}
