using System.Collections.Generic;
using System.Linq;

using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Delimited output table whose fields map back to report fields by source path.
	/// </summary>
	public class UdExportTableLayout : BaseLayout
	{
		/// <summary>
		/// Hides the base FilePath with a FilePath-typed property.
		/// </summary>
		public new FilePath FilePath { get; set; }

		public UdExportOutputType OutputType { get; set; }

        public UdExportLayoutType ExportLayoutType { get; set; }

        public override RecordType RecordType => RecordType.Delimited;

		public override BaseLayout CreateLayout()
		{
			return new UdExportTableLayout();
		}

		public override BaseField CreateField()
		{
			return new UdExportField();
		}
		
		/// <summary>
		/// One path per field in field order; a field without a source gives a null entry.
		/// </summary>
		public List<string> GetSourceFieldPaths()
		{
			return Fields.Cast<BaseField>().Select(field => field.SourceFieldPath).ToList();
		}
	}

	public class UdExportField : FileField
	{
		public UdExportField() { }

		/// <summary>
		/// Copies the report field and records the path it is exported from.
		/// </summary>
		public UdExportField(string path, ReportLayoutField field) : base(field)
		{
			SourceFieldPath = path;
		}

		public AggregateMapFunctionType AggregateFunction { get; set; }
	}

	/// <summary>
	/// Class for generating a collection of <see cref="UdExportTableLayout"/>
	/// </summary>
	public class UdExportTableLayoutList : NamedObjectList<UdExportTableLayout>
	{
		public UdExportTableLayoutList()
		{
		}
	}

	/// <summary>
	/// Class for generating a collection of <see cref="FlowDocumentItemAction"/> called UdExportDocument
	/// </summary>
	public class UdExportDocumentList : NamedObjectList<FlowDocumentItemAction>
	{
		public UdExportDocumentList()
		{
		}
	}

	/// <summary>
	/// Class for generating a collection of <see cref="DataprepDocument"/>
	/// </summary>
	public class UdDocumentQueryList : NamedObjectList<DataprepDocument>
	{
		public UdDocumentQueryList()
		{
		}
	}

	/// <summary>
	/// Class for generating a collection of <see cref="OlapReport"/>
	/// </summary>
	public class OlapReportList : NamedObjectList<OlapReport>
	{
		public OlapReportList()
		{
		}
	}
}
