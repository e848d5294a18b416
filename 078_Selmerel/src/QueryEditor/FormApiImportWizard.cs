/*
 * Wraps ApiImportControl in a dialog. On OK it takes the built set, records the
 * existing-connection choice, asks before replacing a shared API connection whose file name
 * matches the set's title, and gives a set without security schemes a default NoAuth setup.
 * DialogResult None keeps the dialog open when nothing is accepted.
 */
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor
{
    public partial class FormApiImportWizard : OKCancelDialogForm
    {
        public RestApiSet ApiSet { get; private set; }
        public bool IsExistingConnection { get; set; }

        public FormApiImportWizard()
        {
            InitializeComponent();
            ShowCustomButton = false;
        }

        protected override void bitmapButtonOK_Click(object sender, System.EventArgs e)
        {
            ApiSet = apiImportControl.ProcessApiSource();
            // Recorded before the null check, so it reflects the control even when building
            // failed.
            IsExistingConnection = apiImportControl.IsExistingChecked;

            if (ApiSet == null)
            {
                DialogResult = DialogResult.None;
                return;
            }
            
            var allFilePaths = JaldaLinContext.ProjectController.GetAllSharedApiConnections();
            // Each shared connection is compared by file name without extension, so a file named
            // Orders matches the title "Orders"; the match is case-sensitive.
            var names = allFilePaths.Select(i => FilePath.GetFileNameWithoutExtension(i.Path)).ToList();
            
            if (names.Contains(ApiSet.Title))
            {
                if (InfoBox.ShowYesNoWithCaption(string.Format(Messages.ApiImport_OverwriteApi_Confirm_P1.Text,ApiSet.Title), Selmerel.Localization.Localizable.Controls.FormApiImportWizard_Title) == DialogResult.No)
                {
                    // Declining clears ApiSet so callers see no result, and the dialog stays open.
                    ApiSet = null;
                    DialogResult = DialogResult.None;
                    return;
                }

            }

            // Without schemes, the set gets the custom securities from ApiSecurityControl and an
            // AuthInfo of NoAuth with an empty name.
            if (ApiSet.SecuritySchemes.Count == 0)
            {
                var apiSecurityControl = new ApiSecurityControl();

                ApiSet.SecuritySchemes = apiSecurityControl.GetCustomRestApiSecurities();
                ApiSet.AuthInfo = new Core.RestApi.OAuthTokenParam() { ApiSecuritySchemeType = ApiSecuritySchemeType.NoAuth, Name = string.Empty };
            }
        }

        #region Localization

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            // Replaces the designer's title with the localized one.
            Text = Selmerel.Localization.Localizable.Controls.FormApiImportWizard_Title;
        }

        #endregion
    }
}
