/*
 * ReportFieldDescriptor fully specifies a report field's type, size and position with non-nullable
 * values. ReportFieldCreateDescriptor carries only the name, value or values, and preceding
 * string.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataContracts
{
	public record ReportFieldDescriptor
	{
		public string Name { get; set; }
		public DataType DataType { get; set; }
		public FieldPositionType PositionType { get; set; }
		public string PrecedingString { get; set; }
		public long Length { get; set; }
		public int Height { get; set; }
		public int StartLine { get; set; }
		public int StartColumn { get; set; }
	}

	/// <summary>
	/// This is a class rather than a record, so two instances compare by reference, not by their
	/// property values.
	/// </summary>
	public class ReportFieldCreateDescriptor
	{
		public string Name { get; set; }
		public string Value { get; set; }
		public string[] Values { get; set; }
		public string PrecedingString { get; set; }
	}
}
