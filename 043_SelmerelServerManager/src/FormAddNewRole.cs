using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Form to add a new role to the server.
    /// </summary>
    public partial class FormAddNewRole : BaseForm
    {
        /// <summary>
        /// Gets or sets the role model.
        /// </summary>
        public Role Role { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormAddNewRole"/> class.
        /// </summary>
        public FormAddNewRole()
        {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterParent;

            // The form closes as soon as the control reports a save.
            editRoleInfoControl1.OnInfoSaved += InfoSaved;
        }

        private void InfoSaved()
        {
            Close();
        }

        public Role GetNewRole()
        {
            if (!string.IsNullOrEmpty(editRoleInfoControl1.Role?.Name))
            {
                // Reloads the roles from the server instead of returning the control's Role, and
                // takes the last role with a matching name. Returns null when the name is empty or
                // no role matches.
                return Server.LoadRoles().LastOrDefault(x => x.Name == editRoleInfoControl1.Role?.Name);
            }

            return null;
        }
    }
}
