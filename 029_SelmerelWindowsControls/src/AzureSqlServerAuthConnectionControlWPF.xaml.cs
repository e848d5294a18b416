/*
 * Edits Azure SQL server-authentication credentials by delegating to an embedded
 * azureSqlAuthentication control, which shows only the SQL-auth fields and handles user, password
 * and server edits. Setting DbInfo pushes the stored values into that control's fields, and
 * OnAuthListChanged passes subscriptions straight through to it.
 */
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls;

public partial class AzureSqlServerAuthConnectionControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl, IAzureSQLConnectionControl
{
	private DatabaseInfo _DbInfo;

	public AuthenticationType AuthenticationType { get; set; }

	public AzureSqlServerAuthConnectionControlWPF()
	{
		InitializeComponent();
		azureSqlAuthentication.VisibleAzureSqlServerAuthConnection();
		azureSqlAuthentication.textBoxUser.TextChanged += azureSqlAuthentication.TextBoxUser_TextChanged;
		azureSqlAuthentication.textBoxPwd.PasswordChanged += azureSqlAuthentication.TextBoxPwd_TextChanged;
		azureSqlAuthentication.textBoxServer.TextChanged += azureSqlAuthentication.TextBoxServer_TextChanged;
	}

	protected override void LocalizeStrings()
	{
		base.LocalizeStrings();
		azureSqlAuthentication.labelServerName.Content = Localizable.Controls.BaseConnectionControl_label1_Text;
		azureSqlAuthentication.labelUserId.Content = Localizable.Controls.BaseConnectionControl_label2_Text;
		azureSqlAuthentication.labelPassword.Content = Localizable.Controls.BaseConnectionControl_label3_Text;
	}

	protected override void RefreshView()
	{
		// The inner control gets the same DbInfo and auth type before its fields are written;
		// ChangingProgrammatically is raised around the writes so its own handlers do not echo
		// them back.
		azureSqlAuthentication.DbInfo = DbInfo;
		azureSqlAuthentication.AuthenticationType = AuthenticationType;
		azureSqlAuthentication.ChangingProgrammatically = true;
		azureSqlAuthentication.textBoxUser.Text = DbInfo?.User;
		azureSqlAuthentication.textBoxPwd.Password = DbInfo?.Password;
		azureSqlAuthentication.textBoxServer.Text = DbInfo?.Server;
		azureSqlAuthentication.ChangingProgrammatically = false;
	}

	public DatabaseInfo DbInfo
	{
		get
		{
			return _DbInfo;
		}
		set
		{
			_DbInfo = value;
			// Null is stored without refreshing, leaving the fields as they were.
			if (value != null)
			{
				RefreshView();
			}
		}
	}

	public IProvidesFileContext FileContextProvider { get; set; }

	public DataProviderType ProviderType { get; set; }

	public bool ShowAdditionalInfo { get; set; }

	public bool AskForDatabaseName { get; set; }

	public bool ShowSchema { get; set; }

	public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected;

	public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified;

	/// <summary>
	/// Adding or removing a handler here acts on the inner control's event, so the host's
	/// unsubscribe in SetAuthControls reaches the same event it subscribed to.
	/// </summary>
	public event AuthListChanged OnAuthListChanged
	{
		add
		{
			azureSqlAuthentication.OnAuthListChanged += value;
		}
		remove
		{
			azureSqlAuthentication.OnAuthListChanged -= value;
		}
	}
}
