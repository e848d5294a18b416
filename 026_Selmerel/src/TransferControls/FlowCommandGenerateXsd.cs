/*
 * Writes an XML schema built from the selected action's outbound metadata to a file the user
 * picks. The command applies only to dataflow documents and is enabled only when the selected
 * action has outbound metadata.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class FlowCommandGenerateXsd : FlowCommandViewBase, ICommandDocumentSpecific
{
	public FlowCommandGenerateXsd() 
	{
		Name = "GenerateXsd";
		Descriptor = Selmerel.Localization.Localizable.Commands.FlowCommandGenerateXsd;

		object image = null;
		MenuImage = null;
		ToolbarImage = image;
	}

	public override bool Enabled => SelectedAction?.OutboundMeta != null;

	public bool IsApplicable(FlowDocument document) => document is Selmerel.Transfer.Dataflow.DataflowDocument;

	/// <summary>
	/// Transfer errors raised while choosing the path or writing the schema are shown in an error
	/// box; other exceptions propagate.
	/// </summary>
	protected override void PerformView()
	{
		try
		{
			string filePath = GetFileToWrite(Selmerel.Localization.Localizable.Strings.XSDFilePath, FileType.Xsd, "XsdFilePath");
			if (string.IsNullOrWhiteSpace(filePath))
			{
				return;
			}

			GenerateXsd(filePath);
		}
		catch (TransferException te)
		{
			InfoBoxWPF.ShowError(te);
		}
	}

	private void GenerateXsd(string filePath)
	{
		var builder = new XmlSchemaBuilder();

		var builderOptions = new ElementBuilderOptions
		{
			RootElement = SelectedAction.Name,
			FieldToXmlConversion = FieldToXmlConversion.AttributesAndElements,
			AddChildArrayElement = false
		};

		// Build must come before WriteSchema, which writes the schema set that the builder has
		// filled.
		builder.Build(SelectedAction.OutboundMeta, builderOptions);
		XmlSchemaManager.WriteSchema(builder.Set, filePath);
	}
}
