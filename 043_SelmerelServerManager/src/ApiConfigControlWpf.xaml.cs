/*
 * Binds the three API credential fields of a GeneralConfigurations instance to one text box and
 * two password boxes, in both directions. Each change handler copies the control's value into
 * ApiConfig. RefreshView pushes the stored values out to the controls, and the _modifiedByRefresh
 * flag keeps those writes from being copied back.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

/// <summary>
/// Interaction logic for ApiConfigControlWpf.xaml
/// </summary>
public partial class ApiConfigControlWpf
{
    /// <summary>
    /// True only while RefreshView is assigning control values. Setting Text or Password raises the
    /// change events at once, and the handlers check this flag so they skip writing back.
    /// </summary>
    private bool _modifiedByRefresh;

    /// <summary>
    /// Null when the base class's CurrentInstance is not a GeneralConfigurations, and then every
    /// edit in the controls is ignored.
    /// </summary>
    private GeneralConfigurations? GeneralConfigurations => CurrentInstance as GeneralConfigurations;
    public ApiConfigControlWpf()
    {
        InitializeComponent();

        OpenAIOrgTextBox.TextChanged += OpenAIOrgTextBox_TextChanged;
        OpenAIApiKeyTextBox.PasswordChanged += OpenAIApiKeyTextBox_PasswordChanged;
        AnthropicAIApiKeyTextBox.PasswordChanged += AnthropicAIApiKeyTextBox_PasswordChanged;
    }
    private void OpenAIOrgTextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (_modifiedByRefresh || GeneralConfigurations is null) return;
        GeneralConfigurations.ApiConfig.OpenAIOrg = OpenAIOrgTextBox.Text;
    }

    private void OpenAIApiKeyTextBox_PasswordChanged(object sender, RoutedEventArgs e)
    {
        if (_modifiedByRefresh || GeneralConfigurations is null) return;
        GeneralConfigurations.ApiConfig.OpenAIApiKey = OpenAIApiKeyTextBox.Password;
    }

    private void AnthropicAIApiKeyTextBox_PasswordChanged(object sender, RoutedEventArgs e)
    {
        if (_modifiedByRefresh || GeneralConfigurations is null) return;
        GeneralConfigurations.ApiConfig.AnthropicAIApiKey = AnthropicAIApiKeyTextBox.Password;
    }

    protected override void RefreshView()
    {
        _modifiedByRefresh = true;

        OpenAIOrgTextBox.Text = GeneralConfigurations?.ApiConfig?.OpenAIOrg;
        OpenAIApiKeyTextBox.Password = GeneralConfigurations?.ApiConfig?.OpenAIApiKey;
        AnthropicAIApiKeyTextBox.Password = GeneralConfigurations?.ApiConfig?.AnthropicAIApiKey;

        _modifiedByRefresh = false;
    }
}
