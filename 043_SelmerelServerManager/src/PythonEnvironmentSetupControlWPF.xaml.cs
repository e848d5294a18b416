/*
 * Edits the first Python environment of the current GeneralConfigurations through the shared
 * JaldaLinContext.PythonEnvironmentOptions. RefreshView makes the configuration hold at least one
 * entry, points the shared options at its first entry, and fills the controls under a suppression
 * flag. The change handlers then write requirements text and maximum call depth into the shared
 * options. A button restarts environment initialization and the server-side refresh.
 */
using System.Linq;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

/// <summary>
/// Interaction logic for PythonEnvironmentSetupControlWPF.xaml
/// </summary>
public partial class PythonEnvironmentSetupControlWPF
{
    private GeneralConfigurations? GeneralConfigurations => CurrentInstance as GeneralConfigurations;
    #region Flag Support vars

    private bool _modifiedByRefresh;

    #endregion

    public PythonEnvironmentSetupControlWPF()
    {
        InitializeComponent();
        btnRefreshEnvironment.Click += BtnRefreshEnvironment_Click;
        requirementsTextBox.TextChanged += RequirementsTextBox_TextChanged;
        depthNumericBox.ValueChanged += DepthNumericBox_ValueChanged;
    }

    private void DepthNumericBox_ValueChanged(object sender, System.EventArgs e)
    {
        // Rejects values that are missing, fractional or below 1. For example, 2.5 and 0 are
        // ignored, while 3 sets MaxAgentCallDepth to 3.
        if (_modifiedByRefresh || GeneralConfigurations is null || depthNumericBox.Value == null ||
            !double.IsInteger((double)depthNumericBox.Value!) || depthNumericBox.Value < 1)
        {
            return;
        }

        // Makes sure the configuration holds an entry before the shared options object is edited.
        if (!GeneralConfigurations.PythonNetEnvironments.Any())
        {
            GeneralConfigurations.PythonNetEnvironments.Add(JaldaLinContext.PythonEnvironmentOptions);
        }

        JaldaLinContext.PythonEnvironmentOptions.MaxAgentCallDepth = (uint)depthNumericBox.Value!;
    }

    private void BtnRefreshEnvironment_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        try
        {
            // Both calls are started without awaiting. The catch therefore sees only exceptions
            // raised before each call returns its task.
            JaldaLinContext.PythonEnvironmentManager.InitializeEnvironmentAsync(isUserRequest: true);
            JaldaLinContext.Client.Servers.CurrentAsync.RefreshPythonEnvironmentAsync();
        }
        catch (System.Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }

    private void RequirementsTextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (_modifiedByRefresh || GeneralConfigurations is null)
        {
            return;
        }

        if (!GeneralConfigurations.PythonNetEnvironments.Any())
        {
            GeneralConfigurations.PythonNetEnvironments.Add(JaldaLinContext.PythonEnvironmentOptions);
        }

        JaldaLinContext.PythonEnvironmentOptions.RequirementsText = requirementsTextBox.Text;
    }

    protected override void RefreshView()
    {
        if (GeneralConfigurations is null)
        {
            return;
        }

        _modifiedByRefresh = true;

        if (GeneralConfigurations.PythonNetEnvironments.Count == 0)
        {
            GeneralConfigurations.PythonNetEnvironments.Add(JaldaLinContext.PythonEnvironmentOptions);
        }

        // Order matters: the entry is ensured first, then the shared options are made to reference
        // it, then the controls are filled while the flag blocks the handlers.
        JaldaLinContext.PythonEnvironmentOptions = GeneralConfigurations.PythonNetEnvironments.First();
        requirementsTextBox.Text = GeneralConfigurations.PythonNetEnvironments.First().RequirementsText;
        depthNumericBox.Value = GeneralConfigurations.PythonNetEnvironments.First().MaxAgentCallDepth;

        _modifiedByRefresh = false;
    }
}
