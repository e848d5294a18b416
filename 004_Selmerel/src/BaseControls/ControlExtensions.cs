using System.Windows;
using System.Windows.Threading;

namespace Selmerel.BaseControls
{
    // Runs an action on the UI thread: directly when already there, else through the dispatcher (and waits).
    public static class ControlExtensions
    {
        public static void InvokeOnUiThreadIfRequired(this DispatcherObject control, Action action)
        {
            if (control.Dispatcher.CheckAccess())
                action();
            else
                control.Dispatcher.Invoke(action);
        }

        public static void InvokeOnUiThreadIfRequired(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
                action();
            else
                dispatcher.Invoke(action);
        }
    }
}
