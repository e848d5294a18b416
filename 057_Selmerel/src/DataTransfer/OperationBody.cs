/*
 * How an operation sends data. The unnumbered QueryParameter and HeaderParameter continue after
 * XmlBody as 3 and 4.
 */
namespace Selmerel.DataTransfer;

public enum OperationBody
{
    None = 0,
    UrlEncodedParametersBody = 1,
    XmlBody = 2,
    QueryParameter,
    HeaderParameter
}
