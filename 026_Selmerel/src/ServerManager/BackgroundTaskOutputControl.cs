/*
 * Hosts one output pane per category inside a container panel and shows only one pane at a time.
 * AddItem and Clear may be called from any thread: they switch to the UI thread with Invoke, then
 * find the pane whose Category equals the given one, creating it and raising CategoryAdded when
 * none exists. Unless in design mode, the constructor registers this control as the output window
 * of OutputWindowController.Instance and fills the toolbar through ProgramOutputToolbarBuiler.
 * Right-clicking any pane shows a popup menu built by the same builder.
 */
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Selmerel.ServerManager
{
    public partial class BackgroundTaskOutputControl : BaseUserControl
    {
        /// <summary>
        /// These delegate types let Invoke run PerformAddLine and PerformClearLine with their
        /// arguments on the thread that owns the control.
        /// </summary>
        private delegate void AppendText(string message, string category);

        private delegate void ClearText(string category);

        /// <summary>
        /// Raised by CreateNewTextWindow once for each new pane, carrying that pane's category.
        /// </summary>
        public event EventHandler<OutputEventArgs> CategoryAdded;

        public BackgroundTaskOutputControl()
        {
            InitializeComponent();

            // In the designer the constructor stops here, so the control is neither registered
            // with the controller nor given a toolbar.
            if (DesignMode)
                return;


            OutputWindowController.Instance.OutputWindow = this;
            BuildToolbar();
        }

        private void NewControl_RightMouseClick(object sender, MouseEventArgs e)
        {
            // The explicit cast throws if BuildMenu returns a different PopupMenuBase type; the
            // null check only covers a null result.
            var popupMenu = (PopupMenu)GetPopupMenu();
            popupMenu?.Show(PointToScreen(e.Location));
        }

        protected virtual void BuildToolbar()
        {
            var barManager = new BarManager();
            var toolbarBuilder = new ProgramOutputToolbarBuiler(this);
            toolbarBuilder.Build(toolBarBackgroundTask.CommandLinks);
            toolBarBackgroundTask.BarManager = barManager;
        }

        private PopupMenuBase GetPopupMenu()
        {
            var popUpMenuBuilder = new ProgramOutputToolbarBuiler(this);
            return popUpMenuBuilder.BuildMenu();
        }

        protected virtual void OnCategoryAdded(object sender, OutputEventArgs e)
        {
            CategoryAdded?.Invoke(sender, e);
        }

        /// <summary>
        /// Once the control is disposed, lines are dropped silently. A null category is a key of
        /// its own, so uncategorised lines share the one pane whose Category is null.
        /// </summary>
        public void AddItem(string item, string category = null)
        {
            if (IsDisposed)
                return;

            if (InvokeRequired)
            {
                // Invoke blocks the calling thread until the line has been appended on the UI
                // thread.
                Invoke(new AppendText(PerformAddLine), item, category);
            }
            else
            {
                PerformAddLine(item, category);
            }
        }

        public void Clear(string category = null)
        {
            if (IsDisposed)
                return;

            if (InvokeRequired)
            {
                Invoke(new ClearText(PerformClearLine), category);
            }
            else
            {
                PerformClearLine(category);
            }
        }

        private void PerformAddLine(string message, string category = null)
        {
            var controlWindow = GetOutputWindow(category);

            // Only when exactly one pane exists is it made active. The first AddItem creates the
            // first pane and docks and shows it. Panes for later categories are not switched to
            // automatically; MakeActive(category) does that.
            if (panelOutputTextContainer.Controls.Count == 1)
            {
                MakeActive(controlWindow);
            }

            controlWindow.AppendText(message);
        }

        private void PerformClearLine(string category)
        {
            // createNew is left at true, so clearing a category that has no pane yet creates an
            // empty pane and raises CategoryAdded.
            var controlWindow = GetOutputWindow(category);

            controlWindow?.Clear();
        }

        /// <summary>
        /// A linear search comparing Category with ordinal string equality, where null matches only
        /// null. Every child of the panel is cast to a trace window, and the cast throws for any
        /// other child. Returns null only when createNew is false and no pane matches.
        /// </summary>
        private BackgroundTaskOutputTraceWindow GetOutputWindow(string category, bool createNew = true)
        {
            foreach (var control in panelOutputTextContainer.Controls)
            {
                var controlWindow = (BackgroundTaskOutputTraceWindow)control;

                if (controlWindow.Category == category)
                    return controlWindow;
            }

            if (!createNew)
                return null;

            return CreateNewTextWindow(category);
        }

        /// <summary>
        /// The current pane is the first visible child in the panel's order, or null when none is
        /// visible.
        /// </summary>
        private BackgroundTaskOutputTraceWindow GetCurrentOutputWindow()
        {
            foreach (var control in panelOutputTextContainer.Controls)
            {
                var controlWindow = (BackgroundTaskOutputTraceWindow)control;

                if (controlWindow.Visible)
                    return controlWindow;
            }

            return null;
        }

        public string GetCurrentCategory()
        {
            return GetCurrentOutputWindow()?.Category;
        }

        public void MakeActive(string category)
        {
            // Like AddItem, this creates the pane if the category is unknown.
            var window = GetOutputWindow(category);
            if (window != null)
            {
                MakeActive(window);
            }
        }

        private void MakeActive(BackgroundTaskOutputTraceWindow window)
        {
            // If the pane is already shown and filling the panel, nothing changes and no relayout
            // happens.
            if (window.Visible && window.Dock == DockStyle.Fill)
                return;

            // Every pane is undocked and hidden, the target included, and then only the target is
            // shown docked to Fill. At most one pane is visible afterwards.
            foreach (Control control in panelOutputTextContainer.Controls)
            {
                var wnd = (BackgroundTaskOutputTraceWindow)control;
                wnd.Dock = DockStyle.None;
                wnd.Visible = false;
            }

            window.Dock = DockStyle.Fill;
            window.Visible = true;
        }

        private BackgroundTaskOutputTraceWindow CreateNewTextWindow(string category)
        {
            var newControl = new BackgroundTaskOutputTraceWindow(category);
            newControl.RightMouseClick += NewControl_RightMouseClick;

            panelOutputTextContainer.Controls.Add(newControl);
            // The event is raised after the pane has been added to the panel, so handlers can
            // already reach it through MakeActive.
            OnCategoryAdded(this, new OutputEventArgs(category));
            return newControl;
        }

        public void RefreshStatus()
        {
            // Hands the toolbar's command links to the IDE manager, which re-evaluates their
            // enabled state.
            IdeManager.Instance.RefreshEnabledDisabled(toolBarBackgroundTask.CommandLinks);
        }
    }
}
