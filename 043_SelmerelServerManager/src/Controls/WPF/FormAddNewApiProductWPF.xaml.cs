/*
 * Hosts an EditApiProductInfoWPF to create a new API product. The constructor hands the child
 * control a blank Role and subscribes to its save notification, and a successful save records a
 * flag and closes the window. Afterwards GetNewAPIProduct reloads roles from the server and
 * returns the one whose name matches the saved name, or null if no save happened.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Linq;

namespace Selmerel.ServerManager.Controls.WPF
{
    /// <summary>
    /// Interaction logic for FormAddNewApiProductWPF.xaml
    /// </summary>
    public partial class FormAddNewApiProductWPF : BaseWindowWpf
    {
        private bool _IsNewAPIProductGenerated;

        public FormAddNewApiProductWPF()
        {
            InitializeComponent();
            PopulateRole();
            editAPIProductInfo.OnInfoSaved += InfoSaved;
        }

        private void PopulateRole()
        {
            // Blank role with Id 0; the child control fills Name and RoleType before it saves.
            Role role = new Role
            {
                CreatedBy = null,
                CreateDtTm = default,
                ErrorInfo = null,
                Id = 0,
                IsActive = false,
                IsEntityAdmin = false,
                IsSuperUser = false,
                Name = null,
                RoleType = new RoleType(),
                Status = null,
                UpdatedBy = null,
                UpdateDtTm = default,
                XmlData = null,
            };
            editAPIProductInfo.Role = role;
        }

        private void InfoSaved()
        {
            // The flag is set before Close so that GetNewAPIProduct, called once the window has
            // closed, can tell a save happened from a plain close.
            _IsNewAPIProductGenerated = true;
            Close();
        }

        public Role GetNewAPIProduct()
        {
            if (!string.IsNullOrEmpty(editAPIProductInfo.Role?.Name) && _IsNewAPIProductGenerated)
            {
                // If several roles share the name, the last one in load order is returned, e.g.
                // two roles named "Orders" yield the second.
                return Server.LoadRoles()
                    .LastOrDefault(x => x.Name == editAPIProductInfo.Role?.Name);
            }

            return null;
        }
    }
}
