/*
 * Edits a DatabaseInfo for the Adm provider through server and database combo boxes, user and
 * password fields, and a Windows authentication checkbox. Assigning DbInfo forces the provider to
 * Adm and redraws the controls from it. After that, user edits are written back into the same
 * DatabaseInfo one field at a time. The _IsChangingProgrammatically flag is raised while code
 * fills the controls, so the change handlers skip writing back. The database list is fetched from
 * the provider when its drop-down opens, and server or database selections raise DatabaseSelected
 * for listeners.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Security.Principal;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.DataContracts;
using Selmerel.UserInterface;
using NullDbProvider = Selmerel.Transfer.NullDbProvider;

namespace Selmerel.WindowsControls;

public partial class SelmerelDataModelConnectionControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl
{
  /// <summary>
  /// The handlers write user edits into this object, and both events pass it as DataBaseInfo.
  /// </summary>
  private DatabaseInfo _DbInfo;
  public IProvidesFileContext _FileContextProvider;
  /// <summary>
  /// Set while code fills the controls, so the change handlers ignore the events that filling
  /// causes.
  /// </summary>
  private bool _IsChangingProgrammatically;

  public SelmerelDataModelConnectionControlWPF()
  {
    ProviderType = DataProviderType.Adm;
    InitializeComponent();
    textBoxUser.TextChanged += textBoxUser_TextChanged;
    textBoxPassword.PasswordChanged += textBoxPassword_TextChanged;
    checkBoxUseWindowsAuthentication.Click += checkBoxUseWindowsAuthentication_CheckedChanged;
  }

  public IProvidesFileContext FileContextProvider
  {
    get => _FileContextProvider;
    set => _FileContextProvider = value;
  }

  #region Private Methods

  private void RefreshView()
  {
    // Raised first so the assignments below, which fire the change handlers, do not write back
    // into _DbInfo.
    _IsChangingProgrammatically = true;

    // The server list holds only the client's current server; a stored server that is not in the
    // list is appended and selected.
    FillServers();

    if (_DbInfo.Server != null)
    {
      var server = _DbInfo.Server ?? "";
      if (!comboBoxServer.Items.Contains(server))
        comboBoxServer.Items.Add(server);

      comboBoxServer.SelectedItem = server;
    }
    else
    {
      comboBoxDatabase.Items.Clear();
    }

    if (_DbInfo.Database != null)
    {
      // Only the stored database name is listed until the drop-down opens and FillDatabases loads
      // the full list.
      comboBoxDatabase.Items.Add(_DbInfo.Database);
      comboBoxDatabase.SelectedItem = _DbInfo.Database;
    }
    else
    {
      comboBoxDatabase.Items.Clear();
    }

    textBoxUser.Text = _DbInfo.User;
    textBoxPassword.Password = _DbInfo.Password;
    checkBoxUseWindowsAuthentication.IsChecked = _DbInfo.UseWindowsAuthentication;
    // User and password stay editable only while Windows authentication is off; an unset checkbox
    // counts as off.
    textBoxUser.IsEnabled = !checkBoxUseWindowsAuthentication.IsChecked.GetValueOrDefault();
    textBoxPassword.IsEnabled = !checkBoxUseWindowsAuthentication.IsChecked.GetValueOrDefault();

    _IsChangingProgrammatically = false;
  }

  /// <summary>
  /// Raises DatabaseSelected with the given validity; the parameterless overload below raises
  /// DatabaseModified instead.
  /// </summary>
  private void RaiseDatabaseInfoChangedEvent(bool isInfoValid)
  {
    if (DatabaseSelected != null)
    {
      var eventArgs = new DatabaseInfoEventArgs(isInfoValid) {DataBaseInfo = _DbInfo};
      DatabaseSelected(eventArgs);
    }
  }

  private void RaiseDatabaseInfoChangedEvent()
  {
    if (DatabaseModified != null)
    {
      var eventArgs = new DatabaseInfoEventArgs(true) {DataBaseInfo = _DbInfo};
      DatabaseModified(eventArgs);
    }
  }

  private void FillDatabases()
  {
    comboBoxDatabase.Items.Clear();

    try
    {
      // A fresh service token is stored on the info before the provider is resolved and queried.
      _DbInfo.AccessToken = Core.Server.ServiceTokenGenerator.GenerateToken();

      var provider = _DbInfo.GetProvider();
      // A missing provider or the null provider is turned into a DbProviderException, so the catch
      // below reports it the same way as a failed query.
      if (provider == null || provider is NullDbProvider)
      {
        throw new DbProviderException(string.Format(Localization.Localizable.Messages.PleaseCheckTransferServiceIsRunningAndTryAgain.Text, _DbInfo.DataProvider));
      }

      var databases = provider.GetDatabases(_DbInfo);
      // An empty database list is treated as a connection failure.
      if (databases == null || databases.Count == 0)
      {
        throw new DbProviderException(Localization.Localizable.Messages.ErrorConnectingtoServerToGetDatabases.Text);
      }

      var sortedDatabases = databases
        .Cast<string>()
        .OrderBy(name => name)
        .ToList();

      foreach (var sortedDatabase in sortedDatabases)
      {
        if (sortedDatabase != null)
        {
          comboBoxDatabase.Items.Add(sortedDatabase);
        }
      }

      // The stored name is reselected under the flag, so the selection handler does not raise
      // DatabaseSelected. A name absent from the list gives index -1, which leaves nothing
      // selected.
      if (!string.IsNullOrEmpty(_DbInfo.Database))
      {
        _IsChangingProgrammatically = true;
        comboBoxDatabase.SelectedIndex = comboBoxDatabase.Items.IndexOf(_DbInfo.Database);
        _IsChangingProgrammatically = false;
      }
    }
    catch (DbProviderException ex)
    {
      // On failure the stored database name is cleared and a single blank entry is left for the
      // user.
      _DbInfo.Database = string.Empty;
      InfoBoxWPF.ShowError(ex, Localization.Localizable.Messages.ErrorConnectingtoServerToGetDatabases.Text);

      comboBoxDatabase.Items.Add("");
      comboBoxDatabase.Focus();
    }
  }

  private void FillServers()
  {
    comboBoxServer.Items.Clear();
    // Falls back to an empty entry when there is no current server URI.
    comboBoxServer.Items.Add(JaldaLinContext.Client.Servers.CurrentServerUri ?? "");
  }

  /// <summary>
  /// Locks the server choice to the in-process server name.
  /// </summary>
  private void SetInProcConnection()
  {
    comboBoxServer.IsEnabled = false;
    DbInfo.Server = ServerConstants.InprocServerName;
  }
  #endregion

  #region Event Handlers

  /// <summary>
  /// Ignores programmatic changes and cleared selections. Otherwise it stores the server, enables
  /// the database choice and raises DatabaseSelected.
  /// </summary>
  private void comboBoxServer_SelectionChanged(object sender, EventArgs e)
  {
    if (_IsChangingProgrammatically)
      return;

    if (comboBoxServer.SelectedItem == null)
      return;

    _DbInfo.Server = comboBoxServer.SelectedItem.ToString();
    comboBoxDatabase.IsEnabled = true;

    RaiseDatabaseInfoChangedEvent(true);
  }

  private void buttonTestConnection_Click(object sender, EventArgs e)
  {
    // The tester gets the live DbInfo and checks for a database only while the database combo box
    // is enabled.
    var form = new DataSourceTesterFormWPF()
    {
      CheckForDatabase = AskForDatabaseName,
      DatabaseInfo = DbInfo
    };
    form.ShowDialog();
  }

  private void textBoxUser_TextChanged(object sender, EventArgs e)
  {
    if (_IsChangingProgrammatically)
      return;

    _DbInfo.User = textBoxUser.Text;
  }

  private void textBoxPassword_TextChanged(object sender, EventArgs e)
  {
    if (_IsChangingProgrammatically)
      return;

    _DbInfo.Password = textBoxPassword.Password;
  }

  private void ComboBoxServer_TextChanged(object sender, EventArgs e)
  {
    if (_IsChangingProgrammatically)
      return;

    // Typed server text is stored as it is, without raising an event, unlike a selection from the
    // list.
    _DbInfo.Server = comboBoxServer.Text;
  }

  protected override void LocalizeStrings()
  {
    base.LocalizeStrings();

    buttonTestConnection.Content =
      Localization.Localizable.Controls.BaseConnectionControl_buttonTestConnection_Text;
  }

  #endregion

  #region IDatabaseControl implementation
  public DataProviderType ProviderType { get; set; }

  [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public DatabaseInfo DbInfo
  {
    get { return _DbInfo; }
    // Setting the info always forces the provider to Adm and redraws the controls,
    // so the value must not be null.
    set
    {
      _DbInfo = value;
      _DbInfo.DataProvider = DataProviderType.Adm;
      RefreshView();
    }
  }

  public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected;
  public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified;
  /// <summary>
  /// This control has no extra info or schema fields, so both flags read false and ignore writes.
  /// </summary>
  public bool ShowAdditionalInfo
  {
    get { return false; }
    set { return; }
  }

  public bool ShowSchema
  {
    get { return false; }
    set { return; }
  }
  #endregion

  /// <summary>
  /// Tied directly to whether the database combo box is enabled.
  /// </summary>
  public bool AskForDatabaseName
  {
    get { return comboBoxDatabase.IsEnabled; }
    set { comboBoxDatabase.IsEnabled = value; }
  }

  private void comboBoxDatabase_SelectionChanged(object sender, EventArgs e)
  {
    // An index of -1, such as after the list is cleared, is ignored.
    if (comboBoxDatabase.SelectedIndex < 0 || _IsChangingProgrammatically)
      return;

    DbInfo.Database = (string)comboBoxDatabase.SelectedItem;
    RaiseDatabaseInfoChangedEvent(true);
  }

  private void comboBoxDatabase_DropDownOpened(object sender, EventArgs e)
  {
    try
    {
      FillDatabases();
    }
    catch (DbProviderException ex)
    {
      InfoBoxWPF.ShowError(ex);
    }
  }

  private void checkBoxUseWindowsAuthentication_CheckedChanged(object sender, EventArgs e)
  {
    try
    {
      // Checking the box fills the user with the current Windows account name without its domain
      // and clears the password. The flag is not raised here, so the change handlers copy both
      // values into _DbInfo.
      if (checkBoxUseWindowsAuthentication.IsChecked.GetValueOrDefault())
      {
        textBoxUser.Text =
          WindowsUserAuthentication.GetUsernameWithoutDomain(WindowsIdentity.GetCurrent().Name);
        textBoxPassword.Password = string.Empty;
      }

      textBoxUser.IsEnabled = !checkBoxUseWindowsAuthentication.IsChecked.GetValueOrDefault();
      textBoxPassword.IsEnabled = !checkBoxUseWindowsAuthentication.IsChecked.GetValueOrDefault();

      _DbInfo.UseWindowsAuthentication = checkBoxUseWindowsAuthentication.IsChecked.GetValueOrDefault();
    }
    catch (Exception exception)
    {
      InfoBoxWPF.ShowError(exception);
    }
  }
}
