namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Sent with IMouseTool.MouseUp when a mouse tool's action ends.
    /// </summary>
    public class MouseToolEventArgs : EventArgs
    {
    }
}
