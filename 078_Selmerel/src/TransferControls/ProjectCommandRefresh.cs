/*
 * Refreshes the active project asynchronously. A flag makes a second call that arrives while a
 * refresh is being awaited return without starting another.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using Binding = System.Windows.Data.Binding;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Orientation = System.Windows.Controls.Orientation;

namespace Selmerel.TransferControls
{
    internal class ProjectCommandRefresh : ProjectCommandActiveProjectBase
    {
        #region Constructor

        public ProjectCommandRefresh()
        {
            Descriptor = Localizable.Commands.ProjectCommandRefresh;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.ProjectExplorerRefreshProject);
            IsAsync = true;
        }

        #endregion

        #region Methods

        protected override async Task PerformAsync()
        {
            try
            {
                if (Refreshing)
                {
                    return;
                }

                Refreshing = true;

                await Controller.RefreshProjectAsync(true);
            }
            finally
            {
                // The finally block clears the flag even when the refresh throws, so a failed
                // refresh does not block later ones.
                Refreshing = false;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Set only while RefreshProjectAsync is being awaited.
        /// </summary>
        private bool Refreshing = false;

        #endregion

    }
}
