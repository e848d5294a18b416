using System.Linq;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Transfer;

namespace Selmerel.TransferControls.TextReport;

/// <summary>
/// Lists the export settings of the report; the selected one is the setting the export-setting
/// commands act on.
/// </summary>
public class ReportExportSettingBrowserWPF : BaseControl_WPF
{
    private readonly ListBox _SettingsList = new() { DisplayMemberPath = nameof(FlowDocumentItemAction.Name) };
    private UdDocument _Report;

    public ReportExportSettingBrowserWPF()
    {
        Content = _SettingsList;
    }

    public ReportMiningBrowserWPF ReportMiningBrowser { get; set; }

    /// <summary>
    /// Setting the report, again after each change, refills the list from its export settings.
    /// </summary>
    public UdDocument Report
    {
        get => _Report;
        set
        {
            _Report = value;
            _SettingsList.ItemsSource = value?.ExportTables.ToList();
        }
    }

    public FlowDocumentItemAction SelectedSetting => _SettingsList.SelectedItem as FlowDocumentItemAction;
}
