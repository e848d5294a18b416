/*
 * Names the SAP field types that a value can carry, from SHORT to DOUBLE.
 */
namespace Sap.Ado.Net.DataTypes
{
    public enum SapDataType
    {
        SHORT,
        INTEGER,
        NUMERIC,
        CHAR,
        DECIMAL,
        DATE,
        TIME,
        STRUCTURE,
        TABLE,
        BYTE,
        FLOAT,
        DOUBLE,
    }
}
