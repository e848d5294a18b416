/*
 * Describes one field edit. OperationType selects the edit, and the other members mirror
 * ReportFieldDescriptor's positional values but are nullable, so a request can leave unset
 * whatever that edit does not need.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataContracts
{
	public record FieldEditOperationDescriptor
	{
		public FieldEditOperationType OperationType { get; set; }
		public string NewName { get; set; }
		public DataType? DataType { get; set; }
		public string Value { get; set; }
		public string[] Values { get; set; }
		public int? StartLine { get; set; }
		public int? StartColumn { get; set; }
		public FieldPositionType? PositionType { get; set; }
		public string PrecedingString { get; set; }
		public long? Length { get; set; }
		public int? Height { get; set; }
	}
}
