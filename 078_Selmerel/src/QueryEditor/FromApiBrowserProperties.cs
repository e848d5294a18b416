/*
 * Dialog for editing a REST API set's authentication and, for custom API sets, its title and base
 * URL. RestApiSet must be assigned before SetTabVisibility and the OK handler, both of which
 * dereference it. On OK the authentication is written back, and the custom fields are validated
 * and copied.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

public partial class FromApiBrowserProperties : OKCancelDialogForm
{
    private const string Security = "AuthSecurity";

    public FromApiBrowserProperties()
    {
        InitializeComponent();
        apiImportControl.SetVisibility();
    }

    public RestApiSet RestApiSet { get; set; }
    public ApiBrowsersControl ApiBrowserControl { get; set; }

    public void SetAuthTab()
    {
        // A null set, a null scheme list or a count of 0 all make this comparison false, so the
        // tab is disabled instead of filled.
        if (RestApiSet?.SecuritySchemes?.Count > 0)
        {
            apiSecurityControl.FillCombo(RestApiSet.SecuritySchemes, RestApiSet.AuthInfo);
            return;
        }

        tabPageAuthentication.Enabled = false;
    }

    public void SetTabVisibility()
    {
        if (RestApiSet.IsCustomApiSet)
        {
            if (!tabControl1.TabPages.Contains(tabPageCustomApi))
                tabControl1.TabPages.Add(tabPageCustomApi);
            // ReSharper disable once PossibleNullReferenceException
            apiImportControl.SetCustomApi(RestApiSet.Title, RestApiSet.BaseUrl);
        }
        else
        {
            if (tabControl1.TabPages.Contains(tabPageCustomApi))
                tabControl1.TabPages.Remove(tabPageCustomApi);
        }
    }

    protected override void bitmapButtonOK_Click(object sender, EventArgs e)
    {
        RestApiSet.AuthInfo = apiSecurityControl.SaveAuthInfo();
        if (RestApiSet.IsCustomApiSet)
        {
            var title = RestApiSet.Title;
            // Setting DialogResult to None keeps the dialog open after failed validation, and the
            // title and URL stay unchanged.
            if (!apiImportControl.ApplyValidation()) DialogResult = DialogResult.None;
            else
            {
                // ReSharper disable once PossibleNullReferenceException
                RestApiSet.BaseUrl = apiImportControl.textBoxBaseUrl.Text;
                RestApiSet.Title = apiImportControl.textBoxCustomApiSet.Text;
            }

            // Comparing against the title captured before the update refreshes the tree only after
            // a rename.
            if (title != RestApiSet.Title)
            {
                ApiBrowserControl.SelectedControlTree?.RefreshView();
            }
        }
    }
}
