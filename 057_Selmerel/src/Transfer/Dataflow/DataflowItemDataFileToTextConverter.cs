/*
 * Configures a file reader step that exposes file contents through a single string field named
 * Text. The extraction settings are kept in ReportOptions. The parameterizable properties are thin
 * wrappers: FilePath goes to FilePathResolved, and the others map to ReportOptions and its PDF
 * options. CreateFileReader hands the current path to a FileToTextConverter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	[FlowTemplateName("FileReader")]
	[XmlRoot("DataflowItemDataFileReader")]
	public class DataflowItemDataFileToTextConverter : DataflowItemDataSourceFile
	{
		/// <summary>
		/// Name of the only field the constructor puts in the layout.
		/// </summary>
		private const string Text = "Text";

		public ReportOptions ReportOptions { get; set; }

		public FilePath FilePathResolved { get; set; } = new FilePath();

		public DataflowItemDataFileToTextConverter()
		{
			// Must be non-null before any wrapper property is used, since each of them
			// dereferences it.
			ReportOptions = new ReportOptions();
			Layout = new RecordLayout();
			Layout.AddField(new RecordField(Text, DataType.String));
		}

		/// <summary>
		/// Refresh is disabled, and the first row is never read as headers.
		/// </summary>
		public override bool RefreshEnabled => false;
		public override bool FirstRowContainsHeaders => false;

		public override IEnumerable<FilePath> FilePaths
		{
			get
			{
				return base.FilePaths.Concat(new[] { FilePathResolved });
			}
		}

		public override bool IsActionRoleAllowed(FlowActionRole role)
		{
			return role is FlowActionRole.Normal or FlowActionRole.Transformation;
		}

		protected override IProcessor CreateFileReader(DataflowRuntimeContext context)
		{
			return new FileToTextConverter(this, FilePath, context);
		}

		[Parameterize(33)]
		public override string FilePath
		{
			get { return FilePathResolved.UncPath; }
			set { FilePathResolved.SetPath(value); }
		}

		[Parameterize(40)]
		public string Worksheet
		{
			get { return ReportOptions.ExcelWorksheet; }
			set { ReportOptions.ExcelWorksheet = value; }
		}

		[Parameterize(47)]
		public string FieldDelimiter
		{
			get { return ReportOptions.FieldDelimiter; }
			set { ReportOptions.FieldDelimiter = value; }
		}

		[Parameterize(54)]
		public string RecordDelimiter
		{
			get { return ReportOptions.RecordDelimiter; }
			set { ReportOptions.RecordDelimiter = value; }
		}

		[Parameterize(61)]
		public string PageFilter
		{
			// Reads and writes the nested PdfOptions, so it also needs ReportOptions.PdfOptions to
			// be set.
			get { return ReportOptions.PdfOptions.PagesFilter; }
			set { ReportOptions.PdfOptions.PagesFilter = value; }
		}

		[Parameterize(68)]
		public bool UseOCR
		{
			get
			{
				return ReportOptions.PdfOptions.NeedsOCR;
			}
			set
			{
				ReportOptions.PdfOptions.NeedsOCR = value;
			}
		}
	}
}
