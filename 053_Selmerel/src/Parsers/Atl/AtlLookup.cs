/*
 * Models a lookup step: rows of the incoming dataset are matched by key pairs against a separate
 * read source, and chosen source columns are added to the incoming dataset's metadata. OnVerify
 * checks the source, the keys and the picked columns, taking a different path when the source is a
 * shared item. BuildInfo derives the output schema from that source, and OnGenerateCode emits
 * script text. The header and the two ToString variants build readable descriptions from the
 * source's command name and the bracketed name in its text.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Selmerel.RulesEngine;
using Selmerel.DataContracts;

namespace Selmerel.Parsers.Atl
{
	/// <summary>
	/// Represents a lookup command which allows to treat the contents of a data source as a group of key-value pairs to which other datasets may
	/// refer by matching column values from those datasets.
	/// </summary>
	public class AtlLookup : AtlCommand, ISupportsDestinationDataset
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AtlLookup"/> class.
		/// </summary>
		/// <param name="source">Source data to be searched</param>
		/// <param name="columns">The columns to pick into the <see cref="AtlReadParameters.TargetDataset"/>.</param>
		/// <param name="keys">Key pairs to match to the columns in <see cref="AtlReadParameters.TargetDataset"/>.</param>
		public AtlLookup(AtlRead source, AtlSelectedColumns columns, AtlSelectedKeys keys)
		{
			Source = source;

			// Columns and LookupKeys are created with the instance, so the given nodes are added
			// to them rather than the passed containers being kept.
			Columns.Nodes.AddRange(columns.Nodes);
			LookupKeys.Nodes.AddRange(keys.Nodes);
		}

		/// <summary>
		/// Optional; when set, OnGenerateCode passes it to AppendOptionalDestinationDataset.
		/// </summary>
		public AeIdentifier DestinationDataset { get; set; }

		/// <summary>
		/// Gets the columns to pick into the <see cref="AtlReadParameters.TargetDataset"/>.
		/// </summary>
		public readonly AtlSelectedColumns Columns = new AtlSelectedColumns();

		/// <summary>
		/// Gets key pairs to match to the columns in <see cref="AtlReadParameters.TargetDataset"/>.
		/// </summary>
		public readonly AtlSelectedKeys LookupKeys = new AtlSelectedKeys();

		/// <summary>
		/// Gets source data to be searched.
		/// </summary>
		public AtlRead Source { get; }

		public override void Accept(AtlVisitor visitor)
		{
		}

		/// <summary>
		/// Picked columns are looked up by name in the source's own metadata, relying on OnVerify
		/// having checked that each name exists there. The result keeps the previous command's
		/// dataset with those columns added, and chains to previousCommand.
		/// </summary>
		public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
		{
			var sourceInfo = Source.BuildInfo(script, previousCommand);

			// we want only the selected columns of the source in the output
			var selectedSourceMeta = Columns.Nodes
				.Select(item => sourceInfo.Meta.Elements[item.Name.Token])
				.Select(item => new AtlMetaElement(item));

			// reusing the input dataset :)
			var lookupOutputMeta = previousCommand.Dataset.Meta.AddElements(selectedSourceMeta);

			return new AtlCommandInfo(
				this,
				new AtlDatasetInfo(previousCommand.Dataset, lookupOutputMeta),
				previousCommand);
		}

		/// <summary>
		/// Shared-item reads are checked against the shared lookup definition; any other read is
		/// checked against the schema it produces. In both paths the left side of each key pair is
		/// matched against the incoming dataset's metadata.
		/// </summary>
		protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
		{
			if (Source is AtlReadFromSource fromSource)
			{
				VerifySourceReadFromSource(fromSource);
			}
			else
			{
				VerifySourceReadNotFromSource();
			}

			void VerifySourceReadNotFromSource()
			{
				Source.Verify(script, previousCommand);

				// Key and column checks depend on the source's built schema, so they are skipped
				// once the source itself has reported errors.
				if (Source.Messages.HasErrors)
				{
					return;
				}

				var sourceCommandInfo = Source.BuildInfo(script, previousCommand);
				// Left key columns must exist in the incoming dataset and right key columns in the
				// source, with equal data types.
				LookupKeys.Verify(script, previousCommand.Meta, sourceCommandInfo.Meta);

				Columns.Nodes.ForEach(item => script.VerifyElementExists(item, sourceCommandInfo.Meta));

				VerifySourceIsSupported(script);
			}

			void VerifySourceReadFromSource(AtlReadFromSource atlRead)
			{
				atlRead.Verify(script, previousCommand);

				var sourceInfo = atlRead.SourceInfo;
				// Without resolved shared-item info there is nothing to compare against, so no
				// further checks run.
				if (sourceInfo == null)
				{
					return;
				}

				// This error does not stop verification; the lookup definition is still fetched
				// and keys and columns are still checked.
				if (sourceInfo.SharedItemInfo.SourceType !=  SourceType.Query)
				{
					script.AddError(atlRead.SharedAction.TextRange, "Shared Item '{0}' cannot be used in lookup. Only database table, file, SQL statement, or list lookup actions are allowed.", sourceInfo.SharedItemInfo.ItemName);
				}

				var lookupInfo = script.SharedItemsProvider.GetLookupInfo(atlRead.SharedAction.Token);
				if (lookupInfo == null)
				{
					script.AddError(atlRead.SharedAction.TextRange, "Shared Item '{0}' does not exist or is not a lookup.", atlRead.SharedAction.Token);
					return;
				}

				// For a shared lookup, right-hand keys are checked against its inbound metadata
				// and picked columns against its outbound metadata.
				LookupKeys.Verify(script, previousCommand.Meta, lookupInfo.InboundMeta);

				Columns.Nodes.ForEach(item => script.VerifyElementExists(item, lookupInfo.OutboundMeta));
			}
		}

		private void VerifySourceIsSupported(AtlScript script)
		{
			// Accepted sources are table or file reads, and query reads only when the query is an
			// SQL statement; anything else is reported.
			var isTbl = Source is AtlReadFromTable or AtlReadFromFile;
			var isSqlQuery = (Source is AtlReadFromQuery qSource) && qSource.Query is AtlSqlQuery;
			
			if (isTbl || isSqlQuery)
			{
				return;
			}
			
			script.AddError(Source.TextRange, "Source is not supported for lookup. Only File and table sources are supported.");
		}

		protected override void OnGenerateHeaderCode(StringBuilder builder)
		{
			var objectType = GetObjectTypeFromCommand();
			// No header is written when the object type comes back empty.
			if (string.IsNullOrEmpty(objectType)) return;

			builder.Append($"{"LOOKUP".ToTitleCase()}{" "}{objectType}");
		}

		private string GetObjectTypeFromCommand()
		{
			var leftObject = GetTableNameFromDataSource();

			// Maps the source command name to an object kind; e.g. a Read File source whose name
			// part is Orders gives "file " followed by Orders passed through
			// SurroundWith(BracesEnum.Square). Unknown command names give an empty kind and an
			// empty object.
			var type = Source.CommandName switch
			{
				"Read Connection" => "TABLE",
				"Read Source" => "SOURCE",
				"Read Dataset" => "DATASET",
				"Read File" => "FILE",
				_ => string.Empty
			};

			type = type.ToLower() + " ";

			// File and source names have any extension removed once more; table and dataset names
			// are used as extracted.
			var sourceObject = Source.CommandName switch
			{
				"Read Connection" or "Read Dataset" => leftObject.SurroundWith(BracesEnum.Square),
				"Read Source" or "Read File" => Path.GetFileNameWithoutExtension(leftObject).SurroundWith(BracesEnum.Square),
				_ => string.Empty
			};

			return type + sourceObject;
		}

		private string GetTableNameFromDataSource()
		{
			var sourceName = Source.ToString();
			// For a Read File source the whole ToString text is treated as a path and reduced to
			// its file name without extension.
			if (Source.CommandName.Equals("Read File"))
			{
				return Path.GetFileNameWithoutExtension(sourceName);
			}

			// Extract the query or table part between the last '[' and ']'
			int startIndex = sourceName.LastIndexOf("[", StringComparison.Ordinal);
			int endIndex = sourceName.LastIndexOf("]", StringComparison.Ordinal);

			// The pair is taken from the last '[' and the last ']'; e.g. "read [Orders.csv]" gives
			// start 5, end 16, length 10, the substring Orders.csv and the result Orders. A
			// missing bracket, or a ']' before the '[', yields an empty name.
			if (startIndex == -1 || endIndex == -1 || endIndex <= startIndex)
			{
				return string.Empty;
			}

			// Adjacent brackets "[]" give length zero and an empty name.
			var length = endIndex - startIndex - 1;
			return length <= 0
				? string.Empty
				: Path.GetFileNameWithoutExtension(sourceName.Substring(startIndex + 1, length));
		}
		
		/// <summary>
		/// Emits the script form; e.g. keys CustId to Id and Region to Area picking Name give
		/// LOOKUP, the source's code, "\n\tON [CustId] = [Id] AND [Region] = [Area]", "\n\tSELECT
		/// [Name]", the optional destination and ";\n". Each key fragment starts with a space, so
		/// the join separator needs no trailing space; the left column belongs to the incoming
		/// dataset, the right to the source.
		/// </summary>
		protected override void OnGenerateCode(StringBuilder builder)
		{
			string GetLookUpKeys()
			{
				var lookupKeys = new List<string>();

				foreach (var key in LookupKeys.Nodes)
				{
					var lookupKey = new StringBuilder();

					lookupKey.Append($" [{key.LeftSelectedKey.Column.Name.Token}]");
					lookupKey.Append(" =");
					lookupKey.Append($" [{key.RightSelectedKey.Column.Name.Token}]");

					lookupKeys.Add(lookupKey.ToString());
				}

				return string.Join(" AND", lookupKeys);
			}

			builder.Append("LOOKUP");
			builder.Append($"{Source.GenerateCode()}");
			builder.Append($"{'\n' + "\t"}ON{GetLookUpKeys()}");
			builder.Append($"{'\n' + "\t"}SELECT {string.Join(", ", Columns.Nodes.Select(item => "[" + item.Name.Token + "]"))}");
			AppendOptionalDestinationDataset(builder, DestinationDataset);
			builder.Append(";\n");
		}

		/// <summary>
		/// Converts data in machine expression of the LOOKUP command to String value.
		/// </summary>
		/// <returns>The string representation of this LOOKUP node.</returns>
		public override string ToString()
		{
			// Unlike OnGenerateCode, right-hand key columns are qualified with the extracted table
			// name, e.g. [CustId] = [Orders].[Id].
			string tableName = GetTableNameFromDataSource();

			string GetLookUpKeys()
			{
				var lookupKeys = new List<string>();

				foreach (var key in LookupKeys.Nodes)
				{
					var lookupKey = new StringBuilder();

					lookupKey.Append($"{key.LeftSelectedKey.Column.Name.Token.SurroundWith(BracesEnum.Square)}");
					lookupKey.Append(" =");
					lookupKey.Append($"{" "}{tableName.SurroundWith(BracesEnum.Square)}{"."}{key.RightSelectedKey.Column.Name.Token.SurroundWith(BracesEnum.Square)}");

					lookupKeys.Add(lookupKey.ToString());
				}

				string andKeyword = "AND".ToLower();

				return string.Join(' ' + andKeyword + '\r', lookupKeys);
			}

			string objectType = GetObjectTypeFromCommand();
			string columnNames = string.Join(", ", Columns.Nodes.Select(TokenWithSquareBraces));

			var builder = new StringBuilder();

			var lookupKeyword = "LOOKUP".ToTitleCase();

			builder.Append($"{lookupKeyword}{" "}");
			builder.Append($"{"WITH".ToLower()}{" "}{objectType}{" "}");
			var selectKeyword =  "SELECT".ToLower();
			builder.Append($"{"ON".ToLower()}{" "}{GetLookUpKeys()}{" "}{"AND".ToLower()}{" "}{selectKeyword}{" "}{columnNames}");

			builder.Append(".");

			return builder.ToString();
		}

		/// <summary>
		/// Alternative wording that names the source by its full ToString text rather than the
		/// extracted table name and leaves right-hand key columns unqualified.
		/// </summary>
		public string ToString2()
		{
			StringBuilder builder = new StringBuilder();
			
			string loookUpKeyword = "LOOKUP".ToTitleCase();
			string theKeyWord = "the".ToLower();
			builder.Append($"{loookUpKeyword}{" "}{theKeyWord}{this.Source.ToString().SurroundWith(" ")}");
			string onKeyword = "on".ToLower();
			
			var columnsString = string.Join(", ", Columns.Nodes.Select(TokenWithSquareBraces));
			
			var selectKeyWord = "SELECT".ToLower().SurroundWith(" ");
			
			var matchingKeyWord = "MATCHING".ToLower().SurroundWith(" ");

			var columnsKeyWord = "COLUMNS".ToLower();
			
			var andKeyword = "AND".ToLower();
			
			string GetLookUpKeys()
			{
				var lookupKeys = new List<string>();

				foreach (var key in LookupKeys.Nodes)
				{
					var lookupKey = new StringBuilder();

					lookupKey.Append($"{" "}{key.LeftSelectedKey.Column.Name.Token.SurroundWith(BracesEnum.Square)}");
					lookupKey.Append(" =");
					lookupKey.Append($"{" "}{key.RightSelectedKey.Column.Name.Token.SurroundWith(BracesEnum.Square)}");

					lookupKeys.Add(lookupKey.ToString());
				}

				return string.Join(' ' + andKeyword, lookupKeys);
			}
			
			builder.Append($"{onKeyword}{" "}{theKeyWord}{matchingKeyWord}{columnsKeyWord}{GetLookUpKeys()}{" "}{andKeyword}{selectKeyWord}{columnsString}");
			builder.Append(".");
			return builder.ToString();
		}
	}
}
