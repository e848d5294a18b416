/*
 * Opens a project taken from the recently used list. The caller sets FilePath, and PerformAsync
 * opens that file asynchronously using the client's resource catalog context. Enabled always
 * returns true.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.TransferControls;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.Transfer;
using Selmerel.Versioning;

using Selmerel.WindowsControls;
using Binding = System.Windows.Data.Binding;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Orientation = System.Windows.Controls.Orientation;

namespace Selmerel.TransferControls
{
    internal class ProjectCommandOpenMruProject : ProjectCommandBase, IFileOpenMruCommand
    {
        #region Public Properties

        /// <summary>
        /// This is the path handed to OpenProjectAsync, so it must be set before the command runs.
        /// </summary>
        public string FilePath { get; set; }
        public string ProjectPath { get; set; }

        #endregion

        #region Constructor

        public ProjectCommandOpenMruProject()
        {
            Descriptor = Localizable.Commands.OpenProject2;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Project16);
            IsAsync = true;
        }

        #endregion

        #region Methods

        protected override async Task PerformAsync()
        {
            // The file context here is always the resource catalog one, whatever the deployment
            // kind.
            await Controller.OpenProjectAsync(FilePath, JaldaLinContext.Client.ResourceCatalogContext, true, true);
        }

        public override bool Enabled => true;

        #endregion
    }
}
