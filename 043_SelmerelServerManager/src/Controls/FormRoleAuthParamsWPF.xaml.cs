/*
 * OK/Cancel dialog that edits a securable URI template's role auth parameters with the maximize
 * and minimise buttons hidden. RoleAuthUri reads the result back from the control.
 */
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.ServerManager.Controls
{
    public partial class FormRoleAuthParamsWPF : OKCancelDialogFormWPF
    {
        public FormRoleAuthParamsWPF(SecurableUriTemplate securableUriTemplate)
        {
            InitializeComponent();
            roleAuthParamsControl.RoleAuthUri = securableUriTemplate;
        }

        public override bool ShowMaximizeButton => false;

        public override bool ShowMinimiseButton => false;

        public SecurableUriTemplate RoleAuthUri
        {
            get { return roleAuthParamsControl.RoleAuthUri; }
        }
    }
}
