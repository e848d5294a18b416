/*
 * A view over FileTextBoxWithButtonControlWPF that adds a focus query for the inner path text box
 * and places the group box into any new content outside design mode.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.BaseControls
{
    /// <summary>
    /// Interaction logic for FileTextBoxWithButtonControlView.xaml
    /// </summary>
    public partial class FileTextBoxWithButtonControlView : FileTextBoxWithButtonControlWPF
    {
        /// <summary>
        /// False when any link in the chain down to the path text box is null, so reading it never
        /// throws.
        /// </summary>
        public bool isFilePathTextBoxFocused
        {
            get
            {
                if (FileTextBoxControl == null || FileTextBoxControl.FilePathTextboxAndButton == null || FileTextBoxControl.FilePathTextboxAndButton.FilePathTextBox == null)
                {
                    return false;
                }
                return FileTextBoxControl.FilePathTextboxAndButton.FilePathTextBox.IsFocused;
            }
        }
        public FileTextBoxWithButtonControlView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Outside design mode newContent must implement IAddChild, or the cast throws.
        /// </summary>
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            if (DesignMode)
            {
                return;
            }

            ((IAddChild)newContent).AddChild(FilePathGroupBox);
        }
    }
}
