using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport;

/// <summary>
/// Side panel that shows the report's options in a property grid. Each edit goes to the report
/// through EditOptions on a copy, so the report records it as one change.
/// </summary>
public class ReportOptionsEditorWPF : BaseUserControlWPF, ISideViewControl
{
	private readonly UserControlPropertyGridCustomizedForCPObjects _PropertyGrid =
		new UserControlPropertyGridCustomizedForCPObjects { IsReadOnly = false };

	public ReportOptionsEditorWPF()
	{
		Content = _PropertyGrid;
		_PropertyGrid.PropertyValueChanged += (sender, e) => ApplyOptions();
	}

	public ReportOptions ReportMiningOptions
	{
		get => _PropertyGrid.DataObject as ReportOptions;
		set => _PropertyGrid.DataObject = value;
	}

	public UdDocument Report { get; set; }

	public DocumentWindowReportMiningWPF CurrentDocumentWindow { get; set; }

	public void SetAndShow()
	{
		ReportMiningOptions = Report == null ? null : XmlConverter.CloneWithXmlSerialization(Report.Options, false);
	}

	private void ApplyOptions()
	{
		if (Report == null || ReportMiningOptions == null)
			return;

		try
		{
			Report.EditOptions(XmlConverter.CloneWithXmlSerialization(ReportMiningOptions, false));
		}
		catch (TransferException ex)
		{
			InfoBoxWPF.ShowValidation(this, ex.Message);
		}
	}
}
