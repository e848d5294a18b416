/*
 * Edits the DynamoDB connection settings of a data-flow action: the user either picks a shared
 * connection by name or enters connection details, which can be prefilled from a recently used
 * list. RefreshView copies the action's state into the controls while _ModifiedByRefresh is set,
 * and the handlers that write control changes back to the action return early while it is set.
 * FillCombo reloads the shared-connection names on a worker thread each time the drop-down opens.
 * HandleAvailabilityOfOptions switches between the detail editor and the shared-connection combo
 * according to SharingConnection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.NoSql;

/// <summary>
/// Interaction logic for DynamoDbConnectionEditorControlWPF.xaml
/// </summary>
public partial class DynamoDbConnectionEditorControlWPF : BaseDataFlowItemEditorControlWPF
{
    private IHasDbInfo _itemData;
    private const string _LOADING = "Loading shared connections...";
    /// <summary>
    /// Casts the base Action on every read, so a non-null Action of another type throws
    /// InvalidCastException.
    /// </summary>
    public IContainsReferenceToAction DataSourceDynamoDB
    {
        get
        {
            return (IContainsReferenceToAction)Action;
        }
    }


    /// <summary>
    /// The field initializer runs before the constructor body, so the constructor's
    /// FillRecentComboBox call reads this value; changing it later does not refill the list.
    /// </summary>
    public string MruTagName = "DynamoDbConnection";

    public DynamoDbConnectionEditorControlWPF() : base()
    {
        InitializeComponent();
        FillRecentComboBox();

        dynamoDbConnectionControl.FileContextProvider = DesignerContext;

        comboBoxRecentlyUsed.SelectionChanged += ComboBoxRecentlyUsed_SelectedIndexChanged;

        radioButtonSharedConnection.Click += RadioButtonSharedConnection_CheckedChanged;
        radioButtonSpecifyInformation.Click += RadioButtonSpecifyInformation_CheckedChanged;
        comboBoxSharedConnection.DropDownOpened += ComboBoxSharedConnection_DropDown;
        comboBoxSharedConnection.SelectionChanged += ComboBoxSharedConnection_SelectedIndexChanged;
    }

    private void ComboBoxSharedConnection_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Clearing or reselecting items in code raises SelectionChanged; skipping those events
        // keeps a cleared list from overwriting the stored name with null.
        if (_ModifiedByRefresh)
        {
            return;

        };

        DataSourceDynamoDB.SharedConnectionName = comboBoxSharedConnection.SelectedItem?.ToString();
    }

    private async void ComboBoxSharedConnection_DropDown(object sender, EventArgs e)
    {
        await FillCombo();
    }

    private async Task FillCombo()
    {
        if (DesignerContext is null)
        {
            return;
        }

        // Read before the items are cleared and before the await, so the name can be reselected
        // once the list is rebuilt.
        var storedName = DataSourceDynamoDB?.SharedConnectionName;
        _ModifiedByRefresh = true;
        comboBoxSharedConnection.Items.Clear();
        comboBoxSharedConnection.Items.Add(_LOADING);
        // The flag is cleared while the placeholder is shown and the load is awaited.
        _ModifiedByRefresh = false;

        // Collects the keys off the UI thread; the await resumes on the WPF dispatcher, so the
        // combo is updated on the UI thread.
        var connections = await Task.Run(GetSharedConnections);

        _ModifiedByRefresh = true;
        comboBoxSharedConnection.Items.Clear();

        connections.ToArray().ForEach((connection) => comboBoxSharedConnection.Items.Add(connection));
        // A stored name that is missing from the new list leaves nothing selected;
        // SharedConnectionName itself is kept because the flag is still set.
        if (!string.IsNullOrEmpty(storedName) && comboBoxSharedConnection.Items.Contains(storedName))
        {
            comboBoxSharedConnection.SelectedItem = storedName;
        }
        _ModifiedByRefresh = false;
    }

    private List<string> GetSharedConnections()
    {
        var sharedConnections = new List<string>();
        foreach (string objectID in DesignerContext.DocumentContext.NoSqlConnections.Keys)
        {
            sharedConnections.Add(objectID);
        }

        return sharedConnections;
    }

    private void RadioButtonSpecifyInformation_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        };

        // SharingConnection is always the inverse of this radio button, so the two radio handlers
        // write consistent values.
        DataSourceDynamoDB.SharingConnection = !radioButtonSpecifyInformation.IsChecked.GetValueOrDefault();
        if (radioButtonSpecifyInformation.IsChecked.GetValueOrDefault())
        {
            HandleAvailabilityOfOptions();
        }
    }

    private void RadioButtonSharedConnection_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        DataSourceDynamoDB.SharingConnection = radioButtonSharedConnection.IsChecked.GetValueOrDefault();
        if (radioButtonSharedConnection.IsChecked.GetValueOrDefault())
        {
            HandleAvailabilityOfOptions();
        }
    }

    private void ComboBoxRecentlyUsed_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Items are anonymous objects created in FillRecentComboBox, so Value is read by
        // reflection; for an item { Value = info, Text = "x" } this yields info.
        var shaperedDbInfo = comboBoxRecentlyUsed.SelectedItem?.GetType()?.GetProperty("Value")?.GetValue(comboBoxRecentlyUsed.SelectedItem, null);
        if (shaperedDbInfo is DatabaseInfo)
        {
            var dbInfo = (DatabaseInfo)shaperedDbInfo;
            AssignConnectInfoToControls(dbInfo);
        }

    }

    protected override void RefreshView()
    {
        // Setting the flag keeps the SelectedItem assignment in HandleAvailabilityOfOptions from
        // being written back to the action.
        _ModifiedByRefresh = true;
        AssignConnectInfoToControls(DataSourceDynamoDB.DbInfo);

        radioButtonSharedConnection.IsChecked = DataSourceDynamoDB.SharingConnection;
        radioButtonSpecifyInformation.IsChecked = !DataSourceDynamoDB.SharingConnection;

        HandleAvailabilityOfOptions();

        _ModifiedByRefresh = false;
    }

    private void FillRecentComboBox()
    {
        comboBoxRecentlyUsed.Items.Clear();
        var list = (JaldaLinContext.UserContext.GetListForDisplay(MruTagName));
        foreach (var item in list)
        {
            try
            {
                // Entries whose Description does not deserialize to a DatabaseInfo are skipped
                // silently, so the list may hold fewer items than the stored list.
                var nosqlConnectInfo = (DatabaseInfo)XmlConverter.XmlToClassObject(item.Description, typeof(DatabaseInfo));
                comboBoxRecentlyUsed.Items.Add(new { Value = nosqlConnectInfo, Text = item.Name });
            }
            catch (Exception) { }
        }
        comboBoxRecentlyUsed.DisplayMemberPath = "Text";
        comboBoxRecentlyUsed.SelectedValue = "Value";
    }

    public DatabaseInfo GetConnectInfo()
    {
        return dynamoDbConnectionControl.DbInfo;

    }

    /// <summary>
    /// Delegates to the connection control's VerifyCredentials with the given info.
    /// </summary>
    public bool AreCredentialsValid(DatabaseInfo dbInfo, bool checkDatabase)
    {
        return dynamoDbConnectionControl.VerifyCredentials(dbInfo);
    }

    private void AssignConnectInfoToControls(DatabaseInfo dynamoDbConnectInfo)
    {
        // A non-null value is assigned after a fresh empty DatabaseInfo; a null value is assigned
        // directly.
        if (dynamoDbConnectInfo != null)
        {
            dynamoDbConnectionControl.DbInfo = new DatabaseInfo();
        }
        dynamoDbConnectionControl.DbInfo = dynamoDbConnectInfo;
    }

    private void HandleAvailabilityOfOptions()
    {
        // A null action yields null here, which is not equal to false, so it takes the
        // shared-connection branch.
        if (DataSourceDynamoDB?.SharingConnection == false)
        {
            dynamoDbConnectionControl.Visibility = Visibility.Visible;
            comboBoxSharedConnection.IsEnabled = false;
            comboBoxRecentlyUsed.Visibility = Visibility.Visible;
            lblRecentlyUsed.Visibility = Visibility.Visible;
        }
        else
        {
            dynamoDbConnectionControl.Visibility = Visibility.Collapsed;
            comboBoxRecentlyUsed.Visibility = Visibility.Collapsed;
            lblRecentlyUsed.Visibility = Visibility.Collapsed;
            comboBoxSharedConnection.IsEnabled = true;
            if (!string.IsNullOrEmpty(DataSourceDynamoDB?.SharedConnectionName))
            {
                // Adds the stored name when the list has not been loaded yet, so it can still be
                // shown as selected.
                if (!comboBoxSharedConnection.Items.Contains(DataSourceDynamoDB.SharedConnectionName))
                {
                    comboBoxSharedConnection.Items.Add(DataSourceDynamoDB.SharedConnectionName);
                }
                comboBoxSharedConnection.SelectedItem = DataSourceDynamoDB.SharedConnectionName;
            }
        }
    }

    protected override void LocalizeStrings()
    {
        // Only the recently-used label's text is set here.
        lblRecentlyUsed.Content = Localizable.Controls.RecentlyUsed;
    }
}
