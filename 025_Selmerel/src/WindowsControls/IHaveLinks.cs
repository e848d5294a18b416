/*
 * Anything that exposes an enumerable of attached diagram links.
 */
using System.Collections.Generic;

namespace Selmerel.WindowsControls
{
    public interface IHaveLinks
    {
        IEnumerable<IDiagramLink> Links { get; }
    }
}
