/*
 * Inherits every behaviour of ParameterInfoDbInfo without changes.
 */
using Selmerel.Core;
using System.Xml.Serialization;

namespace Selmerel.Transfer;

public class ParameterInfoNoSqlInfo : ParameterInfoDbInfo
{
    public ParameterInfoNoSqlInfo()
    {
    }
}
