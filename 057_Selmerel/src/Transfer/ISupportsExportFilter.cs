/*
 * Holds an export mode flag and a filter expression string.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface ISupportsExportFilter
    {
        bool ExportMode { get; set; }

        string FilterExpression { get; set; }
    }
}
