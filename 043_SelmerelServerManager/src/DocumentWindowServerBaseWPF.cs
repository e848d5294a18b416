using Selmerel.Core;
using Selmerel.IDE;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Base of the server manager's document windows: holds the cluster the window shows and tells
    /// the window when it is set.
    /// </summary>
    public class DocumentWindowServerBaseWPF : DocumentWindowBaseWPF
    {
        private ClusterInfo _ClusterInfo;

        public DocumentWindowServerBaseWPF(IDocumentWindow holder, bool isStatic) : base(holder)
        {
            IsStatic = isStatic;
        }

        public bool IsStatic { get; }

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
