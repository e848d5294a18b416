/*
 * Common base for server commands: it sets the Server category and a default name, exposes the
 * current toolbar cluster, opens or reuses a document window by type, and forwards exception
 * handling to BaseUserControlWPF.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.BaseControls;
using System;
using System.ComponentModel.DataAnnotations;

namespace Selmerel.ServerManager
{
    public abstract class ServerCommandBase : CommandBaseWPF
    {
        protected ServerCommandBase()
        {
            Category = "Server";
            // Defaults the name to the runtime class name; a subclass constructor runs later and
            // can assign its own name.
            Name = GetType().Name;
        }

        protected ClusterInfo GetCurrentToolbarCluster()
        {
            return ServerAsync?.ClusterInfo;
        }


        protected IDocumentWindowContentControl OpenServerDocument(Type windowType, out bool isNewWindow)
        {
            isNewWindow = false;
            foreach (var window in IdeManager.Instance.DockManagerDocumentWindows)
            {
                // Only an exact runtime type match is reused, so a window whose type derives from
                // windowType does not count.
                if (window.GetType() != windowType)
                    continue;

                window.Activate(true);
                return window;
            }

            var newWindow = IdeManager.Instance.CreateDocument(windowType.Name, true);
            isNewWindow = true;
            newWindow.Activate(true);
            return newWindow;
        }

        public static void HandleServerException(Exception ex)
            => BaseUserControlWPF.HandleServerException(ex);


    }
}
