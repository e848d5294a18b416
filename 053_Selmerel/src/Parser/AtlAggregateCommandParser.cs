/*
 * Parses an aggregate command made of comma-separated entries of the form function(expression)
 * with an optional AS name, and wraps the resulting list in an AtlAggregate with a null second
 * argument. Parse delegates to ParseAllAggregateFunctions, which calls
 * ParseAggregateMapFunctionType for each function keyword and a local helper for each output
 * column. A name set and a counter are shared across entries, so duplicate default column names
 * get a numeric suffix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Localization;
using static Selmerel.Parser.IntellisenseTypes;
using Selmerel.RulesEngine;

namespace Selmerel.Parser
{
	public class AtlAggregateCommandParser : AtlCommandParserWithDestinationDataset
	{
		public AtlAggregateCommandParser(System.IO.TextReader reader) : base(reader) { }
		public AtlAggregateCommandParser(string expr) : base(expr) { }
		public AtlAggregateCommandParser(LexerBase lexer) : base(lexer) { }

		protected override AtlCommand Parse()
		{
			
			return new AtlAggregate(ParseAllAggregateFunctions(), null);
		}

		private AtlSelectedAggregateFunctionsOnColumns ParseAllAggregateFunctions()
		{
			// Entry position, incremented once per entry as its argument list is evaluated, so the
			// Nth entry always receives suffix N.
			int fieldNameIndex = 1;
			var columnNamesSoFar = new HashSet<string>();
			var afs1 = ParseTokenSeparatedFunctions(
				() =>
				{
					var map = ParseAggregateMapFunctionType();
					Accept(Reserved(LexerTokenKind.OpenParen));
					//must be an identifier/ATL expression in the parentheses, not an open-paren plus ATL expression plus close-paren
					var atlExpression = ParseAtlExpression();
					// Only a bare identifier supplies a default column name; any other expression
					// yields null, which the helper turns into "FIELD".
					string columnName = atlExpression.Expression is AeIdentifier aeIdentifier ? aeIdentifier.Token : null;
					Accept(Reserved(LexerTokenKind.CloseParen));
					return new AtlAggregateFunctionOnExpression(map, atlExpression, ParseColumnHelper(optionalToken: LexerTokenKind.As, defaultColumnName: columnName, suffix: fieldNameIndex++));
				}, LexerTokenKind.Comma, 1);
			return new AtlSelectedAggregateFunctionsOnColumns(afs1.ToList());


			//local functions
			AtlColumn ParseColumnHelper(LexerTokenKind optionalToken = LexerTokenKind.As, string defaultColumnName = null, int suffix = 0)
			{
				var columnName = defaultColumnName ?? "FIELD";
				// The suffix is the entry position, not a duplicate count: "count(a+b),
				// count(c+d)" gives FIELD then FIELD2, and "sum(x), max(x)" gives x then x2.
				if (columnNamesSoFar.Contains(columnName))
				{
					columnName = $"{columnName}{suffix}";
				}
				// An explicit AS name is used as given and recorded, and the computed default is
				// discarded without being added to the set.
				var atlColumn = ParseIfTokenFound(Reserved(optionalToken), ParseNewColumnWithName);
				if (atlColumn is not null)
				{
					columnNamesSoFar.Add(atlColumn.Name.Token);
					return atlColumn;
				}
				columnNamesSoFar.Add(columnName);
				var defaultName = new AeIdentifier(columnName);
				return new AtlColumn(defaultName);
			}
		}

		private AggregateMapFunctionType ParseAggregateMapFunctionType()
		{
			var acceptableMapFunctions = Reserved(new[] { LexerTokenKind.Sum, LexerTokenKind.Avg, LexerTokenKind.Min, LexerTokenKind.Max, LexerTokenKind.StandardDeviation, LexerTokenKind.First, LexerTokenKind.Last, LexerTokenKind.Count }).ToList<IAtlIntellisenseTokenWithDescription>();
			// The group-by function spans two keywords, so it is listed as a compound alongside
			// the single-token functions.
			acceptableMapFunctions.Add(CompoundKeywords(LexerTokenKind.Group, LexerTokenKind.By));
			var acceptableTokenErrors = acceptableMapFunctions.ToArray();
			// The same list feeds the expectation check, so an unexpected token reports every
			// accepted function.
			Expect(AggregateFunctions(acceptableTokenErrors).OfType<IExpectedToken>().ToArray());
			// The group branch consumes "group" and checks for "by" inside ParseGroupBy, so the
			// ReadNextToken below then consumes "by" rather than the function keyword.
			AggregateMapFunctionType mapType = Lexer.TokenKind switch
			{
				LexerTokenKind.Sum => AggregateMapFunctionType.Sum,
				LexerTokenKind.Max => AggregateMapFunctionType.Max,
				LexerTokenKind.Min => AggregateMapFunctionType.Min,
				LexerTokenKind.Avg => AggregateMapFunctionType.Average,
				LexerTokenKind.Group => ParseGroupBy(),
				LexerTokenKind.StandardDeviation => AggregateMapFunctionType.StandardDeviation,
				LexerTokenKind.First => AggregateMapFunctionType.First,
				LexerTokenKind.Last => AggregateMapFunctionType.Last,
				LexerTokenKind.Count => AggregateMapFunctionType.Count,
				_ => throw ParserException(LangErrorType.UnexpectedToken, null)
			};
			ReadNextToken();
			return mapType;
		}

		private AggregateMapFunctionType ParseGroupBy()
		{
			ReadNextToken();
			Expect(Reserved(LexerTokenKind.By));
			return AggregateMapFunctionType.GroupBy;
		}
	}
}
