/*
 * Hosts a server access control in a dialog window and closes the window with a true dialog result
 * once the control reports a login that ended with OK; any other result leaves the window open.
 */
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for CPServerAccessForm.xaml
    /// </summary>
    public partial class CPServerAccessFormWPF : BaseWindowWpf
    {
        #region Constructor

        public CPServerAccessFormWPF()
        {
            InitializeComponent();

            cpServerAccessControl1.OnLoginComplete += LoginComplete;
        }

        #endregion

        #region Event Handlers

        private void LoginComplete(MessageBoxResult success)
        {
            if (success != MessageBoxResult.OK)
            {
                return;
            }

            DialogResult = success == MessageBoxResult.OK;
            Close();
        }

        #endregion
    }
}
