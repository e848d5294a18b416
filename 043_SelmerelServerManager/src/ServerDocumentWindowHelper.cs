/*
 * Keeps one document window per cluster for a given window type. An open window of that exact type
 * whose cluster FullName matches is renamed if a name is given, activated and returned. Otherwise
 * a new window is created and named, and its cluster is assigned. Its data is then loaded, and it
 * is activated only if it was not disposed during loading.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.SchedulerUI;
using System;

namespace Selmerel.ServerManager
{
    public class ServerDocumentWindowHelper
    {
        public static async Task<IDocumentWindowContentControl> OpenClusterDocument(Type windowType,
            ClusterInfo clusterInfo, string nameOfWindow = null)
        {
            foreach (var document in IdeManager.Instance.DockManagerDocumentWindows)
            {
                if (document == null || (document.GetType() != windowType)) continue;
                // This cast throws if windowType does not implement IClusterWindow.
                var clusterWindow = (IClusterWindow) document;
                if (clusterWindow.ClusterInfo != null && clusterWindow.ClusterInfo.FullName == clusterInfo.FullName)
                {
                    SetWindowName(document, nameOfWindow);
                    document.Activate();
                    return document;
                }
            }

            var newWindow = IdeManager.Instance.CreateDocument(windowType.Name);
            SetWindowName(newWindow, nameOfWindow);

            ((IClusterWindow) newWindow).ClusterInfo = clusterInfo;
            // ClusterInfo must be assigned first, because loading reads it.
            await ((IClusterWindow) newWindow).ShowDataAsync();

            // The window can be disposed while its data loads, and it is then returned without
            // being activated.
            if (!newWindow.IsDisposed)
            {
                newWindow.Activate();
            }

            return newWindow;
        }

        public static void SetWindowName(IDocumentWindowContentControl newWindow, string name)
        {
            // A null or empty name leaves the window's current name as it is.
            if (newWindow is ISetNameOfWindow window && !string.IsNullOrEmpty(name))
            {
                window.NameOfWindow = name;
            }
        }
    }
}
