/*
 * Toolbar and menu command that replaces the layout editor's layout with the layout held by an
 * existing artifact file. Perform asks for a file, loads it by file type and assigns its layout to
 * the editor's item data. It then rewrites unsupported field data types to String through every
 * nested layout and refreshes the editor. A TransferException, raised for unsupported file types,
 * is shown as a validation message, and a SchedulerException as an error.
 */
using System.Collections.Generic;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Scheduler;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public partial class LayoutWizardBuildFromArtifact : LayoutWizardCommandBase
    {
        /// <summary>
        /// Field data types outside this list are rewritten to String by
        /// ConvertDataTypesToSupportedDataTypes.
        /// </summary>
        private static readonly List<Selmerel.Core.DataType> SupportedDataTypes = new()
            {
                DataType.String,
                DataType.Integer,
                DataType.Date,
                DataType.Integer,
                DataType.Boolean
            };

        public LayoutWizardBuildFromArtifact()
        {
            Descriptor = Commands.LayoutWizardBuildFromArtifact;
            var image = IconManager.GetImage(Images.LoadExistingLayout);
            ToolbarImage = image;
            MenuImage = image;
        }

        protected override void Perform()
        {
            try
            {
                var filePathOfArtifact = GetFilePath();

                if (string.IsNullOrEmpty(filePathOfArtifact))
                {
                    return;
                }

                var artifact = GetArtifact(filePathOfArtifact);
                // If LoadArtifact's cast failed, artifact is null and layout stays null, so the
                // message below is shown.
                var layout = artifact?.GetLayout();

                if (layout is null)
                {
                    // The message names the artifact by its ToString text, falling back to
                    // Strings.TheArtifact when there is no artifact or that text is blank.
                    string objectName = string.IsNullOrWhiteSpace(artifact?.ToString())
                        ? Strings.TheArtifact
                        : artifact.ToString();
                    InfoBoxWPF.ShowMessage(
                        string.Format(Messages.P0DidNotContainAnActionWithALayout.Text, objectName));
                    return;
                }

                // Conversion runs on the layout now held by the editor's item data, so the refresh
                // that follows shows the rewritten types.
                LayoutEditorControl.ItemData.Layout = new RecordLayout(layout);
                ConvertDataTypesToSupportedDataTypes(LayoutEditorControl.ItemData.Layout);

                LayoutEditorControl.RefreshItemDataLayout();
            }
            catch (TransferException e)
            {
                InfoBoxWPF.ShowValidation(e.Message);
            }
            catch (SchedulerException e)
            {
                InfoBoxWPF.ShowError(e.Message);
            }
        }

        /// <summary>
        /// Asks for a file of one of the types GetArtifact accepts; empty when the dialog is cancelled.
        /// </summary>
        private string GetFilePath()
        {
            var dialogTitle = string.Format(Strings.LorlaviaFiles, Selmerel.Core.Common.GetProductName());
            var fileTypes = new[] { FileType.Df, FileType.RestApi, FileType.Mdl };
            const string recentKey = "RMLayoutArtifactFile";

            return GetFileToRead(dialogTitle, fileTypes, recentKey);
        }

        private IProvidesLayout GetArtifact(string filePathOfArtifact)
        {
            // The accepted types match the filter offered in GetFilePath; any other file type
            // throws a TransferException, which Perform reports as a validation message.
            switch (FilePath.GetFileType(filePathOfArtifact))
            {
                case FileType.Df:
                case FileType.RestApi:
                case FileType.Mdl:
                    return LoadArtifact(filePathOfArtifact);
                default:
                    throw new TransferException(
                        string.Format(Messages.TheFileTypeP0IsNotSupportedForCreatingLayout.Text, filePathOfArtifact));
            }
        }

        private IProvidesLayout? LoadArtifact(string filePathOfArtifact)
        {
            // The as cast yields null for an object that doesn't implement IProvidesLayout, rather
            // than throwing.
            return DocumentLoader.LoadObject(filePathOfArtifact) as IProvidesLayout;
        }

        /// <summary>
        /// Recurses into referenced layouts, then child layouts, then the layout's own fields, so
        /// every field at any depth is checked. A Date field is kept; a field whose type is not in
        /// SupportedDataTypes becomes String.
        /// </summary>
        private void ConvertDataTypesToSupportedDataTypes(BaseLayout layout)
        {
            foreach (var referenceLayout in layout.Referenced)
            {
                ConvertDataTypesToSupportedDataTypes(referenceLayout);
            }

            foreach (var childLayout in layout.Children)
            {
                ConvertDataTypesToSupportedDataTypes(childLayout);
            }

            foreach (var field in layout.Fields)
            {
                if (!SupportedDataTypes.Contains(field.DataType))
                {
                    field.DataType = DataType.String;
                }
            }
        }
    }
}
