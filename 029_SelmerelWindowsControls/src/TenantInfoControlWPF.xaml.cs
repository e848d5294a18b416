/*
 * Edits a TenantInfo through text boxes. Setting TenantInfo copies its fields into the boxes, and
 * each TextChanged handler writes the edited text back into the same object. The _Refreshing flag
 * suppresses those write-backs while the view fills the boxes. Edit mode locks name and subdomain,
 * and VerifyInputs gathers every failed name check into one AggregateException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for TenantInfoControlWPF.xaml
    /// </summary>
    public partial class TenantInfoControlWPF : BaseUserControlWPF
    {
        private bool _editMode;

        /// <summary>
        /// True only inside RefreshView; the handlers check it so that programmatic text changes
        /// are not written back into the tenant object.
        /// </summary>
        private bool _Refreshing;
        private TenantInfo _TenantInfo;

        public TenantInfoControlWPF()
        {
            InitializeComponent();

            this.TenantInfo = new TenantInfo();
        }

        public bool EditMode
        {
            get
            {
                return this._editMode;
            }
            set
            {
                this._editMode = value;
                this.UpdateControlsForEditMode();
            }
        }

        public TenantInfo TenantInfo
        {
            get
            {
                return this._TenantInfo;
            }
            set
            {
                this._TenantInfo = value;
                // A null value is stored, but the boxes keep showing the previous tenant's text.
                if (this._TenantInfo != null)
                {
                    this.RefreshView();
                }
            }
        }

        private void RefreshView()
        {
            // Set before assigning Text, because each assignment raises TextChanged synchronously
            // and the handlers must already see the flag.
            this._Refreshing = true;
            this.textBoxTenantName.Text = this._TenantInfo.Name;
            this.textBoxSubdomain.Text = this._TenantInfo.Name;
            this.textBoxDescription.Text = this._TenantInfo.Description;
            this._Refreshing = false;
        }


        private void textBoxTenantName_TextChanged(object sender, EventArgs e)
        {
            if (this._Refreshing)
            {
                return;
            }
            this._TenantInfo.Name = this.textBoxTenantName.Text;
        }

        private void textBoxSubdomain_TextChanged(object sender, EventArgs e)
        {
            if (this._Refreshing)
            {
                return;
            }
            this._TenantInfo.Name = this.textBoxSubdomain.Text;
        }

        private void textBoxDescription_TextChanged(object sender, EventArgs e)
        {
            if (this._Refreshing)
            {
                return;
            }
            this._TenantInfo.Description = this.textBoxDescription.Text;
        }

        private void UpdateControlsForEditMode()
        {
            // Edit mode disables the identifying fields; with EditMode false, all three boxes are
            // enabled.
            this.textBoxSubdomain.IsEnabled = !this._editMode;
            this.textBoxTenantName.IsEnabled = !this._editMode;
            this.textBoxDescription.IsEnabled = true;
        }

        /// <summary>
        /// Both checks run before anything is thrown, so every invalid field is reported at once;
        /// if both fail, one AggregateException holds two inner exceptions. The dialog's OK handler
        /// catches it to stay open.
        /// </summary>
        public void VerifyInputs()
        {
            List<Exception> exceptions = new List<Exception>();

            // All textBoxes...
            if (!Common.IsValidName(this.textBoxTenantName.Text, false))
            {
                exceptions.Add(new Exception("Please enter a valid server name."));
            }
            if (!Common.IsValidName(this.textBoxSubdomain.Text, false))
            {
                exceptions.Add(new Exception("Please enter a valid subdomain."));
            }

            if (exceptions.Any())
            {
                throw new AggregateException("Please enter valid info for the cloud server.", exceptions);
            }
        }

        private void textBoxLicenseKey_TextChanged(object sender, EventArgs e)
        {
            if (this._Refreshing)
            {
                return;
            }
            // Each keystroke replaces License with a new object holding only the key, dropping any
            // other license data.
            this._TenantInfo.License = new License { Key = this.textBoxLicenseKey.Text };
        }

        private void checkBoxTrial_CheckedChanged(object sender, EventArgs e)
        {
            if (this._Refreshing)
            {
                return;
            }
            // IsChecked is a nullable bool: negating null stays null and GetValueOrDefault turns
            // it into false, so an indeterminate checkbox disables the key box just as a checked
            // one does.
            this.textBoxLicenseKey.IsEnabled = (!this.checkBoxTrial.IsChecked).GetValueOrDefault();
        }
    }
}
