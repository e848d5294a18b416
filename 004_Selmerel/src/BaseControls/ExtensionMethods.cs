using System;
using System.Windows;
using System.Windows.Threading;

namespace Selmerel.BaseControls
{
    public static class ExtensionMethods
    {
        private static Action EmptyDelegate = delegate () { };

        /// <summary>
        /// Synchronously runs an empty action at Render priority on the element's dispatcher,
        /// blocking until queued render and higher-priority work runs.
        /// </summary>
        public static void Refresh(this UIElement uiElement)
        {
            uiElement.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
        }
    }
}
