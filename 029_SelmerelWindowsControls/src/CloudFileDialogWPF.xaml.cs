/*
 * A dialog built on the OK/Cancel dialog form that hosts a file-pick control and exposes that
 * control's file browser handler as its own property.
 */
using System.Windows;
using System.Windows.Controls;

using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.BaseControls;
using Selmerel.DataContracts;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for CloudFileDialogWPF.xaml
    /// </summary>
    public partial class CloudFileDialogWPF : OKCancelDialogFormWPF
    {
        public CloudFileDialogWPF()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which creates the pick control that this line
            // assigns to.
            fsFileProviderPickFileControl1.FileBrowserHandler = new FileBrowserHandlerWPF();
        }

        public FileBrowserHandlerWPF FileBrowserHandler
        {
            // The null-conditional makes a read return null before the control exists; the setter
            // has no such guard.
            get => fsFileProviderPickFileControl1?.FileBrowserHandler;
            set => fsFileProviderPickFileControl1.FileBrowserHandler = value;
        }

        public FSItem SelectedItem => null;

        public void SetProvider(IFSConnection connection, IFSProvider provider, string container)
        {
        }
    }
}
