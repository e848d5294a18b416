/*
 * Region kinds; Top is zero and the default, not Undefined, which is the last value.
 */
namespace Selmerel.Transfer
{
    public enum RegionType
    {
        Top,
        Data,
        FreeText,
        PageHeader,
        PageFooter,
        Append,
        AppendPreceding,
        Ado,
        AdoSkipreead,
        Container,
        Detail,
        KeyValue,
        PreviousLine,
        Subregion,
        SubregionMasterDetail,
        Table,
        Undefined
    }
}
