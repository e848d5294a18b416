/*
 * Empty abstract base that the zoom in, out and custom commands derive from.
 */
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public abstract class DiagramCommandZoomBase : DiagramCommandBase
    {
        protected DiagramCommandZoomBase()
        {
        }
    }
}
