/*
 * Three project explorer commands run the shared Verifier over different scopes. Each shows a
 * CPException in an error box on the owning form instead of letting it propagate. The FE variant
 * extends the folder verifier and is enabled only when the selected folder holds only Dma files or
 * the selected file name ends in .Mdl. It passes a fixed set of context flags along with the
 * folder's items. The pushdown variant verifies the selected folder's items under the folder name,
 * with the second flag set and no context. The project variant verifies the whole project under
 * the project file name, passing null for both context and items.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferFlowUI;
using Selmerel.Versioning;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProjectCommandVerifyFolderForFE : ProjectCommandVerifyFolder
    {
        public ProjectCommandVerifyFolderForFE()
        {
            Descriptor = Localizable.Commands.CommandVerifyForFE;
        }

        public override bool PopupEnabled => isFileOrFolderMdl();

        /// <summary>
        /// Enabled mirrors PopupEnabled, so the context menu entry and the toolbar button agree.
        /// </summary>
        public override bool Enabled => PopupEnabled;

        protected override void Perform()
        {
            try
            {
                // The title embeds the project file path. The item list comes from GetPathItems
                // with false, whereas the enabling check calls it with true, so the two lists need
                // not be the same set.
                Verifier.RunVerify(Controller.Project, string.Format(Localizable.Strings.VerificationResultForP0, Controller.ProjectFilePath),
                    Controller.ProjectFilePath, true, false,
                    ContextType.CustomAiFunctions | ContextType.AggregationFunctions | ContextType.CustomFunctions | ContextType.Constants | ContextType.GlobalCustomFunctions,
                    Controller.Project.GetPathItems(SelectedFolder, false).Select(i => i.Value).ToArray());
            }
            catch (CPException ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }

        protected override bool isFileOrFolderMdl()
        {
            var items = Controller.Project.GetPathItems(SelectedFolder, true).
                Where(pi => pi.Value is ProjectItemFile);
            // Materialising once lets Any and All below share one array instead of enumerating the
            // LINQ query twice.
            var pathItems = items as KeyValuePair<string, ProjectItem>[] ?? items.ToArray();
            // A folder with no files fails Any, so an empty folder or one with any non-Dma file
            // falls through to the selected-file test.
            if (pathItems.Any() && pathItems.All(item => item.Key.GetFileType() == Core.FileType.Dma))
                return true;

            // With no selected file, the null-conditional chain yields null and ?? false turns
            // that into false. The comparison ignores case, so ".mdl" also matches.
            if (SelectedFile?.Name?.EndsWith(".Mdl", StringComparison.OrdinalIgnoreCase) ?? false)
                return true;

            return false;
        }
    }

    internal class ProjectCommandVerifyFolderPushdown : ProjectExplorerFolderCommandBase
    {
        public ProjectCommandVerifyFolderPushdown()
        {
            Descriptor = Localizable.Commands.WizardCommandVerifyPushDownProj;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.VerifyPushdown16);
        }

        /// <summary>
        /// Both checks are needed because Perform reads SelectedFolder.Name and the project's path
        /// items.
        /// </summary>
        public override bool Enabled => Controller.Project != null && SelectedFolder != null;

        protected override void Perform()
        {
            try
            {
                Verifier.RunVerify(Controller.Project, SelectedFolder.Name, Controller.ProjectFilePath, true, true, null,
                    Controller.Project.GetPathItems(SelectedFolder, false).Select(i => i.Value).ToArray());
            }
            catch (CPException ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }
    }

    internal class ProjectCommandVerifyProject : ProjectCommandBase
    {
        public ProjectCommandVerifyProject()
        {
            Descriptor = Localizable.Commands.ProjectCommandVerifyProject;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.ProjectExplorerVerifyProject);
        }

        public override bool Enabled => Controller.Project != null;

        protected override void Perform()
        {
            try
            {
                // The result label is the project file name without extension, so
                // "C:\p\Sales.proj" is labelled "Sales".
                Verifier.RunVerify(Controller.Project, Path.GetFileNameWithoutExtension(Controller.ProjectFilePath),
                    Controller.ProjectFilePath, true, false, null, null);
            }
            catch (CPException ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }
    }
}
