/*
 * Builds lineage on a new thread so the caller is not blocked, but Enabled is fixed to false.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

using System.Threading;
using Binding = System.Windows.Data.Binding;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Orientation = System.Windows.Controls.Orientation;

namespace Selmerel.TransferControls
{
    internal class ProjectCommandToggleAutoBuildLineage : ProjectCommandBase
    {
        #region Constructor

        public ProjectCommandToggleAutoBuildLineage()
        {
            Descriptor = Localizable.Commands.ProjectCommandToggleAutoBuildLineage;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Lineage16);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Always false, so the command is reported as unavailable regardless of project state.
        /// </summary>
        public override bool Enabled => false;

        protected override void Perform()
        {
            // Perform returns as soon as the thread starts; BuildLineage runs entirely on that
            // thread.
            System.Threading.Thread thread = new System.Threading.Thread(() =>
                                                                             {
                                                                                 LineageManager.Instance.BuildLineage();
                                                                             });

            thread.Start();
        }

        #endregion
    }
}
