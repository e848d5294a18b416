/*
 * Eighteen property value kinds with implicit values, from scalar kinds such as Integer at 0 to
 * structured ones ending with ProjectItem at 17.
 */
namespace Selmerel.Transfer.Metadata
{
    public enum CmPropertyType
    {
        Integer,
        Real,
        Date,
        Boolean,
        String,
        DbInfo,
        FieldList,
        Field,
        WebInfo,
        TableInfo,
        FilePath,
        FieldDelimiter,
        RecordDelimiter,
        Encoding,
        TwoDList,
        ValueList,
        FlagsEnum,
        ProjectItem
    }
}
