/*
 * Dialog that hosts the user editor for one VirtualDataModelInfo, titled with its name; OK saves
 * through the control and closes with a true result.
 */
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for FormEditADMUsersWPF.xaml
    /// </summary>
    public partial class FormEditADMUsersWPF : OKCancelDialogFormWPF
    {
        public FormEditADMUsersWPF(VirtualDataModelInfo info)
        {
            InitializeComponent();

            editADMUsersControl.ADMInfo = info;
            Title = "Edit Users for " + info.Name;
        }

        protected override void bitmapButtonOK_Click(object sender, System.EventArgs e)
        {
            editADMUsersControl.Save();

            // Set even when Save reported an error, because Save catches and shows exceptions
            // itself.
            DialogResult = true;
        }
    }
}
