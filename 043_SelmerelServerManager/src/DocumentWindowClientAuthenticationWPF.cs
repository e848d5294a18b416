using Selmerel.Core;
using Selmerel.IDE;

namespace Selmerel.ServerManager
{
    public partial class DocumentWindowClientAuthenticationWPF
    {
        /// <summary>
        /// Document window that edits the users and resources of one API product group.
        /// </summary>
        public DocumentWindowClientAuthenticationWPF(IDocumentWindow holder) : base(holder)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting the role loads its users into the hosted control.
        /// </summary>
        public Role _CurrentRoleInformation
        {
            get => userRoleControl.CurrentRole;
            set => userRoleControl.CurrentRole = value;
        }

        public override bool Save()
        {
            new EditClientResourceClickManager(userRoleControl).Save();
            return true;
        }
    }
}
