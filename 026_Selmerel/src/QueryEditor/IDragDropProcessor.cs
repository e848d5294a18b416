/*
 * Declares one Process method that yields an AtlCommand for its caller.
 */
using Selmerel.Parsers.Atl;

namespace Selmerel.QueryEditor
{
    public interface IDragDropProcessor
    {
        AtlCommand Process();
    }
}
