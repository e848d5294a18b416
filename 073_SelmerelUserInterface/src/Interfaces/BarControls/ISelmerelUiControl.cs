/*
 * Minimal control surface shared by bar controls: visibility, size, focus, z-order, click and
 * resize events.
 */
using System;

#nullable enable

namespace Selmerel.UserInterface.Interfaces.BarControls
{
    public interface ISelmerelUiControl
    {
        bool   Visible  { get; set; }
        bool   Enabled  { get; set; }
        string Name     { get; set; }
        int    TabIndex { get; set; }
        string Text     { get; set; }
        /// <summary>
        /// Pair with Invoke to run an action on the control's own thread when calling from another.
        /// </summary>
        bool   InvokeRequired { get;   }
        int    Width     { get; set; }
        int    Height    { get; set; }

        bool Focus();
        void Show();
        void Hide();
        void SendToBack();
        void Invoke(Action action);

        event EventHandler Click;
        event EventHandler SizeChanged;
    }
}
