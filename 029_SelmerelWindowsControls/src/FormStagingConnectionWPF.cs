using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls;

/// <summary>
/// Dialog that edits the staging location of a database connection. The edits are made on a copy
/// and written back to the connection's FtpConnectInfo only when OK passes the connection test.
/// </summary>
public class FormStagingConnectionWPF : OKCancelDialogFormWPF
{
    private readonly DatabaseInfo _DbInfo;
    private readonly FtpConnectInfo _Connection;
    private readonly SynapseStagingControlWPF _StagingControl;

    public FormStagingConnectionWPF(DatabaseInfo dbInfo)
    {
        _DbInfo = dbInfo;
        _Connection = new FtpConnectInfo(dbInfo.FtpConnectInfo);
        _StagingControl = new SynapseStagingControlWPF(_Connection);
        Content = _StagingControl;
        Title = Localizable.Controls.AzureSynapseStagingLocation;
        SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
    }

    protected override void bitmapButtonOK_Click(object sender, EventArgs e)
    {
        try
        {
            _StagingControl.TestConnection(true);
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex.Message);
            return;
        }

        _DbInfo.FtpConnectInfo = _Connection;
        base.bitmapButtonOK_Click(sender, e);
    }
}
