/*
 * Document window hosting a client permission list control, whose ShowData calls that control's
 * ShowAllPermissionsRequired.
 */
using Selmerel.IDE;

namespace Selmerel.ServerManager
{
    public partial class DocumentWindowClientPermissionWPF
    {
        public DocumentWindowClientPermissionWPF(IDocumentWindow holder) : base(holder)
        {
            InitializeComponent();
        }

        public void ShowData()
        {
            clientPermissionListControl.ShowAllPermissionsRequired();
        }
    }
}
