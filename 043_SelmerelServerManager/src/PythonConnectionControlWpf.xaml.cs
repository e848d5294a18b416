/*
 * Binds two text boxes to the Python server address and port of the current ClusterSettings. Edits
 * are written back as typed, while RefreshView fills the boxes from the settings with a flag
 * raised so that those writes are ignored.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.ServerManager;

/// <summary>
/// Interaction logic for PythonConnectionControlWpf.xaml
/// </summary>
public partial class PythonConnectionControlWpf
{
    /// <summary>
    /// Null when the current instance is not ClusterSettings; the handlers then ignore edits.
    /// </summary>
    private ClusterSettings? ClusterSettings => CurrentInstance as ClusterSettings;
    #region Flag Support vars

    /// <summary>
    /// Setting Text in RefreshView raises TextChanged. This flag stops those changes from being
    /// written back into the settings.
    /// </summary>
    private bool _modifiedByRefresh;

    #endregion

    public PythonConnectionControlWpf()
    {
        InitializeComponent();
        ServerIpAddressTextBox.TextChanged += OnServerIpAddressTextBoxOnTextChanged;
        ServerPortTextBox.TextChanged += OnServerPortTextBoxOnTextChanged;
    }

    private void OnServerIpAddressTextBoxOnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (_modifiedByRefresh || ClusterSettings is null)
        {
            return;
        }

        ClusterSettings.PythonServerIpAddress = ServerIpAddressTextBox.Text;
    }

    private void OnServerPortTextBoxOnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (_modifiedByRefresh || ClusterSettings is null)
        {
            return;
        }

        // The port is stored as raw text, without parsing.
        ClusterSettings.PythonServerPort = ServerPortTextBox.Text;
    }

    protected override void RefreshView()
    {
        _modifiedByRefresh = true;

        ServerIpAddressTextBox.Text = ClusterSettings?.PythonServerIpAddress;
        ServerPortTextBox.Text = ClusterSettings?.PythonServerPort;

        _modifiedByRefresh = false;
    }
}
