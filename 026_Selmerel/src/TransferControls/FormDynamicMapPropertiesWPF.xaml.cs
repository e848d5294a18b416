/*
 * Hosts a DynamicMapProperties object in an OK/Cancel dialog through the editor defined in the
 * XAML. Setting the property loads the object into the editor; reading it returns the editor's
 * current instance, or null when that instance is not a DynamicMapProperties.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for FormDynamicMapPropertiesWPF.xaml
    /// </summary>
    public partial class FormDynamicMapPropertiesWpf :OKCancelDialogFormWPF
    {
        public FormDynamicMapPropertiesWpf()
        {
            InitializeComponent();
        }

        public DynamicMapProperties DynamicMapProperties
        {
            get => dynamicMapPropertiesEditor.CurrentInstance as DynamicMapProperties;
            set => dynamicMapPropertiesEditor.CurrentInstance = value;
        }
    }
}
