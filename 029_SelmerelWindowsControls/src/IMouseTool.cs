/*
 * Contract for a mouse tool that raises MouseUp and can be cleaned.
 */
using System;

namespace Selmerel.WindowsControls
{
    public interface IMouseTool
    {
        event EventHandler<MouseToolEventArgs> MouseUp;
        void Clean();
    }
}
