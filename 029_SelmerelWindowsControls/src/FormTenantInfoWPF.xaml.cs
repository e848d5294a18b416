using System;
using Selmerel.DataContracts;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for FormTenantInfoWPF.xaml. Shows a form that integrates
    /// <see cref="TenantInfoControlWPF"/>.
    /// </summary>
    public partial class FormTenantInfoWPF : OKCancelDialogFormWPF
    {
        /// <summary>
        /// Whether the closing operation should be canceled.
        /// </summary>
        private bool _CancelClosing;

        /// <summary>
        /// Prepares an instance.
        /// </summary>
        public FormTenantInfoWPF()
		{
            // Fields must exist before the control is given a tenant, because setting TenantInfo
            // writes into the text boxes.
            InitializeComponent();

            // Replaces the control's default tenant with one whose values are all explicitly
            // empty, null or DateTime.MinValue.
            this.tenantInfoControl.TenantInfo = new TenantInfo
            {
                CreatedBy = null,
                CreateDtTm = DateTime.MinValue,
                Description = null,
                ErrorInfo = null,
                Id = 0L,
                IsActive = false,
                License = null,
                Name = null,
                ServerConnectProperties = null,
                ServerDbInfo = null,
                Status = null,
                UpdatedBy = null,
                UpdateDtTm = DateTime.MinValue
            };
		}

        /// <summary>
        /// The edit mode of the form.
        /// </summary>
        public bool EditMode
        {
            get
            {
                return this.tenantInfoControl.EditMode;
            }
            set
            {
                this.tenantInfoControl.EditMode = value;
                // Title and OK caption follow the control's mode, so the control must be updated
                // first.
                this.UpdateControlsForEditMode();
            }
        }

        /// <summary>
        /// Info of the tenant to view or edit.
        /// </summary>
        public TenantInfo TenantInfo
        {
            get
            {
                return this.tenantInfoControl.TenantInfo;
            }
            set
            {
                this.tenantInfoControl.TenantInfo = value;
            }
        }

        /// <summary>
        /// Updates the form to reflect the state of the dialog.
        /// </summary>
        private void UpdateControlsForEditMode()
        {
            if (this.tenantInfoControl.EditMode)
            {
                this.Title = Localizable.Strings.EditTenant;
                this.bitmapButtonOK.Content = Localizable.Strings.Save;
            }
            else
            {
                this.Title = Localizable.Strings.AddTenant;
                this.bitmapButtonOK.Content = Localizable.Strings.Add;
            }
        }

        /// <summary>
        /// Handles the OK button being clicked on.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Arguments of the event.</param>
        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // A failed check does not return early; the base OK handling still runs and the flag
            // below is what keeps the dialog open.
            try
            {
                this.tenantInfoControl.VerifyInputs();
            }
            catch (Exception ex)
            {
                // Informs that the closing should be (forcefully) canceled.
                this._CancelClosing = true;

                // Shows the exception to the controls.
                InfoBoxWPF.ShowError(ex);
            }

            // Runs on both success and failure; after a failure OnClosing sees _CancelClosing and
            // vetoes the close.
            base.bitmapButtonOK_Click(sender, e);
        }

        /// <summary>
        /// Optionally cancels the closing operation.
        /// </summary>
        /// <param name="e">Argument of the event.</param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The flag is set only by a failed VerifyInputs, so any other close goes through.
            if (this._CancelClosing)
            {
                e.Cancel = true;
            }
            this._CancelClosing = false; // Reset state so that next close calls isn't blocked.
        }
    }
}
