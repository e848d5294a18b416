/*
 * Validates each ATL script command during a dataflow build and turns every failed check into an
 * AtlException that carries the offending text range and a localized message. AtlTypeChecker hooks
 * into the per-command callbacks of AtlDataflowBuilder and reads the builder's evolving state:
 * CurrentLayout, CurrentDataset, DatasetList, the shared actions and the interpreter. Most
 * overrides run their checks first and then call the base method, so the layout changes only after
 * the command is accepted. SelectColumnsExcept is the exception: it checks the layout the base
 * produced. Several methods also rewrite the command they check, such as unique default names,
 * move indexes and inferred data types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Data_Model.Flow_Generators;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.Parsers.Aql;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine.Atl;
using Selmerel.RulesEngine;
using static Selmerel.Localization.Localizable;
using AtlScript = Selmerel.Parsers.Atl.AtlScript;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Each check either returns quietly or throws. The first failed check ends the command, so
	/// only one error is reported per command.
	/// </summary>
	public class AtlTypeChecker : AtlDataflowBuilder, IAtlTypeChecker
	{
		public AtlTypeChecker(AtlScript script) : base(script) { }

		/// <summary>
		/// A null Query means the parser found no AQL query. Nothing is built here.
		/// </summary>
		public override void AqlQuery(AtlAqlQuery command)
		{
			if (command.Query == null)
			{
				throw new AtlException(CurrentCommandTextRange, Messages.AqlQueryNotFound.Text);
			}
		}

		public override void SqlQuery(AtlSqlQuery command)
		{
			// Both a missing statement node and a computed value that is null or blank count as
			// "not found". When the node itself is null, the exception carries a null text range.
			if (command.SqlStatement == null ||
				String.IsNullOrWhiteSpace(command.SqlStatement.ComputedValue?.ToString()))
			{
				throw new AtlException(command.SqlStatement?.TextRange, Messages.SqlQueryNotFound.Text);
			}

			// Only reached with a non-empty statement. Scripts holding several SQL statements are
			// rejected.
			if (!command.IsExactlyOneSqlStatement())
			{
				throw new AtlException(command.SqlStatement.TextRange, Messages.SingleSqlSupported.Text);
			}
		}

		public override void SourceFilePath(AtlFilePath command)
		{
			var path = command.Path.ComputedValue?.ToString();

			// RaiseFilePathException always throws, so the existence check below only runs for a
			// non-blank path.
			if (String.IsNullOrWhiteSpace(path))
			{
				RaiseFilePathException(command, Messages.EmptyFilePath.Text);
			}

			// Existence is tested against the file system at check time, using the computed path
			// value.
			if (!File.Exists(path))
			{
				RaiseFilePathException(command, string.Format(Messages.FileDoesNotExistAtPath.Text, path));
			}
		}

		/// <summary>
		/// Unlike SourceFilePath, this only rejects a blank path and never checks whether the file
		/// exists.
		/// </summary>
		public void DestinationFilePath(AtlFilePath command)
		{
			if (String.IsNullOrWhiteSpace(command.Path.ComputedValue?.ToString()))
			{
				RaiseFilePathException(command, Messages.EmptyFilePath.Text);
			}
		}

		/// <summary>
		/// Never returns. Callers rely on this, because no code after their call handles the failed
		/// case.
		/// </summary>
		private static void RaiseFilePathException(AtlFilePath filePath, string msg)
		{
			throw new AtlException(filePath.Path.TextRange, msg);
		}

		public override void FileInfo(AtlFileInfo command)
		{
			var extension = command.FilePath.ComputedValue?.ToString().GetFileTypeStr();
			// The result is nullable. Null means the file type could not be judged and is
			// accepted, so only an explicit false throws.
			var isValidFileType = command.IsValidFileType();

			if (isValidFileType.HasValue && !isValidFileType.Value)
			{
				// FilePath is wrapped in an AtlFilePath only so the shared helper can take its
				// text range from Path.
				RaiseFilePathException(
					new AtlFilePath(command.FilePath),
					string.Format(Messages.FileExtensionNotSupported.Text, extension, command.FileTypeGroup.Description
				));
			}
		}

		public void SharedConnectionName(AeIdentifier command)
		{
			if (!SharedConnectionExists(command.Token))
			{
				throw new AtlException(
					command.TextRange,
					string.Format(Messages.SharedConnectionNotFound.Text, command.Token
				));
			}
		}

		public void SharedLookUpName(AeIdentifier command)
		{
			if (!SharedLookUpExists(command.Token))
			{
				throw new AtlException(
					command.TextRange,
					string.Format(Messages.SharedLookUpNotFound.Text, command.Token
				));
			}

			// The lookup must be detached. Item data that is a DataflowItemDataLookupMapBase with
			// IsDetached false raises SharedLookUpDetached. Item data of any other type passes.
			if (GetSharedLookUp(command).ItemData is DataflowItemDataLookupMapBase itemData && !itemData.IsDetached)
			{
				throw new AtlException(
					command.TextRange,
					string.Format(Messages.SharedLookUpDetached.Text, command.Token
				));
			}
		}

		public override void TableInfo(AtlTableInfo command)
		{
			// Both callers invoke this only after finding the expression null. The range therefore
			// falls back to the current command's range, and the message's expression argument is
			// null.
			void RaiseInvalidTableInfoException(AeExpression expr, string field)
			{
				throw new AtlException(expr?.TextRange ?? CurrentCommandTextRange, string.Format(
					Messages.InvalidTable.Text,
					field,
					expr?.Expression
				));
			}

			if (command.Name == null)
			{
				RaiseInvalidTableInfoException(command.Name, nameof(command.Name));
			}

			if (command.Schema == null)
			{
				RaiseInvalidTableInfoException(command.Schema, nameof(command.Schema));
			}
		}

		public override void DataType(AtlDataType atlDataType)
		{
			// Thrown without a text range, so the error is not tied to a place in the script.
			if (atlDataType.Type == Selmerel.Core.DataType.Unknown)
			{
				throw new AtlException(String.Format(Messages.InvalidDataType.Text, atlDataType.Type));
			}
		}

		public override void Index(AtlIndex command)
		{
			var index = Convert.ToInt32(command.Index.Value);
			
			// Accepts 0 through Fields.Count inclusive. With 3 fields, 3 passes and 4 fails. When
			// there is no layout, the lifted comparison with null is false, so only negative
			// indexes fail.
			if (index < 0 || index > CurrentLayout?.Fields?.Count)
			{
				throw new AtlException(command.Index.TextRange, string.Format(Messages.InvalidIndex.Text, command.Index.Value));
			}
		}
		
		public override void Expression(AtlExpression command)
        {
            BaseLayout currentLayout = CurrentLayout;
            bool isReadCommand = CurrentCommand is AtlRead;

            // Read commands may compile expressions before any layout exists. Every other command
            // needs one.
            if (!isReadCommand && currentLayout == null)
            {
                RaiseLayoutUndefinedException();
                return;
            }

			try
			{
				// Skipped entirely when no interpreter is set. Compile errors are rethrown at the
				// expression's own range.
				Interpreter?.Compile(command.Expression.Expression, isReadCommand);
			}
			catch (LangException e)
			{
                throw new AtlException(command.Expression.TextRange, e.Message);
            }
        }
		
		private bool IsColumnInDataset(string columnName, string datasetName = null)
		{
			// A named dataset is looked up by name. Without a name, the current layout is used. A
			// null layout makes every column count as absent.
			var layout = datasetName != null
				? GetDatasetLayout(datasetName)
				: CurrentLayout;

			return layout != null && layout.Fields.Contains(columnName);
		}

		public override void SelectedColumns(AtlSelectedColumns command)
		{
			// GroupBy uses the default string comparer, so names differing only in case are not
			// duplicates. For columns a, b, a, the group "a" has two entries.
			IGrouping<string, AtlColumn> firstDuplicateColumn = command.Nodes?
				.GroupBy(item => item.Name.Token)
				.FirstOrDefault(item => item.Count() > 1);

			void RaiseDuplicateColumnException()
			{
				// ElementAt(1) is the second occurrence, so the error points at the repeated name,
				// not the first one.
				var columnIdentifier = firstDuplicateColumn.ElementAt(1).Name;
				throw new AtlException(columnIdentifier.TextRange, string.Format(Messages.DuplicateColumn.Text, columnIdentifier.Token));
			}

			if (firstDuplicateColumn != null)
			{
				RaiseDuplicateColumnException();
			}
		}
		
		/// <summary>
		/// Same duplicate rule as SelectedColumns, applied to dataset identifiers. A null sequence
		/// passes.
		/// </summary>
		public void SelectedDatasets(IEnumerable<AeIdentifier> command)
		{
			IGrouping<string, AeIdentifier> firstDuplicateDataset = command?
				.GroupBy(item => item.Token)
				.FirstOrDefault(item => item.Count() > 1);

			void RaiseDuplicateColumnException()
			{
				var identifier = firstDuplicateDataset.ElementAt(1);
				throw new AtlException(identifier.TextRange, string.Format(Messages.DuplicateDataset.Text, identifier.Token));
			}

			if (firstDuplicateDataset != null)
			{
				RaiseDuplicateColumnException();
			}
		}
		
		private void RaiseColumnExistInDatasetException(AtlColumn column)
		{
			// With no current dataset there is no name to report, so DatasetNotFound is raised
			// instead. Both overloads always throw.
			if (CurrentDataset == null)
			{
				throw new AtlException(column.Name.TextRange, Messages.DatasetNotFound.Text);
			}

			throw new AtlException(
				column.Name.TextRange,
				string.Format(Messages.ColumnExistInDataset.Text, column.Name.Token, CurrentDataset.Name)
			);
		}

		private void RaiseColumnExistInDatasetException(AtlConstant command)
		{
			if (CurrentDataset == null)
			{
				throw new AtlException(command.Constant.TextRange, Messages.DatasetNotFound.Text);
			}

			throw new AtlException(
				command.Constant.TextRange,
				string.Format(Messages.ColumnExistInDataset.Text, command.Constant.Token, CurrentDataset.Name)
			);
		}

		public void SourceColumnName(AeIdentifier command)
		{
			// Quotes the current dataset's name when one is known. Otherwise it uses the localized
			// phrase for the current layout.
			string GetErrorDescription() => CurrentDataset?.Name != null ? "'" + CurrentDataset.Name + "'" : Strings.CurrentLayout;

			if (!IsColumnInDataset(command.Token))
			{
				throw new AtlException(
					command.TextRange,
					string.Format(Messages.ColumnDoesNotExistInDataset.Text,
						command.Token,
						GetErrorDescription()
				));
			}
		}

		/// <summary>
		/// Never rejects a name clash. It replaces the token with a name GetUniqueName makes unique
		/// within the current layout.
		/// </summary>
		public override void DefaultDestinationColumn(AeIdentifier command)
		{
			var layout = CurrentLayout;

			if (layout == null)
			{
				RaiseLayoutUndefinedException();
				return;
			}

			var columnName = command.Token;
			var uniqueColumnName = layout.GetUniqueName(columnName);
			command.Token = uniqueColumnName;
		}
		
		/// <summary>
		/// An explicitly given destination column must not already exist in the current layout.
		/// Default names go through DefaultDestinationColumn instead.
		/// </summary>
		public void DestinationColumnName(AeIdentifier command)
		{
			var layout = CurrentLayout;
			if (layout == null)
			{
				RaiseLayoutUndefinedException();
				return;
			}

			if (layout.Fields.Contains(command.Token))
			{
				throw new AtlException(command.TextRange, string.Format(
					Messages.ColumnAlreadyExistInCurrentDataset.Text,
					command.Token)
				);
			}
		}

		public void SourceDataset(AeIdentifier command)
		{
			// Matched case-insensitively through EqualsCi. An empty DatasetList rejects every
			// name.
			if (DatasetList.All(item => !item.Name.EqualsCi(command.Token)))
			{
				throw new AtlException(command.TextRange,
					string.Format(Messages.DatasetNameNotExist.Text, command.Token));
			}
		}

		public void DestinationDatasetName(AeIdentifier command)
		{
			// Also case-insensitive, so "Orders" clashes with an existing "orders".
			if (DatasetList.Any(item => item.Name.EqualsCi(command.Token)))
			{
				throw new AtlException(command.TextRange,
					string.Format(Messages.DatasetNameAlreadyExist.Text, command.Token));
			}
		}

		/// <summary>
		/// A default destination name that is already taken is replaced by a unique one. A free
		/// name is left unchanged.
		/// </summary>
		public void DestinationDefaultDataset(ISupportDefaultDestinationDataset command)
		{
			if (DatasetList.Contains(command.DestinationDataset?.Token))
			{
				command.DestinationDataset = new AeIdentifier(DatasetList.GetUniqueName(command.DestinationDataset?.Token ?? ""));
			}
		}

		public override void DatasetColumnKey(AtlDatasetColumnKey command)
		{
			if (command.Column == null)
			{
				throw new AtlException(CurrentCommandTextRange, Messages.InvalidColumnKey.Text);
			}

			var columnNameIdentifier = command.Column.Name;
			var datasetName = command.Dataset.Token;

			// A null dataset token skips the membership check. Only a column qualified by a
			// dataset is checked here.
			if (datasetName != null && !IsColumnInDataset(columnNameIdentifier.Token, datasetName))
			{
				RaiseColumnDoesntExistInDatasetException(columnNameIdentifier, datasetName);
			}
		}

		private static void RaiseColumnDoesntExistInDatasetException(AlBase columnNameIdentifier, string datasetName)
		{
			throw new AtlException(columnNameIdentifier.TextRange,
				string.Format(Messages.ColumnDoesNotExistInDataset.Text, columnNameIdentifier.Token, datasetName));
		}

		private void RaiseLayoutUndefinedException()
		{
			throw new AtlException(CurrentCommandTextRange, Messages.LayoutNotFixed.Text);
		}

		public void SharedActionName(AeIdentifier command)
		{
			if (!SharedActionExists(command.Token))
			{
				throw new AtlException(
					command.TextRange,
					string.Format(Messages.SharedActionNotFound.Text, command.Token
				));
			}
		}

		public override void Distinct(AtlDistinct command)
		{
			// Distinct needs a current dataset. The first selected column missing from it throws
			// and ends the enumeration.
			var distinctDatasetName = CurrentDatasetName
				?? throw new AtlException(CurrentCommandTextRange, Messages.CurrentDatasetIsNull.Text);
			
			command.Columns.Nodes?
				.Select(GetColumnIdentifier)
				.Where(item => !IsColumnInDataset(item.Token, distinctDatasetName))
				.ForEach(item => RaiseColumnDoesntExistInDatasetException(item, distinctDatasetName));

			AeIdentifier GetColumnIdentifier(AtlColumn column) => column.Name;

			base.Distinct(command);
		}

		public override void Sort(AtlSort command)
		{
			var sortDatasetName = CurrentDatasetName
				?? throw new AtlException(CurrentCommandTextRange, Messages.CurrentDatasetIsNull.Text);

			// First pass: every sort key must name a column in the current dataset.
			command.SortKeys.Nodes
				.Select(GetColumnIdentifier)
				.Where(item => !IsColumnInDataset(item.Token, sortDatasetName))
				.ForEach(item => RaiseColumnDoesntExistInDatasetException(item, sortDatasetName));

			// Second pass: only fields whose type implements IComparable can be sorted. With no
			// layout, this is null, the comparison below yields null rather than false, and no key
			// is rejected.
			var sortingEligibleFields = CurrentLayout?.Meta
				.GetAllFields()
				.OfType<IMetaElement>()
				.Where(FieldIsComparable)
				.Select(item => item.Name);

			command.SortKeys.Nodes
				.Where(item => sortingEligibleFields?.Contains(item.Column.Name.Token) == false)
				.Select(item => item.Column)
				.ForEach(RaiseSortNotSupportedException);

			AeIdentifier GetColumnIdentifier(AtlSortKey key) => key.Column.Name;
			bool FieldIsComparable(IMetaElement element) => element.Type.ImplementsInterface(typeof(IComparable));
			void RaiseSortNotSupportedException(AtlColumn column)
			{
				throw new AtlException(
					column.Name.TextRange,
					string.Format(Messages.SortOperationNotSupported.Text,
						column.Name.Token
					)
				);
			}

			base.Sort(command);
		}
		
		public override void Aggregate(AtlAggregate command)
		{
			// Each aggregate's argument expression is typed, and the function must be valid for
			// that type according to AggregateMapper. The first mismatch throws.
			command.AggregateFunctions.Nodes
				.Where(function =>
				{
					var exprReturnType = GetExpressionReturnType(function.ArgumentExpression.Expression);
					return !AggregateMapper.IsFunctionValidForDataType(function.Function, exprReturnType);
				})
				.ForEach(function => RaiseExpressionInvalidDataType(function.ArgumentExpression.Expression));

			base.Aggregate(command);
		}
		
		private static void RaiseExpressionInvalidDataType(AlBase expression)
		{
			throw new AtlException(expression.TextRange, Messages.InvalidDataTypeForAggregate.Text);
		}
		
		public override void DataQualityRule(AtlDataQualityRule command)
		{
			var validationRuleExpr = command.ValidationRule.RuleExpression.Expression;

			// A validation rule must type as Boolean. Other types, even ones convertible to
			// Boolean, are rejected.
			if (GetExpressionReturnType(validationRuleExpr) != Selmerel.Core.DataType.Boolean)
			{
				RaiseExpressionMustBeBoolean(validationRuleExpr);
			}

			base.DataQualityRule(command);
		}

		public override void UnstackSequence(AtlUnstackSequence command)
		{
			// Convert.ToInt32 of a null value gives 0. With no group count, maxOutputs below
			// becomes 0, so any listed outputs fail the count check.
			var groupCount = Convert.ToInt32(command.GroupCount?.Value);

			if (command.GroupCount != null && groupCount < 2)
			{
				RaiseGroupCountException(command.GroupCount.TextRange);
			}

			if (command.Output.Nodes.Count > 0)
			{
				// Exactly columns × groups output names are required. For example, 2 columns with
				// a group count of 3 need exactly 6 outputs, and 5 or 7 are both rejected.
				var maxOutputs = (command.Columns.Nodes?.Count ?? 0) * groupCount;
				
				if (command.Output.Nodes.Count() != maxOutputs)
				{
					RaiseOutputLimitExceedException(command.Output.Nodes.Last().Name.TextRange, maxOutputs);
				}

				// Output names must be new in the current layout. The first one that already
				// exists throws.
				command.Output.Nodes
					.Where(output => IsColumnInDataset(output.Name.Token))
					.ForEach(RaiseColumnExistInDatasetException);
			}

			base.UnstackSequence(command);
		}

		public override void UnstackPivot(AtlUnstackPivot command)
		{

			// At least two driver values are needed. The error points at the last one given.
			if (command.DriverValues != null && command.DriverValues.Nodes.Count() < 2)
			{
				RaiseGroupCountException(command.DriverValues.Nodes.Last().Constant.TextRange);
			}

			if (command.Output.Nodes.Count > 0)
			{
				// Outputs must equal columns × driver values. For example, 2 columns and 3 driver
				// values require exactly 6 output names.
				var maxOutputs = (command.Columns.Nodes?.Count ?? 0) * (command.DriverValues?.Nodes.Count() ?? 0);

				if (command.Output.Nodes.Count() != maxOutputs)
				{
					RaiseOutputLimitExceedException(command.Output.Nodes.Last().Name.TextRange, maxOutputs);
				}

				command.Output.Nodes
					.Where(output => IsColumnInDataset(output.Name.Token))
					.ForEach(RaiseColumnExistInDatasetException);
			}

			base.UnstackPivot(command);
		}

		private void RaiseInvalidFieldNameException(AeIdentifier column)
		{
			throw new AtlException(
				column.TextRange,
				string.Format(Messages.InvalidColumnNameP0.Text, column.Token)
			);
		}

		private static void RaiseOutputLimitExceedException(EditorTextRange range, int maxOutputs)
		{
			throw new AtlException(
				range,
				string.Format(Messages.OutputColumnsMustBeEqual.Text, maxOutputs)
			);
		}
		private static void RaiseGroupCountException(EditorTextRange groupCountTextRange)
		{
			throw new AtlException(groupCountTextRange, Messages.DeNormalizeMappingGroups.Text);
		}

		public override void Stack(AtlStack command)
		{
			// At least two columns are required. A null node list gives a null comparison, which
			// is false, and passes.
			if (command.Columns.Nodes?.Count < 2)
			{
				RaiseColumnCountExeption(command.Columns.TextRange);
			}

			// At least two group mappings are required. The error is placed on the first value
			// group.
			if (command.GroupMappings < 2)
			{
				var range = command.ValueGroups.Nodes.First().ValueRange;
				RaiseValuesCountException(range);
			}
			var columnsCount = command.Columns?.Nodes?.Count;

			// The values in each group, summed over its sub-nodes, must equal the column count.
			// With 3 columns, every group must supply 3 values in total.
			command.ValueGroups.Nodes
				.Where(value => value.Nodes.Sum(node => node.Nodes.Count()) != columnsCount)
				.ForEach(value => RaiseValueCountExceedException(value.ValueRange));

			base.Stack(command);
		}

		private void RaiseColumnCountExeption(EditorTextRange columnsTextRange)
		{
			throw new AtlException(columnsTextRange, string.Format(Messages.ColumnsGreaterThan.Text, 1));
		}

		private void RaiseValueCountExceedException(EditorTextRange range)
		{
			throw new AtlException(range, Messages.InputCountEqualsToOutput.Text);
		}

		private void RaiseValuesCountException(EditorTextRange range)
		{
			throw new AtlException(range, Messages.MappingGraterThan.Text);
		}

		private void RaiseExpressionMustBeBoolean(AeExpression expr)
		{
			throw new AtlException(expr.TextRange, Messages.ExpressionMustBeBoolean.Text);
		}

		public override void MoveColumnKey(AtlMoveKeyBase command)
		{
			var layout = CurrentLayout;

			// Defined before the null check, but called only after it, so layout is non-null
			// inside.
			void SetIndexHelpers()
			{
				switch (command)
				{
					// The destination is the position of the reference column. A name not in the
					// layout gives -1, which the range check below rejects.
					case AtlMoveWrtColumn moveWithColumn:
						var index = layout.Fields.IndexOf(moveWithColumn.DestinationColumn.Name.Token);
						moveWithColumn.DestinationIndex = index;
						return;
					case AtlMoveToEnd moveToEnd:
						// The last valid position. For 5 fields this is 4.
						moveToEnd.DestinationIndex = layout.Fields.Count - 1;
						return;
				}
			}

			if (layout == null)
			{
				RaiseLayoutUndefinedException();
				return;
			}

			// SourceIndex is recorded for the base builder. DestinationIndex is derived only for
			// the two subtypes above; other subtypes keep the value already on the command.
			command.SourceIndex = layout.Fields.IndexOf(command.Column.Name.Token);

			SetIndexHelpers();
			var destinationIndex = command.DestinationIndex;
			// Valid positions are 0 through Count-1. With 5 fields, 5 fails and 4 passes.
			if (destinationIndex < 0 || destinationIndex > layout.Fields.Count - 1)
			{
				throw new AtlException(
					command.Column.Name.TextRange,
					string.Format(
						Messages.InvalidIndexMoveColumn.Text,
						command.Column.Name.Token,
						destinationIndex,
						layout.Fields.Count - 1
				));
			}

			base.MoveColumnKey(command);
		}

		public override void ReadFromSharedAction(AtlReadFromSource command)
		{
			// Without a resolved shared action there is nothing to check against, and the base
			// read is skipped too.
			if (CurrentAction == null)
			{
				return;
			}

			var sharedSource = CurrentAction.ItemData as DataflowItemDataSource;
			var sourceMeta = sharedSource?.Layout?.Meta;
			var parameterMeta = sharedSource?.ParameterMeta;

			var queryMetaProvider = new AtlQueryMetaProvider(sourceMeta);

			// With a select, the AQL query is type-checked against the source's meta and must
			// select at least one item.
			if (command.SelectQuery?.Query?.Select != null)
			{
				LangProcessor.TypeCheckAqlQuery(command.SelectQuery.Query, queryMetaProvider);

				if (!command.SelectedItems.Any())
				{
					throw new AtlException(command.TextRange, "No fields found to be selected.");
				}
			}
			else if (sourceMeta?.IsTree() ?? false)
			{
				throw new AtlException(command.TextRange, "Hierarchical source not supported without flattening, use select statement.");
			}


			// Each parameter must resolve under the parameter meta. The first one that does not
			// resolve is reported, named after the source meta's file name without its extension.
			var invalidParameter = command.Parameters.FirstOrDefault(IsNotParameterOf);
			if (invalidParameter != null)
			{
				throw new AtlException(invalidParameter.TextRange,$"Parameter {invalidParameter.Name.Token} is not applicable to {System.IO.Path.GetFileNameWithoutExtension(sourceMeta?.Name)}.");
			}

			bool IsNotParameterOf(AtlSourceActionParameter parameter)
			{
				// For example, parameter meta named Params and parameter x give the path
				// "Params.x". With no parameter meta, the element is null and the parameter is
				// rejected.
				var path = parameterMeta?.Name + "." + parameter.Name.Token;
				var element = parameterMeta?.GetMetaFromPath(path);

				return element == null;
			}

			base.ReadFromSharedAction(command);
		}

		public override void ModifyColumn(AtlModifyColumn command)
		{
			var layout = CurrentLayout;

			// With no layout, the command is neither checked nor passed to the base builder.
			if(layout == null)
            {
				return;
            }

			if (command.Column.DataType != null)
			{
				var assignedType = command.Column.DataType.Type;
				var originalType = layout.Fields[command.Column.Name.Token, true].DataType;
				// The change from the field's current type to the requested type must be a
				// conversion ValueConverter allows.
				if (!ValueConverter.IsConversionAllowed(originalType, assignedType))
				{
					throw new AtlException(command.Column.DataType.TextRange, string.Format(
						Messages.DataTypeConversionNotAllowed.Text,
						originalType.GetDescription(),
						assignedType.GetDescription()
					));
				}
			}

			if (command.Column.Header != null)
			{
				// A new header must pass Common.IsValidName. Otherwise the header identifier is
				// reported.
				if (!Selmerel.Core.Common.IsValidName(command.Column.Header.Token, false))
				{
					RaiseInvalidFieldNameException(command.Column.Header);
				}
			}

			base.ModifyColumn(command);
		}

		public override void SelectColumnsExcept(AtlSelectColumnsExcept command)
		{
			// The base runs first so the check sees the layout after the columns are removed.
			// Excluding every column is rejected. With no layout, the comparison is false and
			// nothing throws.
			base.SelectColumnsExcept(command);

			if (CurrentLayout?.Fields?.Count == 0)
			{
				throw new AtlException(command.Columns.TextRange, Messages.NoFieldsInLayout.Text);
			}
		}

		public override void Filter(AtlFilter command)
		{
			// With no layout, the filter is not type-checked and the base filter is skipped.
			if (CurrentLayout == null)
			{
				return;
			}

			// The filter must type as Boolean. The message names Boolean as the expected type.
			if (GetExpressionReturnType(command.FilterExpression.Expression) != Selmerel.Core.DataType.Boolean)
			{
				throw new AtlException(command.FilterExpression.Expression.TextRange, string.Format(
					Messages.ExpressionMustEvaluateToAP0OrCompatibleDataType.Text,
					Selmerel.Core.DataType.Boolean
				));
			}

			base.Filter(command);
		}

		public override void AddColumn(AtlAddColumn command)
		{
			var column = command.Column;
			// An omitted type is inferred from the expression, or String when there is no
			// expression. The conversion check below then compares the expression with this type.
			column.DataType ??= new AtlDataType(GetDataTypeFromExpr(command.Column.Expression?.Expression));

			if (command.Column.Expression != null)
			{
				VerifyExprTypeConversionToColumnDataType(command.Column.DataType.Type, command.Column.Expression.Expression);
			}

			base.AddColumn(command);
		}

		private DataType GetDataTypeFromExpr(AeExpression expression)
		{
			// String is the fallback type when no expression exists, used by both AddColumn and
			// SetVariable.
			return expression != null
				? GetExpressionReturnType(expression)
				: Selmerel.Core.DataType.String;
		}
		
		private void VerifyExprTypeConversionToColumnDataType(DataType destinationType, AeExpression expression)
		{
			// The expression's static type must be convertible to the destination type. Otherwise
			// the error sits on the expression.
			var expressionType = GetExpressionReturnType(expression);
			if (!ValueConverter.IsConversionAllowed(expressionType, destinationType))
			{
				throw new AtlException(expression.TextRange, string.Format(
					Messages.DataTypeConversionNotAllowed.Text,
					expressionType.GetDescription(),
					destinationType.GetDescription()
				));
			}
		}

		public void DestinationVariableName(AeIdentifier command)
		{
			var varName = command.Token;
			if (string.IsNullOrWhiteSpace(varName))
			{
				throw new AtlException(command.TextRange, "Variable name not found.");
			}

			// Compared with true explicitly, so a null result does not count as an existing name.
			if (VariableNameExists(varName) == true)
			{
				throw new AtlException(command.TextRange, "Variable '" + command.Token + "' already exist.");
			}
		}

		public override void Parameter(AtlSourceActionParameter command)
		{
			const string exceptionBase = "Parameter";
			
			// Only a non-null name token with a constant value whose string form is non-null is
			// examined further. Anything else falls through to the generic error at the end.
			if (command.Name.Token != null && (command.Value.Expression as AeConstant)?.Value?.ToString() != null)
			{
				AeExpression name = command.Name;

				// Only a plain identifier or a member access is accepted as the parameter name.
				if (name is not (AeIdentifier or AeMemberAccess))
				{
					throw new AtlException(name.TextRange, "Parameter name expression must be an identifier or a member access.");
				}

				if (command.Value is not { Expression: AeConstant constant })
				{
					throw new AtlException(command.Value.TextRange, "Value expression must be a string literal.");
				}

				// The only successful exit. Every other path reaches the throw below.
				if (name.Token != null && constant.Value != null)
				{
					return;
				}
			}
		
			throw new AtlException(command.TextRange, exceptionBase.AddSpace() + Messages.CommandInvalid.Text);
		}

		public override void SetVariable(AtlVariable command)
		{
			// Inferred the same way as AddColumn: from the value expression, or String when there
			// is none.
			if (command.DataType == null)
			{
				command.DataType = new AtlDataType(GetDataTypeFromExpr(command.ValueExpression?.Expression));
			}

			if (command.ValueExpression?.Expression != null && command.DataType != null)
			{
				// First a static type check, then an actual conversion of the computed value. A
				// value that is well typed but fails to convert is still reported at the value's
				// range.
				VerifyExprTypeConversionToColumnDataType(command.DataType.Type, command.ValueExpression.Expression);
				try
				{
					_ = RulesEngine.Common.Convert(command.ValueExpression.ComputedValue, command.DataType.Type);
				}
				catch (Exception ex)
				{
					throw new AtlException(command.ValueExpression.TextRange, string.Format(ex.Message));
				}
			}

			base.SetVariable(command);
		}
	}
}
