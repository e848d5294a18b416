/*
 * Turns a parsed Atl script back into Atl source text, one command at a time, by overriding the
 * visit method for each command kind. Every command override appends its statement to the single
 * shared `_builder`, usually ending with ";\n", so the output order is the order in which the
 * visits are made. `GenerateCode` can be called at any point and returns everything appended so
 * far. Missing or unknown parts are written as "$<...>$" markers rather than being dropped. Visits
 * for sub-nodes such as expressions, file info or join keys add nothing, because each command
 * method reads those parts directly.
 */
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine.Parser_Files.Atl.AtlVariable;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Selmerel.Parsers.Atl;

public class AtlCodeGenerator : AtlVisitor
{
	/// <summary>
	/// Holds all generated text. Nothing here clears it, so one instance keeps accumulating
	/// statements across every visit made on it.
	/// </summary>
	private readonly StringBuilder _builder = new StringBuilder();

	/// <param name="script">Script whose commands to generate code for.</param>
	public AtlCodeGenerator(AtlScript script) : base(script)
	{
	}

	/// <returns>Generated Atl code.</returns>
	public string GenerateCode() => _builder.ToString();

	/// <inheritdoc/>
	public override void AddColumn(AtlAddColumn command)
	{
		// Clauses follow a fixed order: name, AT, VALUE, TYPE, HEADER, INTO. `Column` and its
		// `Name` are dereferenced without a check here, so they must be set. For a column Total at
		// index 2 with no other parts, the output is "ADD COLUMN Total AT 2 ;\n".
		_builder.Append($"ADD COLUMN " +
		                command.Column.Name.Value.ExpressionText + " ");

		if (command.Column?.Index != null)
			_builder.Append($"AT " +
			                command.Column.Index.Index.ExpressionText + " ");

		// VALUE is written only when the innermost expression string is non-empty. The text
		// appended is the string form of the `Expression.Expression` object, not that inner
		// string.
		if (!string.IsNullOrEmpty(command.Column?.Expression?.Expression?.Expression))
			_builder.Append($"VALUE " +
			                command.Column.Expression.Expression + " ");

		// The type keyword is the enum member's description from `EnumProcessor`, upper-cased.
		if (command.Column?.DataType != null)
			_builder.Append($"TYPE " +
			                EnumProcessor.GetDescription(command.Column.DataType.Type).ToUpper() + " ");

		if (!string.IsNullOrEmpty(command.Column?.Header?.ExpressionText))
			_builder.Append($"HEADER " +
			                command.Column?.Header.ExpressionText + " ");

		// The destination clause is written last, just before the terminator, so INTO always
		// follows the optional clauses.
		AppendOptionalDestinationDataset(command.DestinationDataset);

		_builder.Append(";\n");
	}

	/// <inheritdoc/>
	public override void SelectColumns(AtlSelectColumns command)
	{
		// Column names are joined with bare commas. For columns A and B into Out, the output is
		// "SELECT COLUMN A,B INTO Out ;\n".
		_builder.Append("SELECT COLUMN ");
		// `Nodes` may be null. In that case nothing is written between the keyword and the
		// destination clause.
		var columns = command.Columns.Nodes
							  ?.Select(node => node.Name.Value.ExpressionText)
							   .ToList();

		if (columns != null)
			_builder.Append(string.Join(',', columns));

		AppendOptionalDestinationDataset(command.DestinationDataset);
		_builder.Append(";\n");
	}

	/// <inheritdoc/>
	public override void SelectColumnsExcept(AtlSelectColumnsExcept command)
	{
		// Same layout as `SelectColumns`, with the EXCEPT keyword inserted after COLUMN.
		_builder.Append("SELECT COLUMN EXCEPT ");
		var columns = command.Columns.Nodes
							  ?.Select(node => node.Name.Value.ExpressionText)
							   .ToList();

		if (columns != null)
			_builder.Append(string.Join(',', columns));

		AppendOptionalDestinationDataset(command.DestinationDataset);

		_builder.Append(";\n");
	}

	/// <inheritdoc/>
	public override void ModifyColumn(AtlModifyColumn command)
	{
		// Unlike `AddColumn`, this writes no INTO clause. Each optional "... TO" clause appears
		// only when its part is present, in the order NAME, HEADER, TYPE, INDEX, VALUE.
		_builder.Append($"MODIFY COLUMN " +
						command.Column.Name.Value.ExpressionText + " ");
		if (!string.IsNullOrEmpty(command.NewColumnName?.Value?.ExpressionText))
			_builder.Append($"NAME TO " +
							command.NewColumnName?.Value?.ExpressionText + " ");

		// The header is appended through the string form of the `Header` object itself, not its
		// `ExpressionText`.
		if (command.Column?.Header != null)
			_builder.Append($"HEADER TO " +
							command.Column.Header + " ");

		if (command.Column?.DataType != null)
		{
			_builder.Append("TYPE TO ");

			// An Unknown data type produces the "$<NewDataType>$" marker in place of a type name,
			// so the statement stays well formed.
			_builder.Append(command.Column.DataType.Type == Selmerel.Core.DataType.Unknown ? 
				                "$<NewDataType>$ " : 
				                $"{EnumProcessor.GetDescription(command.Column.DataType.Type).ToUpper()} ");
		}

		if (command.Column?.Index != null)
			_builder.Append($"INDEX TO " +
							command.Column.Index.Index.ExpressionText + " ");

		if (!string.IsNullOrEmpty(command.Column?.Expression?.GetExpressionText()))
			_builder.Append($"VALUE TO " +
							command.Column.Expression.Expression + " ");

		_builder.Append(";\n");
	}

	/// <inheritdoc/>
	public override void SplitColumn(AtlSplitColumn command)
	{
		// Writes the source column, the separator and the NAMES keyword in one step. For column
		// Full split on "," into First and Last, the result is "SPLIT COLUMN Full ON , NAMES
		// First,Last ;\n" plus any INTO clause.
		_builder.Append($"SPLIT COLUMN " +
						command.SplitColumn.Name.Value.ExpressionText  + " ON "  +
						command.SplitString.ExpressionText +" NAMES ");
		var columns = command.NewColumns.Nodes
							 ?.Select(node => node.Name.Value.ExpressionText)
							  .ToList();

		if (columns != null)
			_builder.Append(string.Join(',', columns));

		AppendOptionalDestinationDataset(command.DestinationDataset);
		_builder.Append(";\n");
	}

	
	/// <inheritdoc/>
	public override void ConcatenateColumns(AtlConcatenateColumns command)
	{
		// The target after INTO here is a column, not a dataset, so
		// `AppendOptionalDestinationDataset` is not used.
		_builder.Append("CONCATENATE COLUMNS ");

		// `Columns` itself may be null here. The null-conditional chain then yields null and no
		// names are written.
		var columns = command.Columns?.Nodes
							 ?.Select(node => node.Name.Value.ExpressionText)
							  .ToList();

		if (columns != null)
			_builder.Append(string.Join<string>(',', columns));

		if (command.DestinationColumn?.Name?.Value != null)
		{
			_builder.Append($" INTO " +
							$"{command.DestinationColumn.Name.Value.ExpressionText} ");
		}

		_builder.Append(";\n");
	}

	/// <inheritdoc/>
	public override void Sort(AtlSort command)
	{
		// Each sort key renders as the column name, one space, the upper-cased description of the
		// matching lexer token, and a trailing space. Any order other than Ascending is treated as
		// descending.
		static string GetSortExpression(AtlSortKey key)
		{
			var sortOrder = key.SortOrder == SortOrder.Ascending
				? EnumProcessor.GetDescription(LexerTokenKind.Ascending)
				: EnumProcessor.GetDescription(LexerTokenKind.Descending);

			return $"{key.Column.Name.Value.ExpressionText} {sortOrder.ToUpper() + " "}";
		}

		_builder.Append("SORT ");

		if (command.IsDistinct) 
			_builder.Append("DISTINCT ");

		_builder.Append("ON ");
		// Because every key string ends in a space, the commas come right after those spaces.
		// `SortKeys.Nodes` is used without null checks, so it must be set. No INTO clause is
		// written for sorting.
		var keys = command.SortKeys.Nodes.Select(GetSortExpression).ToList();

		_builder.Append(string.Join<string>(',', keys));
		_builder.Append(";\n");
	}

	/// <inheritdoc/>
	public override void RemoveCharacters(AtlRemoveCharacters command)
	{
		// Collects the chosen character classes in a fixed order. If no flag is set, the method
		// returns before writing anything, so the script gets no statement at all.
		var config = new List<string>();

		if (command.RemoveAllWhitespaces)
			config.Add("WHITESPACES");

		if (command.RemoveTabsAndLineBreaks)
			config.Add("TABS AND LINE BREAKS");

		if (command.RemoveDuplicateWhitespaces)
			config.Add("DUPLICATE WHITESPACES");

		if (command.RemoveLetters)
			config.Add("LETTERS");

		if (command.RemoveDigits)
			config.Add("DIGITS");

		if (command.RemovePunctuationCharacters)
			config.Add("PUNCTUATIONS");

		// When no characters to remove are given, an empty quoted string '' is written.
		if (command.RemoveSpecifiedCharacters)
			config.Add($"CHARACTERS '{command.CharactersToRemove?.Token ?? string.Empty}'");

		if (config.Count <= 0) 
			return;

		_builder.Append("REMOVE ");
		_builder.Append(string.Join<string>(',', config));

		// The null-conditional Count makes this false when `Columns` or `Nodes` is null. For
		// LETTERS and DIGITS on column A, the output is "REMOVE LETTERS,DIGITS FOR A ;\n".
		if (command.Columns?.Nodes?.Count > 0)
			_builder.Append($" FOR {string.Join<string>(',', command.Columns.Nodes.Select(item => item.Name.Value.ExpressionText))} ");

		_builder.Append(";\n");
	}

	/// <inheritdoc/>
	public override void FindReplace(AtlFindReplace command)
	{
		// Skips the whole statement when either value is null. The quoted text below is the string
		// form of the `FindString` and `ReplaceString` objects, not their `Value`.
		if(command.FindString.Value == null || command.ReplaceString.Value == null)
			return;

		_builder.Append($"FIND '{command.FindString}' REPLACE WITH '{command.ReplaceString}' ");

		if (command.MatchCase)
			_builder.Append("MATCH CASE ");	

		if (command.Columns?.Nodes?.Count > 0)
			_builder.Append($"FOR {string.Join<string>(',', command.Columns.Nodes.Select(item => item.Name.Value.ExpressionText))} ");

		_builder.Append(";\n");
	}
	/// <inheritdoc/>
	public override void TrimSpaces(AtlTrim command)
	{
		// Only the whitespace option is handled. When it is off, no statement is written.
		if (!command.TrimWhitespaces) 
			return;

		_builder.Append("TRIM WHITESPACES");

		if (command.Columns?.Nodes?.Count > 0)
			_builder.Append($" FOR {string.Join<string>(',', command.Columns.Nodes.Select(item => item.Name.Value.ExpressionText))} ");

		_builder.Append(";\n");
	}

	/// <inheritdoc/>
	public override void ChangeCase(AtlChangeCase command)
	{
		_builder.Append("CHANGE CASE TO ");
		// An Unknown case writes the "$<Case>$" marker with a trailing space. A known case writes
		// the enum name upper-cased with no space, which is why the FOR clause starts with its own
		// space.
		_builder.Append(command.AlphaCase == AlphaCase.Unknown ? "$<Case>$ " : 
			command.AlphaCase.ToString().ToUpper());

		if (command.Columns?.Nodes?.Count > 0)
			_builder.Append($" FOR {string.Join<string>(',', command.Columns.Nodes.Select(item => item.Name.Value.ExpressionText))} ");

		_builder.Append(";\n");
	}

	/// <inheritdoc/>
	public override void ReplaceNulls(AtlReplaceNulls command)
	{
		// Collects the two replacement options in a fixed order. If neither is set, nothing is
		// written, as in `RemoveCharacters`.
		var config = new List<string>();

		if (command.ReplaceNullNumericsWithZeros)
			config.Add("NULL NUMERICS WITH ZEROS");

		if (command.ReplaceNullStringsWithBlanks)
			config.Add("NULL STRINGS WITH BLANKS");

		if (config.Count <= 0) 
			return;

		_builder.Append("REPLACE ");
		_builder.Append(string.Join<string>(',', config));

		if (command.Columns?.Nodes?.Count > 0)
			_builder.Append($" FOR {string.Join<string>(',', command.Columns.Nodes.Select(item => item.Name.Value.ExpressionText))} ");

		_builder.Append(";\n");
	}

	/// <inheritdoc/>
	public override void DataQualityRule(AtlDataQualityRule command)
	{
		// Builds "AS expr SEVERITY WARNING|ERROR" followed by an optional quoted MESSAGE and
		// DESCRIPTION. A null rule expression leaves an empty slot after AS.
		static string ValidationRuleString(AtlDataValidationRule rule)
		{
			var orderByString = new StringBuilder($"AS {rule.RuleExpression?.Expression} ");

			orderByString.Append("SEVERITY ");
			orderByString.Append(rule.IsWarning ? "WARNING " : "ERROR ");

			if (rule.ErrorMessage != null) 
				orderByString.Append($"MESSAGE '{rule.ErrorMessage.ExpressionText}' ");	

			if (rule.Description != null)
				orderByString.Append($"DESCRIPTION '{rule.Description.ExpressionText}' ");	

			return orderByString.ToString();
		}

		_builder.Append("VALIDATE ");

		// Only the field-level rule subtype writes a COLUMN clause. Other rule types validate
		// without naming a column.
		if (command is AtlDataQualityRuleField ruleField) 
			_builder.Append($"COLUMN {ruleField.RuleField.Name.Value.ExpressionText} ");

		_builder.Append($"{ValidationRuleString(command.ValidationRule)} ");
		_builder.Append(";\n");
	}

	/// <inheritdoc/>
	public override void Distinct(AtlDistinct command)
	{
		// Column names are joined by commas after the keyword. A null `Nodes` leaves only the
		// keyword and the destination clause.
		_builder.Append("DISTINCT ON  ");
		var columns = command.Columns.Nodes
							 ?.Select(node => node.Name.Value.ExpressionText);

		if (columns != null) 
			_builder.Append(string.Join(',' , columns));

		AppendOptionalDestinationDataset(command.DestinationDataset);
		_builder.Append(";\n");
	}

	/// <inheritdoc/>
	public override void Filter(AtlFilter command)
	{
		// The filter condition is written as its expression text, followed by the optional
		// destination dataset.
		_builder.Append($"FILTER ON {command.FilterExpression.Expression.ExpressionText} ");
		AppendOptionalDestinationDataset(command.DestinationDataset);

		_builder.Append(";\n");
	}

	/// <inheritdoc/>
	public override void Route(AtlRoute command)
	{
		// A default route rule renders as DEFAULT. Any other rule renders its expression text,
		// then INTO and the target dataset name.
		static string RouteRulesString(AtlRouteRule rule)
		{
			var ruleExpression = rule is AtlDefaultRouteRule ? 
				"DEFAULT" : rule.Expression?.GetExpressionText();

			var datasetName = rule.Dataset.Name.Value.ExpressionText;
			return $"{ruleExpression} INTO {datasetName} ";
		}

        // Regular rules are comma-joined, and the default rule is appended right after them with
        // no comma. For rules r1 into A, r2 into B and a default into C: "ROUTE ON r1 INTO A ,r2
        // INTO B DEFAULT INTO C ;\n".
        _builder.Append($"ROUTE ON {string.Join(",", command.Rules.Nodes.Select(RouteRulesString))}");
        _builder.Append(RouteRulesString(command.DefaultRule));
        _builder.Append(";\n");
    }

	/// <inheritdoc/>
	public override void Aggregate(AtlAggregate command)
	{
		// Renders each aggregate as its upper-cased function description with the argument in
		// parentheses. Function None gives the "$<AggregateFunction>$" marker with no trailing
		// space, followed by an optional AS clause naming the destination column.
		static string AggregateFunctionString(AtlAggregateFunctionOnExpression aggregate)
		{
			var orderByString = new StringBuilder();
			var function = aggregate.GetAggregateFunctionDescription().ToUpper();

			if (aggregate.Function != AggregateMapFunctionType.None)
				orderByString.Append($"{function}({aggregate.ArgumentExpression.Expression}) ");
			else
				orderByString.Append("$<AggregateFunction>$");

			if (aggregate.DestinationColumn != null)
				orderByString.Append($"AS {aggregate.DestinationColumn.Name.Value.ExpressionText} ");

			return orderByString.ToString();
		}

		// Aggregates are comma-joined, then the optional destination dataset and the terminator
		// are added.
		_builder.Append($"AGGREGATE {string.Join(",", command.AggregateFunctions.Nodes.Select(AggregateFunctionString))}");
		AppendOptionalDestinationDataset(command.DestinationDataset);
		_builder.Append(";\n");
	}

	/// <inheritdoc/>
	public override void Normalize(AtlNormalize command)
	{
		// Each value holds groups of expressions. Every expression from every group is flattened
		// into one list, so the result is always a single "VALUES (a,b,...) ".
		static string ValuesFunctionString(AtlValue value)
		{
			List<string> expressions = new List<string>();
			foreach (var expr in value.Nodes.Select(expr => expr.Nodes.Select(node => node.Expression.Expression)))
			{
                expressions.AddRange(expr);
			}

			return "VALUES (" + string.Join(',', expressions) + ") ";
		}

		// The opening "COLUMNS(" parenthesis is closed only in the non-null branch below, together
		// with the joined column names.
		_builder.Append($"NORMALIZE ON KEY {command.Key.Name.Value.ExpressionText} COLUMNS(");

		var columns = command.Columns.Nodes
							 ?.Select(node => node.Name.Value.ExpressionText);

		if (columns != null)
			_builder.Append($"{string.Join(',', columns)}) ");

		// Each value block is produced by `ValuesFunctionString`, and the blocks are comma-joined.
		_builder.Append($"{string.Join(",", command.Values.Nodes.Select(ValuesFunctionString))}");

		AppendOptionalDestinationDataset(command.DestinationDataset);
		_builder.Append(";\n");
	}

	/// <inheritdoc/>
	public override void Join(AtlJoin command)
	{
		// This local function captures `command`. It renders each key pair as "left = right" and
		// joins the pairs with " AND ", for example "Id = CustId AND Year = Yr".
		string GetJoinKeys()
		{
			var joinExpressions = new List<string>();

			foreach (var key in command.JoinKeys.Nodes)
			{
				var joinExpression = new StringBuilder();

				joinExpression.Append($"{key.LeftJoinKey.Column.Name.Value.ExpressionText}");
				joinExpression.Append(" = ");
				joinExpression.Append($"{key.RightJoinKey.Column.Name.Value.ExpressionText}");

				joinExpressions.Add(joinExpression.ToString());
			}

			return string.Join(" AND ", joinExpressions);
		}

		// An inner join writes no prefix, so JOIN alone stands for it. Other join types put their
		// upper-cased description in front.
		if (command.JoinType != AtlJoinType.Inner)
		{	
			_builder.Append($"{EnumProcessor.GetDescription(command.JoinType).ToUpper()} ");
		}

		_builder.Append($"JOIN {command.LeftDataset.Name.Value.ExpressionText} WITH {command.RightDataset.Name.Value.ExpressionText} ");

		// The ON clause is written only when at least one key exists, and `JoinKeys` is checked
		// for null before `Nodes` is read.
		if (command.JoinKeys != null && command.JoinKeys.Nodes.Any())
			_builder.Append($"ON {GetJoinKeys()}");

		AppendOptionalDestinationDataset(command.DestinationDataset);
		_builder.Append(";\n");
	}

	/// <inheritdoc/>
	public override void Union(AtlUnion command)
	{
		// Both dataset names come first, then the optional INTO clause and the terminator.
		_builder.Append($"UNION {command.LeftDataset.Name.Value.ExpressionText} " +
					    $"WITH {command.RightDataset.Name.Value.ExpressionText} ");

		AppendOptionalDestinationDataset(command.DestinationDataset);
		_builder.Append(";\n");
	}

	/// <summary>
	/// Generates code of the base properties of a <see cref="AtlDeNormalizeBase"/> command.
	/// </summary>
	private void DeNormalizeBase(AtlDeNormalizeBase command)
	{
		// Writes only the shared key prefix. Callers add their own clauses and then must call
		// `DeNormalizeInputOutputColumns`, which writes the terminator.
		_builder.Append("DENORMALIZE KEY (");
		var keys = command.Keys.Nodes
						  ?.Select(key => key.Name.Value.ExpressionText);

		if (keys != null)
			_builder.Append($"{string.Join(',', keys)}) ");
	}

	/// <inheritdoc/>
	public override void DeNormalizeSequence(AtlDeNormalizeSequence command)
	{
		// The order is key prefix, then the group count, then the input/output columns and
		// terminator.
		DeNormalizeBase(command);
		_builder.Append($"GROUP COUNT = {command.GroupCount} ");
		DeNormalizeInputOutputColumns(command);
	}

	/// <inheritdoc/>
	public override void DeNormalizePivot(AtlDeNormalizePivot command)
	{
		DeNormalizeBase(command);
		_builder.Append($"PIVOT {command.Pivot.Name.Value.ExpressionText} ");
		// Driver values are written through the string form of each value's `Constant`.
		_builder.Append($"DRIVER VALUES( {string.Join(',', command.DriverValues.Nodes.Select(value => value.Constant))}) ");
		DeNormalizeInputOutputColumns(command);
	}

	/// <summary>
	/// Finishes every denormalize statement: INPUT list, optional OUTPUT list, INTO clause, then
	/// ";\n". This makes it the last call in both callers.
	/// </summary>
	private void DeNormalizeInputOutputColumns(AtlDeNormalizeBase command)
	{
		_builder.Append(" INPUT (");
		var inputColumns = command.Columns.Nodes
								   ?.Select(node => node.Name.Value.ExpressionText);

		if (inputColumns != null)
			_builder.Append($"{string.Join(',', inputColumns)}) ");

		if (command.Output != null)
		{
			_builder.Append("OUTPUT ( ");
			var output = command.Output.Nodes.Select(value => value.Constant.ExpressionText);

			_builder.Append($"{string.Join(',', output)})");
		}

		AppendOptionalDestinationDataset(command.DestinationDataset);
		_builder.Append(";\n");
	}

	/// <inheritdoc/>
	public override void ReadFromSharedAction(AtlReadFromSource command)
	{
		// The shared action name is taken from its raw `Token` and put in brackets.
		_builder.Append($"READ SOURCE [{command.SharedAction.Name.Value.Token}] ");

		// The embedded query text comes from a separate `AqlCodeGenerator`, built with null, which
		// generates only that query.
		if (command.SelectQuery?.Query != null)
			_builder.Append(new AqlCodeGenerator(null).Generate(command.SelectQuery.Query));

		// Each parameter is written as " [name] @\"value\"", using the raw tokens of both the name
		// and the value.
		command.Parameters.ForEach(parameter => _builder.Append($" [{parameter.Name.Expression.Token}] @\"{parameter.Value.Expression.Token}\" "));

		AppendOptionalDestinationDataset(command.DestinationDataset);
		// This statement ends with ";" and no newline, so whatever comes next follows on the same
		// line.
		_builder.Append(";");
	}


	/// <inheritdoc/>
	public override void ReadFromTable(AtlReadFromTable command)
	{
		// Schema and table name are each put in brackets, as in "[dbo].[Orders]".
		_builder.Append($"READ CONNECTION {command.Connection.Name.Value.ExpressionText} TABLE [{command.Table.Schema.ExpressionText}].[{command.Table.Name.ExpressionText}]");
		AppendOptionalDestinationDataset(command.DestinationDataset);
		_builder.Append(";\n");
	}

	/// <inheritdoc/>
	public override void DatasetColumnKey(AtlDatasetColumnKey command)
	{ }

	/// <inheritdoc/>
	public override void ReadFromQuery(AtlReadFromQuery command)
	{
		// The query type keyword is its description, upper-cased, and it sits right after the
		// connection name.
		_builder.Append($"READ CONNECTION " +
		                $"{command.Connection.Name.Value.ExpressionText} " +
		                $"{EnumProcessor.GetDescription(command.Query.QueryType).ToUpper()} ");

		// SQL and AQL queries get their generated text, or a marker when the statement or query is
		// null. Any other query type gets nothing after the type keyword.
		switch (command.Query)
		{
			case AtlSqlQuery sqlQuery:
				_builder.Append(sqlQuery.SqlStatement == null ?
								"$<SqlQuery>$ " :
								command.Query.GetGeneratedQueryString() + " ");
				break;
			case AtlAqlQuery aqlQuery:
				_builder.Append(aqlQuery.Query == null ?
								"$<AqlQuery>$ " :
								command.Query.GetGeneratedQueryString() + " ");
				break;
		}

		AppendOptionalDestinationDataset(command.DestinationDataset);
		_builder.Append(";\n");
	}

	/// <inheritdoc/>
	public override void WriteToExcel(AtlWriteToExcel command)
	{
		// The file path is written as an @-prefixed quoted string. No INTO clause is written for
		// file output.
		_builder.Append($"WRITE EXCEL " +
        				$"@'{command.FileInfo.FilePath.Path.ExpressionText}' ");

		// APPEND appears only when the path is a destination path with `IsAppend` set.
		if (command.FileInfo.FilePath is AtlDestinationFilePath { IsAppend: true })
			_builder.Append($"APPEND ");

		// Worksheet and start address are quoted through the string form of their objects, and
		// each is written only when its `ExpressionText` is non-empty.
		if (command.FileInfo is AtlExcelFileInfo excelFileInfo)
		{
			if (!string.IsNullOrEmpty(excelFileInfo.Worksheet?.ExpressionText))
				_builder.Append($"WORKSHEET " +
								$"'{excelFileInfo.Worksheet}' ");

			if(!string.IsNullOrEmpty(excelFileInfo.StartAddress?.ExpressionText))
				_builder.Append($"START ADDRESS " +
								$"'{excelFileInfo.StartAddress}' ");
		}

		_builder.Append(";\n");
	}

	/// <inheritdoc/>
	public override void WriteToDelimited(AtlWriteToDelimited command)
	{
		_builder.Append($"WRITE DELIMITED " +
						$"@'{command.FileInfo.FilePath.Path.ExpressionText}' ");

		if (command.FileInfo.FilePath is AtlDestinationFilePath { IsAppend: true }) 
			_builder.Append($"APPEND ");

		// DELIMITERS is written whenever `FileDelimiters` exists, even if both the row and column
		// delimiters are null. The terminator here is "; \n".
		if (command.FileInfo is AtlDelimitedFileInfo { FileDelimiters: { } } delimitedFileInfo)
		{
			_builder.Append("DELIMITERS ");

			if (delimitedFileInfo.FileDelimiters.RowDelimiter != null) 
				_builder.Append($"ROW '{delimitedFileInfo.FileDelimiters.RowDelimiter.ExpressionText}' ");

			if (delimitedFileInfo.FileDelimiters.ColumnDelimiter != null) 
				_builder.Append($"COLUMN '{delimitedFileInfo.FileDelimiters.ColumnDelimiter.ExpressionText}' ");
		}
        
		_builder.Append("; \n");
	}

	/// <inheritdoc/>
	public override void WriteToRecordLevelLog(AtlWriteToRecordLevelLog command)
	{
		_builder.Append($"WRITE LOG @'{command.FileInfo.FilePath.Path.ExpressionText}' ");

		if (command.FileInfo is AtlRecordLevelLogFileInfo recordLevelLogFileInfo)
		{
			// LIMIT is written whenever the log file info matches, and a null limit leaves an
			// empty value. GENERATE NEW is written with no trailing space before the terminator.
			_builder.Append($"TYPE {EnumProcessor.GetDescription(recordLevelLogFileInfo.RecordLogType).ToUpper()} ");
			_builder.Append($"LIMIT {recordLevelLogFileInfo.Limit?.ExpressionText} ");
			if (recordLevelLogFileInfo.GenerateNewFile) 
				_builder.Append("GENERATE NEW");
		}

		_builder.Append("; \n");
	}

	/// <inheritdoc/>
	public override void MoveColumn(AtlMoveColumn command)
	{
		_builder.Append("MOVE COLUMN ");

		// Each moved column renders as "name move-text", and the entries are comma-joined, for
		// example "MOVE COLUMN A TO START,B AFTER C;\n".
		var moveIndexKeys = command.MoveIndexes.Nodes.Select(node => node.Column.Name.Text + " " + GetMoveTypeText(node)).ToList();

		_builder.Append(string.Join<string>(',', moveIndexKeys));
		_builder.Append(";\n");
	}

	/// <summary>
	/// Maps each move subtype to its clause. A missing left or right displacement gives the
	/// "$&lt;Displacement&gt;$" marker. A subtype not listed gives "Invalid". For `AtlMoveToLeft`
	/// with a displacement of 2, the result is "TO LEFT BY 2".
	/// </summary>
	internal static string GetMoveTypeText(AtlMoveKeyBase moveType) =>
		moveType switch
		{
			AtlMoveToStart                 => "TO START",
			AtlMoveToEnd                   => "TO END",
			AtlMoveToLeft moveToLeft       => $"TO LEFT BY {moveToLeft.Displacement?.Value ?? "$<Displacement>$"}",
			AtlMoveToRight moveToRight     => $"TO RIGHT BY {moveToRight.Displacement?.Value ?? "$<Displacement>$"}",
			AtlMoveBeforeColumn beforeCol  => $"BEFORE {beforeCol.DestinationColumn.Name.Text}",
			AtlMoveAfterColumn afterColumn => $"AFTER {afterColumn.DestinationColumn.Name.Text}",
			_                              => "Invalid"
		};

	/// <inheritdoc/>
	public override void LookUp(AtlLookUp command)
	{
		// The lookup name is reached with null-conditional steps, so a missing lookup leaves an
		// empty slot before ON.
		_builder.Append($"LOOKUP FROM {command.LookUp?.Name?.Value.ExpressionText} ON ");
		// Lookup columns are appended through the string form of `Name.Value`, not its
		// `ExpressionText`.
		var columns = command.LookUpColumns?.Nodes
							 ?.Select(item => item.Name.Value);

		if (columns != null) 
			_builder.Append(string.Join(',', columns));

		if (command.DestinationColumn != null)
			_builder.Append($" AS {command.DestinationColumn.Name.Value.ExpressionText} ");

		AppendOptionalDestinationDataset(command.DestinationDataset);
		_builder.Append(";\n");
	}

	/// <inheritdoc/>
	public override void UseDataset(AtlUseDataset command)
	{
		// Always one fixed form: the dataset name followed by the terminator.
		_builder.Append($"USE DATASET {command.Dataset.Name.Value.ExpressionText} ");
		_builder.Append(";\n");
	}

	/// <inheritdoc/>
	public override void SetVariable(AtlVariable command)
	{
		// The direction is the upper-cased enum description. TYPE uses the `DataType` object's
		// string form, and VALUE uses `Value.Value`.
		_builder.Append($"DECLARE {EnumProcessor.GetDescription(command.Direction).ToUpper()} VARIABLE {command.Name.Text} ");

		if (command.DataType != null)
			_builder.Append($"TYPE {command.DataType} ");

		if (command.Value != null)
			_builder.Append($"VALUE {command.Value.Value} ");

		_builder.Append(";\n");
	}

	/// <inheritdoc/>
	public override void SetColumns(AtlSetColumns command)
	{ }

	/// <inheritdoc/>
	public override void ApplyToAll(AtlApplyExpToAll command)
	{
		// With no expression there is nothing to compute, so no statement is written.
		if (command.ApplyExpression.Expression.Expression == null)
			return;

		_builder.Append($"COMPUTE ALL AS {command.ApplyExpression.Expression.Expression}");
		_builder.Append(";\n");
	}

	/// <summary>
	/// Writes " INTO name " unless the destination is the default dataset or has no name. The
	/// leading space lets it follow any earlier clause.
	/// </summary>
	private void AppendOptionalDestinationDataset(AtlDestinationDataset destinationDataset)
	{
		if (destinationDataset is AtlDefaultDestinationDataset || destinationDataset?.Name?.Value == null)
			return;

		_builder.Append($" INTO {destinationDataset.Name.Value.ExpressionText} ");
	}

    /// <summary>
    /// These node visits add nothing to the output, because the command methods above read such
    /// parts directly from their own command.
    /// </summary>
    public override void SourceDataset(AtlSourceDatasetName command)
	{ }

	public override void DestinationDatasetName(AtlDestinationDatasetName command)
	{ }

	public override void DestinationDefaultDataset(AtlDefaultDestinationDataset command)
	{ }

	public override void Expression(AtlExpression command)
	{ }

	public override void FileInfo(AtlFileInfo command)
	{ }

	public override void SourceColumnName(AtlSourceColumnName command)
	{ }

	public override void DestinationColumnName(AtlDestinationColumnName command)
	{ }

	public override void JoinKey(AtlJoinKey command)
	{ }

	public override void Index(AtlIndex command)
	{ }

	public override void DataType(AtlDataType atlDataType)
	{ }

	public override void SharedActionName(AtlSharedActionName command)
	{ }

	public override void SharedConnectionName(AtlSharedConnectionName command)
	{ }

	public override void TableInfo(AtlTableInfo command)
	{ }

	public override void CleanseData(AtlCleanseData command)
	{ }
}
