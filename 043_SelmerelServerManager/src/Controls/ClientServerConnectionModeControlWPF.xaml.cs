/*
 * Lets the user pick a client-server connection mode from a combo box and adjust four flags with
 * checkboxes, then reports the result as ClientServerConnectionSettings. Each combo item name maps
 * to a connection environment and a preset of checkbox states. The initial item comes from the
 * client's current environment. Saved settings, stored as JSON in the user context, override the
 * preset when they are present.
 */
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.ServerManager.Controls;

public partial class ClientServerConnectionModeControlWPF
{
    /// <summary>
    /// Set only by SetValues, so it follows the last preset applied; GetClientServerConnectionMode
    /// copies it into the result.
    /// </summary>
    private ConnectionEnvironment ConnectionEnvironment
    {
        get;
        set;
    }

    public ClientServerConnectionModeControlWPF()
    {
        InitializeComponent();
        // The handler is wired before the initial selection is made, so selecting the item below
        // can already apply its preset. The explicit SetValues call applies it again in case the
        // selection did not change.
        ConnectionModeComboBox.SelectionChanged += ConnectionModeComboBox_SelectionChanged;

        var clientServerConnectionSettings
            = JaldaLinContext.Client.UserContext.Retrieve(
                "ClientServerConnectionSettings");

        var connectionName = GetConnectionName(JaldaLinContext.Client.ConnectionEnvironment);
        var connectionMode = (ComboBoxItem)FindName(connectionName);
        ConnectionModeComboBox.SelectedItem = connectionMode;

        SetValues(connectionName);

        // The saved checkbox states are applied after the preset, so they win; when nothing is
        // saved the preset stays.
        if (clientServerConnectionSettings == null)
            return;

        var current = JsonSerializer.Deserialize<ClientServerConnectionSettings>(clientServerConnectionSettings);
        SetCheckboxStates(current.IsMonolith, current.RunningInCloud, current.CloudMode, current.AzureAuth);
    }

    internal ClientServerConnectionSettings GetClientServerConnectionMode()
    {
        bool isMonolith = IsMonolithCheckBox.IsChecked ?? false;
        bool runningInCloud = RunningInCloudCheckBox.IsChecked ?? false;
        bool cloudMode = CloudModeCheckBox.IsChecked ?? false;
        var azureAuth = AzureAuthCheckBox.IsChecked ?? false;
        // Checking either the running-in-cloud box or the cloud-mode box marks the connection as
        // running in the cloud.
        var connectionModeManual = runningInCloud || cloudMode;

        // Monolith is reported only when cloud mode is off. For example, the local cloud preset
        // (monolith on, cloud mode on) yields IsMonolith false, RunningInCloud true, CloudMode
        // true and AzureAuth false.
        return new ClientServerConnectionSettings(isMonolith && !cloudMode, RunningInCloud: connectionModeManual,
            cloudMode,
            azureAuth, ConnectionEnvironment);
    }

    private void ConnectionModeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (ConnectionModeComboBox.SelectedItem is not ComboBoxItem selectedItem)
            return;

        SetValues(selectedItem.Name);
    }

    private void SetCheckboxStates(bool isMonolith, bool runningInCloud, bool cloudMode, bool azureAuth)
    {
        SetCheckboxState("IsMonolithCheckBox", isMonolith);
        SetCheckboxState("RunningInCloudCheckBox", runningInCloud);
        SetCheckboxState("CloudModeCheckBox", cloudMode);
        SetCheckboxState("AzureAuthCheckBox", azureAuth);
    }

    /// <summary>
    /// Looks the checkbox up by its XAML name and skips it if no element has that name.
    /// </summary>
    private void SetCheckboxState(string checkBoxName, bool isChecked)
    {
        var checkBox = (CheckBox)FindName(checkBoxName);
        if (checkBox != null)
            checkBox.IsChecked = isChecked;
    }

    private void ManualControlCheckBox_OnCheckChanged(object sender, RoutedEventArgs e)
    {
        // An indeterminate (null) state counts as unchecked and disables the manual controls.
        ManualControlStackPanel.IsEnabled = ManualControlCheckBox.IsChecked ?? false;
    }

    /// <summary>
    /// A name not listed here leaves both the environment and the checkboxes unchanged.
    /// </summary>
    private void SetValues(string name)
    {
        switch (name)
        {
            case "ClassicModeComboBoxItem":
                ConnectionEnvironment = ConnectionEnvironment.Local;
                SetCheckboxStates(true, false, false, false);
                break;

            case "LocalCloudServerComboBoxItem":
                ConnectionEnvironment = ConnectionEnvironment.Local;
                SetCheckboxStates(true, false, true, false);
                break;

            case "UATCloudServerComboBoxItem":
                ConnectionEnvironment = ConnectionEnvironment.UAT;
                SetCheckboxStates(false, true, true, true);
                break;

            case "StagingCloudServerComboBoxItem":
                ConnectionEnvironment = ConnectionEnvironment.Staging;
                SetCheckboxStates(false, true, true, true);
                break;

            case "ProductionCloudServerComboBoxItem":
                ConnectionEnvironment = ConnectionEnvironment.Production;
                SetCheckboxStates(false, true, true, true);
                break;
                case "PlayTestCloudServerComboBoxItem":
                ConnectionEnvironment = ConnectionEnvironment.PlayTest;
                SetCheckboxStates(false, true, true, true);
                break;
        }
    }

    private string GetConnectionName(ConnectionEnvironment env)
    {
        // A local environment maps to the local cloud item in a cloud deployment and to the
        // classic item otherwise. Any environment not listed also falls back to the local cloud
        // item.
        return env switch
        {
            ConnectionEnvironment.Local => JaldaLinContext.IsCloudDeployment
                ? "LocalCloudServerComboBoxItem"
                : "ClassicModeComboBoxItem",
            ConnectionEnvironment.Staging => "StagingCloudServerComboBoxItem",
            ConnectionEnvironment.UAT => "UATCloudServerComboBoxItem",
            ConnectionEnvironment.PlayTest => "PlayTestCloudServerComboBoxItem",
            ConnectionEnvironment.Production => "ProductionCloudServerComboBoxItem",
            _ => "LocalCloudServerComboBoxItem"
        };
    }
}
