/*
 * Shows a login window with no maximise or minimise buttons whose login control cannot be skipped,
 * and closes it with a true dialog result once that control reports OK.
 */
using System.Windows;
using Selmerel.BaseControls;

namespace Selmerel.WindowsControls.Authentication_and_Authorization
{
    public partial class FormRestUserLoginWPF : BaseWindowWpf
    {
        public override bool ShowMaximizeButton => false;

        public override bool ShowMinimiseButton => false;

        public FormRestUserLoginWPF()
        {
            InitializeComponent();
            AddLoginControl();
            CustomInitialization();
            // The login handler is attached on load and detached on unload, so it is hooked up
            // only while the window is shown.
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void AddLoginControl()
        {
        }

        private void CustomInitialization()
        {
            restLoginControl1.AllowSkip = false;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            restLoginControl1.OnLoginComplete += LoginComplete;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (restLoginControl1?.OnLoginComplete == null) return;
            
            restLoginControl1.OnLoginComplete -= LoginComplete;
        }

        private void LoginComplete(MessageBoxResult success)
        {
            // Any result other than OK leaves the window open and the dialog result unset.
            if (success != MessageBoxResult.OK) return;

            DialogResult = true;
            this.Close();
        }
    }
}
