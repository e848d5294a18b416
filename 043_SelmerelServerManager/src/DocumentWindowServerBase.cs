using Selmerel.Core;
using Selmerel.IDE;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Base of the server manager's WinForms document windows: holds the cluster the window shows
    /// and tells the window when it is set.
    /// </summary>
    public class DocumentWindowServerBase : DocumentWindowBase
    {
        private ClusterInfo _ClusterInfo;

        /// <summary>
        /// Message bar at the bottom of the window; the windows position or hide it.
        /// </summary>
        protected readonly System.Windows.Forms.ToolStrip selmerelToolbarMesg = new() { Dock = System.Windows.Forms.DockStyle.Bottom };

        public DocumentWindowServerBase()
        {
            Controls.Add(selmerelToolbarMesg);
        }

        public ClusterInfo ClusterInfo
        {
            get => _ClusterInfo;
            set
            {
                _ClusterInfo = value;
                OnClusterInfoSet();
            }
        }

        protected virtual void OnClusterInfoSet()
        {
        }
    }
}
