namespace Selmerel.Parser;

/// <summary>
/// Describes AtlToken Description
/// </summary>
public enum AtlTokenDescription
{
	/// <summary>
	/// Keyword token desc
	/// </summary>
	Keyword,

	/// <summary>
	/// Compound Keyword token desc
	/// </summary>
	CompoundKeyword,

	/// <summary>
	/// Aggregate Function token desc
	/// </summary>
	AggregateFunction,

	/// <summary>
	/// Move Column token desc
	/// </summary>
	MoveColumn,

	/// <summary>
	/// AQLQuery token desc
	/// </summary>
	AQLQuery,

	/// <summary>
	/// New Dataset token desc
	/// </summary>
	NewDatasetName,

	/// <summary>
	/// New Column token desc
	/// </summary>
	NewColumnName,

	/// <summary>
	/// New Variable token desc
	/// </summary>
	NewVariableName,

	/// <summary>
	/// Table Name token desc
	/// </summary>
	TableName,

	/// <summary>
	/// Table Schema token desc
	/// </summary>
	TableSchema,

	/// <summary>
	/// Column token desc
	/// </summary>
	ColumnHeader,

	/// <summary>
	/// Select Fields token desc
	/// </summary>
	SelectFields,

	/// <summary>
	/// Source Dataset token desc
	/// </summary>
	SourceDatasetName,

	/// <summary>
	/// Source Column token desc
	/// </summary>
	SourceColumnName,

	/// <summary>
	/// Source Variable token desc
	/// </summary>
	SourceVariableName,

	/// <summary>
	/// Shared Connections token desc
	/// </summary>
	SharedConnectionName,

	/// <summary>
	/// Shared Actions token desc
	/// </summary>
	SharedActionName,

	/// <summary>
	/// Shared LookUp token desc
	/// </summary>
	SharedLookUpName,

	/// <summary>
	/// Report Model token desc
	/// </summary>
	ReportModel,

	/// <summary>
	/// Column Dataset token desc
	/// </summary>
	ColumnDataset,

	/// <summary>
	/// Action Parameter Name token desc
	/// </summary>
	ActionParameterName,

	/// <summary>
	/// File Path token desc
	/// </summary>
	FilePath,

	/// <summary>
	/// Worksheet token desc
	/// </summary>
	Worksheet,

	/// <summary>
	/// Split String token desc
	/// </summary>
	SplitString,

	/// <summary>
	/// Sql Query token desc
	/// </summary>
	SqlQuery,

	/// <summary>
	/// Find String token desc
	/// </summary>
	FindString,

	/// <summary>
	/// Action Parameter Value token desc
	/// </summary>
	ActionParameterValue,

	/// <summary>
	/// Replace With String token desc
	/// </summary>
	ReplaceWithString,

	/// <summary>
	/// Start Address token desc
	/// </summary>
	StartAddress,

	/// <summary>
	/// Concatenate Delimiter token desc
	/// </summary>
	ConcatenateDelimiter,

	/// <summary>
	/// Row Delimiter token desc
	/// </summary>
	RowDelimiter,

	/// <summary>
	/// Column Delimiter token desc
	/// </summary>
	ColumnDelimiter,

	/// <summary>
	/// Characters To Remove token desc
	/// </summary>
	CharactersToRemove,

	/// <summary>
	/// Variable Message token desc
	/// </summary>
	Message,

	/// <summary>
	/// Validation Description token desc
	/// </summary>
	Description,

	/// <summary>
	/// Variable value token desc
	/// </summary>
	VariableValue,

	/// <summary>
	/// Index token desc
	/// </summary>
	Index,

	/// <summary>
	/// Length token desc
	/// </summary>
	Length,

	/// <summary>
	/// Displacement token desc
	/// </summary>
	Displacement,

	/// <summary>
	/// Group Count token desc
	/// </summary>
	GroupCount,

	/// <summary>
	/// Output Column token desc
	/// </summary>
	OutputColumn,

	/// <summary>
	/// Custom Delimiter token desc
	/// </summary>
	CustomDelimiter,

	/// <summary>
	/// Expression token desc
	/// </summary>
	Expression,

	/// <summary>
	/// Record Limit token desc
	/// </summary>
	RecordLimit,

	/// <summary>
	/// Record Log Type token desc
	/// </summary>
	RecordLogType
}
