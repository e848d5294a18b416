/*
 * A process-wide static stack of windows used to choose an owner for new windows. Push ignores
 * windows already present, and Pop removes a window only when it is on top. CurrentOwner scans
 * from the most recently pushed window down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WindowState = System.Windows.WindowState;

namespace Selmerel.BaseControls
{
    public static class WindowStateManager
    {
        private static readonly Stack<Window> _windowStack = new Stack<Window>();

        public static void Push(Window window)
        {
            if (!_windowStack.Contains(window))
            {
                _windowStack.Push(window);
            }
        }

        /// <summary>
        /// Removes the window only when it is on top: after Push(A) and Push(B), Pop(A) leaves
        /// both.
        /// </summary>
        public static void Pop(Window window)
        {
            if (_windowStack.Count > 0 && _windowStack.Peek() == window)
            {
                _windowStack.Pop();
            }
        }

        /// <summary>
        /// Stack enumeration starts at the top, so the newest qualifying window wins. Hidden,
        /// minimized and non-parentable BaseWindowWpf windows are skipped, and the result is null
        /// when none qualifies.
        /// </summary>
        public static Window CurrentOwner => _windowStack.FirstOrDefault(w =>
                                                 w.IsVisible && w.WindowState != WindowState.Minimized &&
                                                 w is not BaseWindowWpf { CanBeParent: false });
    }
}
