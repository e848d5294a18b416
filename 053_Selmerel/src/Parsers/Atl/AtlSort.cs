/*
 * Models a sort step: records of the incoming dataset are ordered by a list of column keys,
 * optionally with distinct and case-sensitive flags. OnVerify checks the keys against the incoming
 * metadata, OnGenerateCode writes the script form, and ToString gives a readable sentence built
 * from the same keys and flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl
{
	/// <summary>
	/// Sorts the records of a dataset by the given keys.
	/// </summary>
	/// <seealso cref="Selmerel.Parsers.Atl.AtlCommand" />
	public class AtlSort : AtlCommand, ISupportsDestinationDataset
	{
		public AeIdentifier DestinationDataset { get; set; }

		public override string CommandName => Localizable.Commands.AtlSortDataset.MenuItemText;

		/// <summary>
		/// Initializes a new instance of the <see cref="AtlSort"/> class.
		/// </summary>
		/// <param name="sortKeys">The keys to sort by.</param>
		public AtlSort(IEnumerable<AtlSortKey> sortKeys)
		{
			SortKeys.Nodes.AddRange(sortKeys);
		}

        /// <summary>
        /// A call with only the key list binds to the one-parameter constructor, which also leaves
        /// both flags false; this overload is the way to set them at construction.
        /// </summary>
        public AtlSort(IEnumerable<AtlSortKey> sortKeys, bool isDistinct = false, bool isCaseSensitive = false)
        {
            SortKeys.Nodes.AddRange(sortKeys);
            IsDistinct = isDistinct;
            IsCaseSensitive = isCaseSensitive;
        }

		public bool IsDistinct { get; set; }

		public bool IsCaseSensitive { get; set; }

		/// <summary>
		/// Gets keys to sort by.
		/// </summary>
		public AtlSelectedSortKeys SortKeys { get; } = new AtlSelectedSortKeys();

		/// <inheritdoc />
		public override void Accept(AtlVisitor visitor)
		{
			SortKeys.Accept(visitor);
			visitor.Sort(this);
		}

		protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
		{
			// An empty key list is reported, but verification goes on; the existence and duplicate
			// checks then have nothing to examine.
			if (SortKeys.Nodes.Count == 0)
			{
				script.AddError(TextRange, "No sort keys specified.");
			}

			// Every key column must exist in the previous command's metadata, and no column may
			// appear twice.
			SortKeys.Nodes.ForEach(item => script.VerifyElementExists(item.Column, previousCommand.Meta));
			script.CheckForDuplicates(SortKeys.Nodes.Select(sortKey => sortKey.Column));
		}
		
		protected override void OnGenerateHeaderCode(StringBuilder builder)
		{
			builder.Append("Sort column(s)");
		}
		
		protected override void OnGenerateCode(StringBuilder builder)
		{
			// This local function hides the private GetSortExpression of the same name within this
			// method, so script text uses the token descriptions upper-cased while ToString uses
			// plain ascending or descending.
			string GetSortExpression(AtlSortKey key)
			{
				var sortOrder = key.SortOrder == SortOrder.Ascending
					? EnumProcessor.GetDescription(LexerTokenKind.Ascending)
					: EnumProcessor.GetDescription(LexerTokenKind.Descending);

				return $"{'\t'}[{key.Column.Name.Token}] {sortOrder.ToUpper()}";
			}

			builder.Append("SORT");

			// Flags go between SORT and ON, DISTINCT first; e.g. distinct on Name ascending gives
			// SORT, "\n\tDISTINCT ON", then a new line with a tab, [Name] and the upper-cased
			// ascending description.
			if (IsDistinct)
			{
				builder.Append("\n\tDISTINCT");
			}

			if (IsCaseSensitive)
			{
				builder.Append("\n\tCaseSensitive");
			}

			builder.Append(" ON");

			var onRange = SortKeys.Nodes.Select(GetSortExpression).ToList();
            
			builder.Append($"{"\n"}{string.Join(",\n", onRange)}");
			AppendOptionalDestinationDataset(builder, DestinationDataset);
			builder.Append(";\n");
		}
		
		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="System.String" /> that represents this instance.</returns>
		public override string ToString()
		{
			var builder = new StringBuilder();

			var sortExpressionStrings = SortKeys.Nodes.Select(GetSortExpression).ToList();

			string sortExpression = string.Join(", ", sortExpressionStrings);

			builder.Append($"Sort by {sortExpression}");

			List<string> returningText = new List<string>();

			if (IsDistinct)
			{
				returningText.Add("distinct");
			}

			if (IsCaseSensitive)
			{
				returningText.Add("case sensitive");
			}

			// The returning clause appears only when a flag is set, e.g. "Sort by [Name] ascending
			// returning distinct, case sensitive values".
			if (returningText.Any())
			{
				builder.Append(" returning ");
				builder.Append(string.Join(", ", returningText));
				builder.Append(" values");
			}

			return builder.ToString();
		}

		private string GetSortExpression(AtlSortKey key)
		{
			string sortOrder = key.SortOrder == SortOrder.Ascending ? "ascending" : "descending";
			return $"{key.Column.Name.Token.SurroundWith(BracesEnum.Square)} {sortOrder}";
		}
	}
}
