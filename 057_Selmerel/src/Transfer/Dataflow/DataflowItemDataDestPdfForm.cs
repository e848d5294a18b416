/*
 * Defines a destination that fills a PDF form for each record. BuildLayout takes the fields from
 * the template file at FilePath and adds a $FilePath variable field at the front. PdfFormWriter
 * reads that field from each record to choose the output file, using the item's FilePath as the
 * template.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using System.Xml.Serialization;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer.Dataflow
{
	[FlowTemplateName("PdfFormDestination")]
	public class DataflowItemDataDestPdfForm : DataflowItemDataDestinationFile, IPdfFormItemData, IHasVirtualModelEntityType
	{
		/// <summary>
		/// Name of the variable field holding each record's output path; BuildLayout and
		/// PdfFormWriter both depend on it.
		/// </summary>
		public const string FilePathFieldName = "$FilePath";

		public FilePath FilePathResolved { get; set; } = new FilePath();
		public EncryptedString OwnerPassword { get; set; } = new EncryptedString();

		public DataflowItemDataDestPdfForm()
		{
			Layout = new RecordLayout();
		}

		public override IEnumerable<FilePath> FilePaths
		{
			get
			{
				return base.FilePaths.Concat(new[] { FilePathResolved });
			}
		}

		public override FieldPropertyTypes[] SupportedFieldProperties
		{
			get
			{
				return new[] {
					FieldPropertyTypes.Name,
					FieldPropertyTypes.DataType,
					FieldPropertyTypes.Description
				};
			}
		}

		public DataModelVirtualEntityType EntityType => DataModelVirtualEntityType.PDF;

		public override string FilePath
		{
			get
			{
				return FilePathResolved.UncPath;
			}
			set
			{
				FilePathResolved.SetPath(value);
			}
		}

		public bool UseUtf8Encoding { get; set; }

		public override IProcessor CreateProcessor(DataflowRuntimeContext context)
		{
			return new PdfFormWriter(this);
		}

		public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
		{
			var builder = new PdfFormLayoutBuilder(this, FilePath);
			Layout = (RecordLayout)builder.Build(context);

			var filePathField = new RecordField
			{
				Name = FilePathFieldName,
				DataType = DataType.String,
				IsVariable = true
			};

			// The field is inserted only when the built layout lacks it, so rebuilding never
			// duplicates it. Index 0 makes it the first field.
			if (!Layout.Fields.Contains(filePathField.Name))
			{
				Layout.Fields.Insert(0, filePathField);
			}
		}
	}

	internal class PdfFormWriter : BaseWriter
	{
		private readonly DataflowItemDataDestPdfForm ItemData;

		public PdfFormWriter(DataflowItemDataDestPdfForm dest) : base(dest.Layout.WriterOptions)
		{
			ItemData = dest;
		}

		/// <summary>
		/// A record with a null or blank output path gets an error message and is skipped; no form
		/// is filled for it.
		/// </summary>
		protected override void Write(RecordObject record)
		{
			// A new field processor is created for every record.
			var pdfProcessor = new PdfFormFieldProcessor(ItemData);
			var filePath = (string)record.GetValue(DataflowItemDataDestPdfForm.FilePathFieldName);
			if (string.IsNullOrWhiteSpace(filePath))
			{
				record.Messages.Add(Localizable.Messages.FilePathCannotBeNull.Text, LogMessageType.Error);
				return;
			}

			pdfProcessor.FillForm(ItemData.FilePath, filePath, record);
		}

		/// <summary>
		/// Open only marks the writer open; no file is touched until a record is written.
		/// </summary>
		public override void Open()
		{
			_IsOpen = true;
		}
	}
}
