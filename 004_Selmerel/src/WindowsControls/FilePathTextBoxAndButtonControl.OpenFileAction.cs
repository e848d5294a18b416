/*
 * Defines the dropdown action that opens the control's current file. It shows the localized edit
 * label and passes the file's UNC path, with the context given at construction, to the data
 * viewer.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public partial class FilePathTextBoxAndButtonControl : BaseUserControl, ICleanable
    {
        #region Command Classes

        /// <summary>
        /// Allows opening of the selected file.
        /// </summary>
        private class OpenFile : FileActionBase
        {
            public OpenFile(IFileContext context) : base(context)
            {
            }

            public override string Text =>
                Selmerel.Localization.Localizable.Controls.FilePathTextBoxAndButtonControl_EditButton_Text;

            public override void Perform(FilePath filePath)
            {
                // Opens by UNC path, so the file must already be set on the control.
                JaldaLinContext.DataViewer.OpenFile(filePath.UncPath, Context);
            }
        }
        #endregion
    }
}    
