/*
 * Holds either a source's metadata or its error.
 */
using Selmerel.Core;
using Selmerel.Parser;

namespace Selmerel.Parsers.Atl;

public class AtlSourceInfo
{
    public LangMessageInfo? Error { get; set; }
    public IMetaObject? Meta { get; set; }

}
