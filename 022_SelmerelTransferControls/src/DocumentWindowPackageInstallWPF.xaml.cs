/*
 * Hosts the package install control as a document window and forwards saving to it. When the
 * window is asked to close with unsaved changes, it asks the user whether to save. ShowData loads
 * the current package install data into the control and reports server errors in an error box
 * instead of letting them escape.
 */
using System.CodeDom.Compiler;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public partial class DocumentWindowPackageInstallWPF : DocumentWindowBaseWPF, ISupportsSaveAsync, ISupportsSave
    {
        public DocumentWindowPackageInstallWPF(IDocumentWindow holder)
            : base(holder)
        {
            InitializeComponent();
            base.Text = Strings.Packages;
        }

        /// <summary>
        /// With unsaved changes, Cancel keeps the window open, No closes it and drops the changes,
        /// and Yes closes it only if Save returns true.
        /// </summary>
        public override bool CanCloseWindow
        {
            get
            {
                if (packageInstallControl.AnyChanges)
                {
                    string message = string.Format(Messages.DoYouWantToSaveChangesToP0.Text, base.Text);
                    var result = InfoBoxWPF.ShowYesNoWithCancel(System.Windows.Window.GetWindow(this), message, System.Windows.MessageBoxResult.Cancel);

                    if (result == System.Windows.MessageBoxResult.Cancel) return false;

                    if (result == System.Windows.MessageBoxResult.No) return true;

                    return this.Save();
                }

                // This line is reached only when there are no unsaved changes, so the window may
                // close.
                return !packageInstallControl.AnyChanges;
            }
        }

        public bool CanSave
        {
            get
            {
                return true;
            }
        }

        public IFileContext Context
        {
            get
            {
                return null;
            }
        }

        public event System.EventHandler Saving;

        public event System.EventHandler Saved;

        public bool Save()
        {
            return packageInstallControl.Save();
        }

        public async Task<bool> SaveAsync()
        {
            return await packageInstallControl.SaveAsync();
        }

        /// <summary>
        /// A ServerException from loading leaves the control's previous instance in place and shows
        /// the error to the user.
        /// </summary>
        public void ShowData()
        {
            try
            {
                packageInstallControl.CurrentInstance = Transfer.PackageInstall.Load();
            }
            catch (ServerException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
