using System;
using QuaneniaSoftware.UIStudio.Dock;

namespace Selmerel.IDE
{
    /// <summary>
    /// Base of the WinForms document windows: close check, loading state, and a tick from the IDE
    /// timer while the window is open.
    /// </summary>
    public class DocumentWindowBase : DocumentWindow
    {
        public DocumentWindowBase()
        {
            IdeManager.Instance.TimerTick += IdeManager_TimerTick;
        }

        /// <summary>
        /// Gets whether the current window can be closed by user interface actions.
        /// </summary>
        public virtual bool CanCloseWindow => true;

        public bool IsLoading { get; set; }

        public string DocumentType => GetType().Name;

        private void IdeManager_TimerTick(object sender, EventArgs e)
        {
            OnTimerTick();
        }

        protected virtual void OnTimerTick()
        {
        }

        protected virtual void AttachCommonCommands()
        {
        }

        protected virtual void AddCommandsToMainMenu()
        {
        }

        protected virtual void RemoveCommandsFromMainMenu()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                IdeManager.Instance.TimerTick -= IdeManager_TimerTick;

            base.Dispose(disposing);
        }
    }
}
