/*
 * Command that loads path mappings from a user-chosen XML file into the bound control. It asks for
 * confirmation only when mappings already exist, then loads the file as a ServerPathMappingList
 * and hands it to the control. A result that is null, is not that type, or is an empty list
 * produces a warning instead. Any exception along the way is shown as an error.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Persistence;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Imports path mappings for remote file access from a file.
    /// </summary>
    internal class ServerPathMappingControlCommandImportMapping : ServerPathMappingControlCommandBase
    {
        public ServerPathMappingControlCommandImportMapping()
        {
            Descriptor = Localizable.Commands.ImportPathMapping;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Import);
        }

        protected override void Perform()
        {
            try
            {
                bool doImport = true;
                // The lifted comparison is false for a null control or collection, so no
                // confirmation is asked when there are no existing mappings.
                if (PathMappingControl?.CurrentInstance?.Count > 0)
                {
                    doImport = InfoBoxWPF.ShowYesNo(Localizable.Messages.ServerPathMapping_ConfirmImport.Text)
                               == System.Windows.MessageBoxResult.Yes;
                }

                if (doImport)
                {
                    string fileName = GetFileToRead(Localizable.Strings.PathMappingsFile, FileType.ServerPathMapping, null);
                    if (string.IsNullOrEmpty(fileName))
                    {
                        // Cancelling the file dialog ends the command silently.
                        return;
                    }

                    ServerPathMappingList mappingList =
                        new XmlPersister().LoadXmlFromFile(
                            fileName,
                            typeof(ServerPathMappingList)) as
                        ServerPathMappingList;

                    if (mappingList != null && mappingList.Count > 0)
                    {
                        PathMappingControl.ImportServerPathMappings(mappingList);
                    }
                    else
                    {
                        InfoBoxWPF.ShowWarning(Localizable.Messages.ServerPathMapping_EmptyImportWarning.Text);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
