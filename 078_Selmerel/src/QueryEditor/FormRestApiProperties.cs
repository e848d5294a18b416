/*
 * A dialog that picks a shared API connection and an API name. Both properties pass their values
 * to apiSharedConnectionListControl, and its change event keeps the connection field current. On
 * OK, both values are read back from the control and checked, and the dialog stays open when
 * either check fails.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public partial class FormRestApiProperties : OKCancelDialogForm
    {
        private string _apiConnection;
        public string ApiConnection
        {
            get => _apiConnection;
            set
            {
                _apiConnection = value;
                apiSharedConnectionListControl.ApiSharedConnection = value;
            }
        }

        private string _ApiName;
        public string ApiName
        {
            get => _ApiName;
            set
            {
                _ApiName = value;
                apiSharedConnectionListControl.ApiName = value;
            }
        }
        public FormRestApiProperties()
        {
            InitializeComponent();

            ShowCustomButton = false;

            // Subscribing keeps ApiConnection in step with the user's choice before OK is pressed.
            var shareSccessList = apiSharedConnectionListControl;
            shareSccessList.OnApiConnectionChanged += apiShareConnnection_OnApiConnectionChanged;
        }

        private void apiShareConnnection_OnApiConnectionChanged(string apiConnection)
        {
            _apiConnection = apiConnection;
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // The control is read again on OK, so the control's values win over any earlier
            // property assignment.
            _apiConnection = apiSharedConnectionListControl.ApiSharedConnection;
            _ApiName = apiSharedConnectionListControl.ApiName;
            if (string.IsNullOrEmpty(_apiConnection))
            {
                // DialogResult None stops the dialog closing. Both checks run, so both messages
                // can appear in turn.
                DialogResult = DialogResult.None;
                InfoBox.ShowValidation(this, Messages.PleaseSelectAShareConnection.Text);
            }

            // A name fails if it is empty or rejected by Common.IsValidName with false as its
            // second argument.
            if (string.IsNullOrEmpty(_ApiName) || !Common.IsValidName(_ApiName, false))
            {
                DialogResult = DialogResult.None;
                InfoBox.ShowValidation(this, Messages.PleaseProvidevalidAPIname.Text);
            }
        }
    }
}
