/*
 * Edits Azure SQL connection settings by reusing an embedded base connection control, hiding its
 * user, password and server panels and moving the authentication group box into its server group.
 * The selected authentication type decides which sub-control is placed in azureSqlBaseControl, and
 * each sub-control is given this control's DbInfo. When a sub-control reports a change,
 * SaveAuthInfo copies its credential fields into DbInfo, OnAuthListChanged is raised with the
 * result, and the view is rebuilt. While RefreshView writes to the inner controls,
 * _ChangingProgrammatically is set so the schema and auth-type handlers do not write those values
 * back into DbInfo.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls;

public partial class AzureSqlConnectionControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl
{
	/// <summary>
	/// Receives the host's DbInfo after the sub-control's credential values have been merged into
	/// it.
	/// </summary>
	public delegate void AuthListChanged(DatabaseInfo dbInfo);

	protected const int GapBetweenGroupbox = 2;

	/// <summary>
	/// Sub-control currently shown for the chosen authentication type; null until SetAuthControls
	/// meets a known type.
	/// </summary>
	private IAzureSQLConnectionControl authenticationBaseControl;

	/// <summary>
	/// True only while RefreshView runs, so change handlers skip writes caused by the view itself.
	/// </summary>
	private bool _ChangingProgrammatically;

	private DatabaseInfo _DbInfo;

	public DatabaseInfo DbInfo
	{
		get
		{
			return _DbInfo;
		}
		set
		{
			_DbInfo = value;
			// A null value is stored but not drawn, because RefreshView reads DbInfo.Schema before
			// any null check.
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

	public event AuthListChanged OnAuthListChanged;

	public AzureSqlConnectionControlWPF()
	{
		ProviderType = DataProviderType.AzureSql;
		// Named elements exist only after InitializeComponent, so every line below depends on it
		// running first.
		InitializeComponent();
		FillAuthenticationComboBox();
		baseConnectionControl.panelUser.Visibility = Visibility.Collapsed;
		baseConnectionControl.panelPWD.Visibility = Visibility.Collapsed;
		baseConnectionControl.panelServer.Visibility = Visibility.Collapsed;
		baseConnectionControl.panelSchema.Visibility = Visibility.Visible;
		baseConnectionControl.textBoxSchema.TextChanged += TextBoxSchema_TextChanged;
		// A WPF element can have only one parent, so groupBoxAuth is detached before being
		// inserted at the hidden user panel's position.
		azureSqlConnection.Children.Remove(groupBoxAuth);
		StackPanel stackPanel = baseConnectionControl.groupBoxServer.Content as StackPanel;
		int index = stackPanel.Children.IndexOf(baseConnectionControl.panelUser);
		stackPanel.Children.Insert(index, groupBoxAuth);
		// Hooked after the enum type is set, so filling the list does not reach a handler that
		// dereferences the still-null DbInfo.
		enumComboBoxAuthenticationType.SelectionChanged += EnumComboBoxAuthenticationTypeSelectedIndexChanged;
	}

	private void TextBoxSchema_TextChanged(object sender, EventArgs e)
	{
		if (!_ChangingProgrammatically)
		{
			DbInfo.Schema = baseConnectionControl.textBoxSchema.Text;
		}
	}

	protected override void LocalizeStrings()
	{
		base.LocalizeStrings();
		baseConnectionControl.buttonAdditionalCOnnectionInfo.Content = Localizable.Controls.BaseConnectionControl_buttonAdditionalCOnnectionInfo_Text;
		baseConnectionControl.labelSchema.Content = Localizable.Controls.BaseConnectionControl_labelSchema_Text;
		labelAuthenticationType.Content = Localizable.Controls.AzureSqlServerConnectionControl_Authentication_Text;
	}

	private void FillAuthenticationComboBox()
	{
		enumComboBoxAuthenticationType.EnumType = typeof(AuthenticationType);
	}

	protected override void RefreshView()
	{
		base.RefreshView();
		_ChangingProgrammatically = true;
		baseConnectionControl.DbInfo = DbInfo;
		// DbInfo is dereferenced here before the check below, so a non-null DbInfo is required on
		// entry.
		baseConnectionControl.textBoxSchema.Text = DbInfo.Schema;
		if (DbInfo != null)
		{
			// Set under the guard so the selection handler does not clear the stored credentials.
			enumComboBoxAuthenticationType.CurrentEnumValue = DbInfo.AuthenticationType;
			SetAuthControls();
			if (DbInfo.Database != null)
			{
				// Only the stored database name is offered until the drop-down fills the list; a
				// null name clears the list.
				baseConnectionControl.comboBoxDatabase.Items.Add(DbInfo.Database);
				baseConnectionControl.comboBoxDatabase.SelectedItem = DbInfo.Database;
			}
			else
			{
				baseConnectionControl.comboBoxDatabase.Items.Clear();
			}
			baseConnectionControl.textBoxPort.Text = DbInfo.Port.ToString();
		}
		_ChangingProgrammatically = false;
	}

	/// <summary>
	/// Detaches from the previous sub-control before replacing it; for a value outside the four
	/// cases the previous control is kept and re-added. Ends by raising OnAuthListChanged with
	/// merged credentials.
	/// </summary>
	public virtual void SetAuthControls()
	{
		if (authenticationBaseControl != null)
		{
			authenticationBaseControl.OnAuthListChanged -= AuthenticationTypeBaseControl_OnAuthListChanged;
		}
		Enum currentEnumValue = enumComboBoxAuthenticationType.CurrentEnumValue;
		if (currentEnumValue is AuthenticationType)
		{
			switch ((AuthenticationType)currentEnumValue)
			{
			case AuthenticationType.SqlServerAuth:
				authenticationBaseControl = new AzureSqlServerAuthConnectionControlWPF
				{
					DbInfo = DbInfo,
					AuthenticationType = AuthenticationType.SqlServerAuth
				};
				break;
			case AuthenticationType.ActiveDirectoryPassword:
				authenticationBaseControl = new AzureSqlActiveDirectoryPasswordConnectionControlWPF
				{
					DbInfo = DbInfo,
					AuthenticationType = AuthenticationType.ActiveDirectoryPassword
				};
				break;
			case AuthenticationType.ActiveDirectoryMFA:
				authenticationBaseControl = new AzureSqlActiveDirectoryMFAConnectionControlWPF
				{
					DbInfo = DbInfo,
					AuthenticationType = AuthenticationType.ActiveDirectoryMFA
				};
				break;
			case AuthenticationType.ActiveDirectoryIntegrated:
				authenticationBaseControl = new AzureSqlActiveDirectoryIntegratedConnectionControlWPF
				{
					DbInfo = DbInfo,
					AuthenticationType = AuthenticationType.ActiveDirectoryIntegrated
				};
				break;
			}
		}
		azureSqlBaseControl.Children.Clear();
		if (authenticationBaseControl != null && authenticationBaseControl is UserControl)
		{
			azureSqlBaseControl.Children.Add(authenticationBaseControl as UserControl);
			authenticationBaseControl.OnAuthListChanged += AuthenticationTypeBaseControl_OnAuthListChanged;
		}
		this.OnAuthListChanged?.Invoke(SaveAuthInfo());
	}

	/// <summary>
	/// RefreshView calls SetAuthControls again, so one sub-control change raises OnAuthListChanged
	/// twice and builds a fresh sub-control.
	/// </summary>
	private void AuthenticationTypeBaseControl_OnAuthListChanged()
	{
		this.OnAuthListChanged?.Invoke(SaveAuthInfo());
		RefreshView();
	}

	/// <summary>
	/// Copies per type: Integrated takes all common fields, MFA and Password take the common fields
	/// plus User again, SQL auth takes only User, Password and Server. Returns the host's DbInfo.
	/// </summary>
	private DatabaseInfo SaveAuthInfo()
	{
		Selmerel.UserInterface.IConnectionDbControl connectionDbControl = authenticationBaseControl as Selmerel.UserInterface.IConnectionDbControl;
		DatabaseInfo dbInfo = connectionDbControl.DbInfo;
		if (!(connectionDbControl is AzureSqlActiveDirectoryIntegratedConnectionControlWPF))
		{
			if (!(connectionDbControl is AzureSqlActiveDirectoryMFAConnectionControlWPF))
			{
				if (!(connectionDbControl is AzureSqlActiveDirectoryPasswordConnectionControlWPF))
				{
					if (connectionDbControl is AzureSqlServerAuthConnectionControlWPF)
					{
						DbInfo.User = dbInfo?.User;
						DbInfo.Password = dbInfo?.Password;
						DbInfo.Server = dbInfo?.Server;
					}
				}
				else
				{
					SetCommonDbInfoValues(dbInfo);
					DbInfo.User = dbInfo?.User;
					DbInfo.Password = dbInfo?.Password;
				}
			}
			else
			{
				SetCommonDbInfoValues(dbInfo);
				DbInfo.User = dbInfo?.User;
			}
		}
		else
		{
			SetCommonDbInfoValues(dbInfo);
		}
		return DbInfo;
	}

	private void SetCommonDbInfoValues(DatabaseInfo controlDbInfo)
	{
		DbInfo.User = controlDbInfo?.User;
		DbInfo.Password = controlDbInfo?.Password;
		DbInfo.ClientId = controlDbInfo?.ClientId;
		DbInfo.RedirectUri = controlDbInfo?.RedirectUri;
		DbInfo.AccessToken = controlDbInfo?.AccessToken;
		DbInfo.ExpiresOn = controlDbInfo?.ExpiresOn;
		DbInfo.Server = controlDbInfo?.Server;
	}

	private void EnumComboBoxAuthenticationTypeSelectedIndexChanged(object sender, EventArgs e)
	{
		if (!_ChangingProgrammatically)
		{
			// A new type clears the user, password, token, expiry and database, and RefreshView
			// then builds the matching sub-control.
			DbInfo.AuthenticationType = (AuthenticationType)enumComboBoxAuthenticationType.CurrentEnumValue;
			DbInfo.User = string.Empty;
			DbInfo.Password = string.Empty;
			DbInfo.AccessToken = string.Empty;
			DbInfo.ExpiresOn = string.Empty;
			DbInfo.Database = string.Empty;
			RefreshView();
		}
	}

	public async void comboBoxDatabase_DropDown(object sender, EventArgs e)
	{
		// Checks run in order: for MFA with an empty token, the token error is shown even when
		// Server is also empty.
		if (DbInfo.AuthenticationType != AuthenticationType.SqlServerAuth && string.IsNullOrEmpty(DbInfo.AccessToken))
		{
			InfoBoxWPF.ShowError(Localizable.Messages.AzureSqlServer_RequestTokenNotGenerated.Text);
		}
		else if (string.IsNullOrEmpty(DbInfo.Server))
		{
			InfoBoxWPF.ShowError(Localizable.Messages.AzureSqlServer_ServerIsRequired.Text);
		}
		else
		{
			await baseConnectionControl.FillDatabases();
		}
	}
}
