/*
 * Holds the inputs for LayoutBuilder.BuildLayout: the process and default mode, the target record
 * type, and the file paths, dataflow action name, database info and transfer setting that each
 * process may need.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer.UiSupport;

public class LayoutBuildingOptions
{
	public LayoutBuildingDefaultMode LayoutBuildingDefaultMode { get; set; }
	public LayoutBuildingProcess LayoutBuildingProcess { get; set; }

	[XmlIgnore]
	public DesignerContext DesignerContext;
	public RecordType RecordType;

	public FilePath SourceSettingpath { get; set; }
	public FilePath SourceDataFlowpath { get; set; }
	public string DataflowSourceMetaname { get; set; }
	public FilePath SourceSampleFilePathpath { get; set; }
	public FilePath SourceSpecFilepath { get; set; }
	public DatabaseInfo DbInfo { get; set; }
	
	[XmlIgnore]
	public TransferSetting Setting { get; set; }
}
