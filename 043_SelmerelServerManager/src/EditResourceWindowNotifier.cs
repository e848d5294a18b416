/*
 * Static helpers that walk every open IDE document window and act only on edit-resource windows.
 * NotifyResourcesChanged tells each of them to refresh. RoleRemoved closes those whose current
 * role matches a removed role.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.ServerManager
{
    public class EditResourceWindowNotifier
    {
        public static void NotifyResourcesChanged() =>
            IdeManager.Instance.DockManagerDocumentWindows
                      .OfType<DocumentWindowBaseWPF>()
                      .ForEach(Notify);

        static void Notify(DocumentWindowBaseWPF window)
        {
            if (window is DocumentWindowEditResourceWPF documentWindow)
            {
                documentWindow.InvokeResourceChanged();
            }
        }

        public static void RoleRemoved(Role role)
        {
            // A null role returns before any window is touched.
            if (role == null)
                return;
            IdeManager.Instance.DockManagerDocumentWindows
                      .OfType<DocumentWindowBaseWPF>().ToList()
                      .ForEach(
                            window =>
                            {
                                if (window is DocumentWindowEditResourceWPF doc && EqualsRole(doc._CurrentRoleInformation, role))
                                {
                                    doc.CloseRemoveRoleWindow();
                                }
                            });
        }

        /// <summary>
        /// Roles match by Name alone, using ordinal string equality.
        /// </summary>
        static bool EqualsRole(Role currentRoleInformation, Role role) => currentRoleInformation.Name == role.Name;
    }
}
