/*
 * Wraps the API product info editor in a window that closes on save and can then reload the edited
 * role from the current server by name.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using System.Linq;

namespace Selmerel.ServerManager.Controls
{
    public partial class FormEditAPIProductInfoWPF : BaseWindowWpf
    {
        public FormEditAPIProductInfoWPF(Role role)
        {
            InitializeComponent();
            editAPIProductInfo.OnInfoSaved += InfoSaved;
            editAPIProductInfo.Role = role;
        }

        private void InfoSaved()
        {
            Close();
        }

        public Role GetCopiedAPIProduct()
        {
            // A null role or empty name returns null. Otherwise Last returns the final server role
            // with that name, and it throws if no role matches.
            if (!string.IsNullOrEmpty(editAPIProductInfo.Role?.Name))
            {
                return JaldaLinContext.Client.Servers.Current
                    .LoadRoles()
                    .Last(x => x.Name == editAPIProductInfo.Role?.Name);
            }

            return null;
        }
    }
}
