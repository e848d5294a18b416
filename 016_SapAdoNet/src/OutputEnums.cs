/*
 * Enums that describe an SAP function call: whether it reads or writes, the role of each input and
 * output parameter, parameter direction, the business operation, the container kind and the shape
 * of the returned data.
 */
namespace Sap.Ado.Net
{
    public enum SapFuncType
    {
        Reader,
        Writer
    }

    public enum SapFuncInputParamRole
    {
        Standard,
        Range,
        Expression,
        MaxRows,
        SkipRows
    }

    public enum SapFuncOutputParamRole
    {
        Standard,
        OutputTable,
        ReturnInfoTable
    }

    public enum SapParamDirection
    {
        Unknown,
        Output,
        Input,
        Both,
        Hide
    }

    public enum SapBapiOperation
    {
        Unknown,
        List,
        Detail,
        DetailMulti,
        Create,
        Change,
        Delete,
        Cancel
    }

    public enum SapContainerType
    {
        Structure,
        Table,
        Class,
        Function
    }

    public enum SapDataFormat
    {
        Scalar,
        Structure,
        Table
    }
}
