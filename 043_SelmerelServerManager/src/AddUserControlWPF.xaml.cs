/*
 * Fills a set of text boxes from a User. Assigning CurrentUser stores the user and immediately
 * copies its email, names, user name and a localized activation status into the boxes, or clears
 * every box when the user is null.
 */
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager;

/// <summary>
/// Interaction logic for AddUserControlWPF.xaml
/// </summary>
public partial class AddUserControlWPF : BaseUserControlWPF
{
    private User _CurrentUser;
    public Role CurrentRole;

    public AddUserControlWPF()
    {
        InitializeComponent();
    }

    public delegate void ButtonSendEmailClicked(User user);
    public event ButtonSendEmailClicked OnButtonSendEmailClicked;

    /// <summary>
    /// Each assignment refreshes the text boxes, including null, which blanks them.
    /// </summary>
    public User CurrentUser
    {
        get => _CurrentUser;
        set
        {
            _CurrentUser = value;
            InitializeValues(_CurrentUser);

        }
    }

    /// <summary>
    /// Iniatializes control properties with values of current user
    /// </summary>
    private void InitializeValues(User user = null)
    {
        if (user == null)
        {
            textBoxEmail.Text = string.Empty;
            textBoxFirstName.Text = string.Empty;
            textBoxMiddleName.Text = string.Empty;
            textBoxLastName.Text = string.Empty;
            textBoxUserName.Text = string.Empty;
            textBoxActivation.Text = string.Empty;
        }
        else
        {
            textBoxEmail.Text = user.EmailAddress;
            textBoxFirstName.Text = user.FirstName;
            textBoxMiddleName.Text = user.MiddleName;
            textBoxLastName.Text = user.LastName;
            textBoxUserName.Text = user.UserName;
            // CurrentRole.Name is read here, so CurrentRole must be assigned before a non-null
            // user is set. The status text comes from the API product that matches that role name.
            textBoxActivation.Text = user.GetAPIProduct(CurrentRole.Name).IsActivated ? Messages.UserIsActivatedForDeveloperPortal.Text : Messages.UserIsDeActoivatedForDeveloperPortal.Text;
        }
    }
}
