/*
 * Command that writes the control's whole mapping collection to a user-chosen file as XML through
 * XmlConverter; a cancelled or empty file choice writes nothing, and failures are shown in an
 * error box.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Exports the path mappings for remote file access to a file.
    /// </summary>
    internal class ServerPathMappingControlCommandExportMapping : ServerPathMappingControlCommandBase
    {
        public ServerPathMappingControlCommandExportMapping()
        {
            Descriptor = Localizable.Commands.ExportPathMapping;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Export);
        }

        public override bool Enabled
        {
            get
            {
                // Lifted comparison: a null control or a null collection gives null, and null > 0
                // is false, so export needs at least one mapping.
                return base.Enabled && (PathMappingControl?.CurrentInstance?.Count > 0);
            }
        }

        protected override void Perform()
        {
            try
            {
                string fileName = GetFileToWrite(Localizable.Strings.PathMappingsFile, FileType.ServerPathMapping, null, null);
                if (!string.IsNullOrEmpty(fileName))
                {
                    XmlConverter.ClassObjectToXmlFile(PathMappingControl.CurrentInstance, fileName);
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
