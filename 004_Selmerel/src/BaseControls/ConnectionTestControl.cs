/*
 * A button control that raises OnTestButtonClicked with itself as sender when the button is
 * clicked, and takes the button caption from the localization resources.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls;

public partial class ConnectionTestControl : BaseUserControl
{
    public event EventHandler OnTestButtonClicked;

    public ConnectionTestControl()
    {
        InitializeComponent();
    }

    private void testButton_Click(object sender, EventArgs e) => OnTestButtonClicked?.Invoke(this, e);

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        button1.Text = Localizable.Controls.BaseConnectionControl_buttonTestConnection_Text;
    }
}
