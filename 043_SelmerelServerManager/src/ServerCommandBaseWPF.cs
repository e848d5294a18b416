/*
 * Same server-command base as ServerCommandBase, but it also gives every command a default
 * TransferNew16 icon for the toolbar and menu; derived constructors run afterwards and may replace
 * it.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.BaseControls;
using Selmerel.WindowsControls;
using System;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Media;

namespace Selmerel.ServerManager
{
    public abstract class ServerCommandBaseWPF : CommandBaseWPF
    {
        protected ServerCommandBaseWPF()
        {
            Category = "Server";
            Name = GetType().Name;

            ImageSource image = IconManager.GetImage("TransferNew16");
            ToolbarImage = image;
            MenuImage = image;
        }

        protected ClusterInfo GetCurrentToolbarCluster()
        {
            // Returns null when there is no asynchronous server proxy.
            return ServerAsync?.ClusterInfo;
        }


        protected IDocumentWindowContentControl OpenServerDocument(Type windowType, out bool isNewWindow)
        {
            isNewWindow = false;
            foreach (var window in IdeManager.Instance.DockManagerDocumentWindows)
            {
                if (window.GetType() != windowType)
                    continue;

                window.Activate(true);
                return window;
            }

            // When no open window matched, a document is created from the type's simple name,
            // reported to the caller as new, and activated.
            var newWindow = IdeManager.Instance.CreateDocument(windowType.Name, true);
            isNewWindow = true;
            newWindow.Activate(true);
            return newWindow;
        }

        public static void HandleServerException(Exception ex)
            => BaseUserControlWPF.HandleServerException(ex);


    }
}
