/*
 * Lists the bulk load data formats an implementer supports.
 */
using System.Collections.Generic;

namespace Selmerel.Core;

public interface ISupportsMultipleBulkLoadFormats
{
    List<BulkLoadDataFormat> SupportedFormats { get; }
}
